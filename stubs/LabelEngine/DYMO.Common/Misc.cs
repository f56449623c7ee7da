// Stand-in for the maker's label engine (DYMO.Common): fractions, typed values as text, culture
// scope and other small helpers its callers use.
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using DYMO.DLS.Runtime;

namespace DYMO.Common
{
    /// <summary>Rhino 6000 tape widths, in inches.</summary>
    public enum TapeWidth
    {
        _1_16,
        _1_8,
        _3_16,
        _1_4,
        _3_8,
        _1_2,
        _3_4,
        _1,
    }

    /// <summary>Two values kept together.</summary>
    public class Pair<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; set; }
        public TSecond Second { get; set; }

        public override bool Equals(object obj)
        {
            return obj is Pair<TFirst, TSecond> p && Equals(p.First, First) && Equals(p.Second, Second);
        }

        public override int GetHashCode() { return (First == null ? 0 : First.GetHashCode()) ^ (Second == null ? 0 : Second.GetHashCode()); }
    }

    /// <summary>A value before and after a change.</summary>
    public class OldNewValuePair<T>
    {
        public T OldValue { get; set; }
        public T NewValue { get; set; }
    }

    /// <summary>An observable collection that can take many items with one change notice.</summary>
    public class RangeObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        public RangeObservableCollection() { }

        public RangeObservableCollection(System.Collections.Generic.IEnumerable<T> items) : base(items) { }

        /// <summary>Adds the items and tells listeners once (as a reset).</summary>
        public void AddRange(System.Collections.Generic.IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (var item in items) Items.Add(item);
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }

    public enum TextOrientation
    {
        Horizontal = 0,
        Vertical = 90,
    }

    /// <summary>A fraction such as 3/8 or 1 1/2 (inch sizes).</summary>
    public struct Fraction : IComparable<Fraction>, IComparable
    {
        public Fraction(long numerator, long denominator)
        {
            if (denominator == 0) throw new DivideByZeroException();
            if (denominator < 0) { numerator = -numerator; denominator = -denominator; }
            long gcd = Gcd(Math.Abs(numerator), denominator);
            Numerator = numerator / gcd;
            Denominator = denominator / gcd;
        }

        /// <summary>The value rounded to the nearest 1/denominator.</summary>
        public Fraction(double value, int denominator) : this((long)Math.Round(value * denominator), (long)denominator) { }

        /// <summary>Reads "3/8", "1 1/2", "1-1/2", "2" or "0.375".</summary>
        public Fraction(string text) : this(Parse(text)) { }

        private Fraction(Fraction other) { Numerator = other.Numerator; Denominator = other.Denominator; }

        public long Numerator { get; private set; }
        public long Denominator { get; private set; }

        private static long Gcd(long a, long b) { while (b != 0) { var t = a % b; a = b; b = t; } return a == 0 ? 1 : a; }

        private static Fraction Parse(string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            text = text.Trim();
            int slash = text.IndexOf('/');
            if (slash < 0)
            {
                double d = double.Parse(text, CultureInfo.InvariantCulture);
                return new Fraction(d, 10000);
            }
            long whole = 0;
            string frac = text;
            int sep = text.LastIndexOfAny(new[] { ' ', '-' }, slash);
            if (sep > 0)
            {
                whole = long.Parse(text.Substring(0, sep).Trim(), CultureInfo.InvariantCulture);
                frac = text.Substring(sep + 1);
                slash = frac.IndexOf('/');
            }
            long num = long.Parse(frac.Substring(0, slash).Trim(), CultureInfo.InvariantCulture);
            long den = long.Parse(frac.Substring(slash + 1).Trim(), CultureInfo.InvariantCulture);
            return new Fraction(whole * den + (whole < 0 ? -num : num), den);
        }

        public static explicit operator double(Fraction f) { return (double)f.Numerator / f.Denominator; }

        public int CompareTo(Fraction other) { return ((double)this).CompareTo((double)other); }

        public int CompareTo(object obj) { return obj is Fraction f ? CompareTo(f) : 1; }

        /// <summary>As "3/8", "1 1/2" or "2".</summary>
        public override string ToString()
        {
            long whole = Numerator / Denominator, rest = Math.Abs(Numerator % Denominator);
            if (rest == 0) return whole.ToString(CultureInfo.InvariantCulture);
            if (whole == 0) return Numerator + "/" + Denominator;
            return whole + " " + rest + "/" + Denominator;
        }
    }

    /// <summary>Type names written with data (string, integer, float, boolean, datetime) and their .NET types.</summary>
    public static class UniversalType
    {
        public static string ToUniversal(string winTypeName)
        {
            switch (winTypeName)
            {
                case "Int16": case "Int32": case "Int64": case "UInt16": case "UInt32": case "UInt64": case "Byte": case "SByte": return "integer";
                case "Single": case "Double": case "Decimal": return "float";
                case "Boolean": return "boolean";
                case "DateTime": return "datetime";
                default: return "string";
            }
        }

        public static Type ToWinType(string universalType)
        {
            switch ((universalType ?? string.Empty).ToLowerInvariant())
            {
                case "integer": return typeof(int);
                case "float": return typeof(double);
                case "boolean": return typeof(bool);
                case "datetime": return typeof(DateTime);
                default: return typeof(string);
            }
        }

        /// <summary>The value written as text (in the invariant culture) as an object of the type.</summary>
        public static object ValueFromString(string universalType, string text)
        {
            var type = ToWinType(universalType);
            if (type == typeof(string)) return text;
            if (string.IsNullOrEmpty(text)) return DBNull.Value;
            if (type == typeof(int) && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long wide) && (wide > int.MaxValue || wide < int.MinValue)) return wide;
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Runs a block under the en-US culture (numbers and dates written the same everywhere).</summary>
    public sealed class ScopeUSLocale : IDisposable
    {
        private readonly CultureInfo _culture;
        private readonly CultureInfo _uiCulture;

        public ScopeUSLocale()
        {
            _culture = Thread.CurrentThread.CurrentCulture;
            _uiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }
    }

    public static class XmlExtensions
    {
        private static System.Xml.XmlReaderSettings SafeSettings()
        {
            return new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
        }

        /// <summary>Loads an XML file without processing DTDs or resolving outside resources.</summary>
        public static void SafeLoadLegacy(this System.Xml.XmlDocument document, string fileName)
        {
            document.XmlResolver = null;
            using (var reader = System.Xml.XmlReader.Create(fileName, SafeSettings()))
                document.Load(reader);
        }

        /// <summary>Loads XML text without processing DTDs or resolving outside resources.</summary>
        public static void SafeLoadXmlLegacy(this System.Xml.XmlDocument document, string xml)
        {
            document.XmlResolver = null;
            using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), SafeSettings()))
                document.Load(reader);
        }
    }

    public static class StreamExtensions
    {
        /// <summary>Reads an XML schema from the stream without processing DTDs or resolving outside resources.</summary>
        public static System.Xml.Schema.XmlSchema SafeReadLegacy(this System.IO.Stream stream)
        {
            var settings = new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
            using (var reader = System.Xml.XmlReader.Create(stream, settings))
                return System.Xml.Schema.XmlSchema.Read(reader, null);
        }
    }

    public static class RectExtensions
    {
        /// <summary>A copy of the rectangle.</summary>
        public static System.Windows.Rect Clone(this System.Windows.Rect rect) { return rect; }
    }

    public static class ExceptionUtils
    {
        /// <summary>The exception's type, message and stack, and those of its inner exceptions.</summary>
        public static string GetExceptionTraceInfo(Exception exception)
        {
            var sb = new StringBuilder();
            for (var e = exception; e != null; e = e.InnerException)
            {
                if (sb.Length > 0) sb.AppendLine().Append("Inner: ");
                sb.Append(e.GetType().FullName).Append(": ").Append(e.Message);
                if (!string.IsNullOrEmpty(e.StackTrace)) sb.AppendLine().Append(e.StackTrace);
            }
            return sb.ToString();
        }
    }

    /// <summary>Centimetres and device-independent pixels (96 per inch).</summary>
    public static class DipHelper
    {
        public static double CmToDip(double cm) { return cm / 2.54 * 96.0; }
        public static double DipToCm(double dips) { return dips / 96.0 * 2.54; }
    }

    /// <summary>WPF alignments as the engine's text alignments.</summary>
    public static class EnumExtensionAlignment
    {
        public static TextVerticalAlignment DLSVerticalAlignment(this System.Windows.VerticalAlignment alignment)
        {
            switch (alignment)
            {
                case System.Windows.VerticalAlignment.Top: return TextVerticalAlignment.Top;
                case System.Windows.VerticalAlignment.Bottom: return TextVerticalAlignment.Bottom;
                default: return TextVerticalAlignment.Middle;
            }
        }

        public static TextAlignment DLSHorizontalAlignment(this System.Windows.HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case System.Windows.HorizontalAlignment.Left: return TextAlignment.Left;
                case System.Windows.HorizontalAlignment.Right: return TextAlignment.Right;
                default: return TextAlignment.Center;
            }
        }
    }
}
