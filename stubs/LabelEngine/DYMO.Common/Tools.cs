// Stand-in for the maker's label engine (DYMO.Common): small helpers for enums, colours and XML.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;
using System.Xml;
using System.Windows.Media;

namespace DYMO.Common
{
    /// <summary>Names an enum member's text by a resource key of a resource class.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly Type _resourceType;
        private readonly string _key;

        public LocalizedDescriptionAttribute(Type resourceType, string key)
        {
            _resourceType = resourceType;
            _key = key;
        }

        public Type ResourceType { get { return _resourceType; } }
        public string Key { get { return _key; } }

        /// <summary>The text under the key in the resource class (its static property, else its ResourceManager); the key when none is found.</summary>
        public override string Description
        {
            get
            {
                if (_resourceType == null || _key == null) return _key;
                var prop = _resourceType.GetProperty(_key, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (prop != null && prop.PropertyType == typeof(string))
                    return (string)prop.GetValue(null, null) ?? _key;
                var rm = _resourceType.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (rm != null && rm.GetValue(null, null) is ResourceManager manager)
                {
                    try { return manager.GetString(_key) ?? _key; }
                    catch (MissingManifestResourceException) { return _key; }
                }
                return _key;
            }
        }
    }

    /// <summary>A number tied to an enum member (e.g. a cable size's diameter in millimetres).</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class AssociatedValueAttribute : Attribute
    {
        public AssociatedValueAttribute(double value) { Value = value; }
        public double Value { get; private set; }
    }

    public static class Tools
    {
        /// <summary>The enum member's localized description, else its Description, else its name.</summary>
        public static string GetLocalizedDescription(Enum value)
        {
            if (value == null) return string.Empty;
            var field = value.GetType().GetField(value.ToString());
            if (field == null) return value.ToString();
            var attr = field.GetCustomAttribute<DescriptionAttribute>(false);
            return attr != null ? attr.Description : value.ToString();
        }

        /// <summary>The number tied to an enum member by <see cref="AssociatedValueAttribute"/>; 0 when there is none.</summary>
        public static double GetAssociatedValue(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attr = field == null ? null : field.GetCustomAttribute<AssociatedValueAttribute>(false);
            return attr == null ? 0.0 : attr.Value;
        }

        /// <summary>The name of the member an expression reads (() => Foo gives "Foo").</summary>
        public static string GetMemberName<T>(Expression<Func<T>> expression)
        {
            Expression body = expression.Body;
            if (body is UnaryExpression unary) body = unary.Operand;
            if (body is MemberExpression member) return member.Member.Name;
            if (body is MethodCallExpression call) return call.Method.Name;
            throw new ArgumentException("The expression does not read a member.", "expression");
        }

        public static string EnumToString(Enum value) { return value.ToString(); }

        public static T StringToEnum<T>(string text) where T : struct
        {
            return (T)Enum.Parse(typeof(T), text, true);
        }

        public static double UnitsToTwips(double value, MeasureUnits units) { return LengthConverters.ToTWIPS(value, units); }

        /// <summary>Lays a colour over a background: hueScale 100 gives the colour, 0 the background.</summary>
        public static Color BlendWithColor(Color color, Color background, double hueScale)
        {
            double t = Math.Max(0.0, Math.Min(100.0, hueScale)) / 100.0;
            byte Mix(byte a, byte b) { return (byte)Math.Round(a + (b - a) * t); }
            return Color.FromArgb(Mix(background.A, color.A), Mix(background.R, color.R), Mix(background.G, color.G), Mix(background.B, color.B));
        }

        public static void SaveXmlDocument(XmlDocument document, string fileName) { SaveXmlDocument(document, fileName, new System.Text.UTF8Encoding(false)); }

        public static void SaveXmlDocument(XmlDocument document, string fileName, System.Text.Encoding encoding)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = encoding };
            using (var writer = XmlWriter.Create(fileName, settings))
                document.Save(writer);
        }
    }

    public static class EnumExtension
    {
        /// <summary>True when two flag sets share a flag.</summary>
        public static bool ValueInCommon(this ELabelLayoutType value, ELabelLayoutType other) { return (value & other) != 0; }

        /// <summary>True for the layouts printed on endless (continuous) media.</summary>
        public static bool IsContinuous(this ELabelLayoutType value)
        {
            return value.ValueInCommon(ELabelLayoutType.Continuous | ELabelLayoutType.ContinuousFlag | ELabelLayoutType.Endless
                | ELabelLayoutType.ContinuousPaperWithLabelOutlining);
        }
    }
}
