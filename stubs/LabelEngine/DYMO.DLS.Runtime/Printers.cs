// Stand-in for the maker's label engine (DYMO.DLS.Runtime): label printers and the lists of the
// printers installed. A printer is a device and is not rebuilt: the installed printers are read
// from the spooler stand-in's folder (the sub-folders of the folder that RHINO_SPOOLER_DIR names,
// default <temp>/SpoolerStandIn; a printer's driver name is the text of its driver.txt), the same
// folder the printer-device layer watches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DYMO.Common;
using DYMO.Common.PrinterSupport;
using DYMO.Common.PrinterSupport.Interfaces;

namespace DYMO.DLS.Runtime
{
    [Flags]
    public enum PrinterCategory
    {
        None = 0,
        LabelWriter = 1,
        LabelManager = 2,
        RollPrinter = 4,
        RhinoPrinter = 8,
        OriginalRhinoPrinter = 16,
        XTTPrinter = 32,
        /// <summary>All the label printers (anything else is an office printer).</summary>
        Labeling = LabelWriter | LabelManager | RollPrinter | RhinoPrinter | OriginalRhinoPrinter | XTTPrinter,
    }

    public class PrinterInfo
    {
        public PrinterInfo(string driverName, PrinterCategory category) : this(driverName, category, null) { }

        public PrinterInfo(string driverName, PrinterCategory category, IEnumerable<Resolution> resolutions)
        {
            DriverName = driverName;
            Category = category;
            Resolutions = resolutions == null ? new List<Resolution>() : resolutions.ToList();
        }

        public string DriverName { get; private set; }
        public PrinterCategory Category { get; private set; }
        public IList<Resolution> Resolutions { get; private set; }
    }

    /// <summary>The label printer models by driver name; a driver name that names no label printer has no entry.</summary>
    public class PrinterInfoDictionary
    {
        private static readonly Lazy<PrinterInfoDictionary> _instance = new Lazy<PrinterInfoDictionary>(() => new PrinterInfoDictionary());
        private readonly Dictionary<string, PrinterInfo> _extra = new Dictionary<string, PrinterInfo>(StringComparer.OrdinalIgnoreCase);

        public static PrinterInfoDictionary Instance { get { return _instance.Value; } }

        private PrinterInfoDictionary()
        {
            foreach (var e in CatalogFile.Elements("Printer"))
            {
                // Resolutions="3507x4960;1200x600": page sizes in dots.
                var resolutions = (CatalogFile.Text(e, "Resolutions") ?? string.Empty)
                    .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(r => r.Split('x'))
                    .Select(p => new Resolution(int.Parse(p[0].Trim()), int.Parse(p[1].Trim())));
                var info = new PrinterInfo(CatalogFile.Text(e, "Driver"), CatalogFile.Enum(e, "Category", PrinterCategory.None), resolutions);
                _extra[info.DriverName] = info;
            }
        }

        /// <summary>The model family a driver belongs to, from the catalogue or else from the driver's name.</summary>
        public bool TryGetValue(string driverName, out PrinterInfo info)
        {
            info = null;
            if (string.IsNullOrEmpty(driverName)) return false;
            if (_extra.TryGetValue(driverName, out info)) return info.Category != PrinterCategory.None;
            var category = CategoryOf(driverName.Trim().ToUpperInvariant());
            if (category == PrinterCategory.None) return false;
            info = new PrinterInfo(driverName, category);
            return true;
        }

        public bool ContainsKey(string driverName) { return TryGetValue(driverName, out _); }

        public PrinterInfo this[string driverName]
        {
            get
            {
                if (TryGetValue(driverName, out var info)) return info;
                throw new KeyNotFoundException(driverName);
            }
        }

        private static PrinterCategory CategoryOf(string driver)
        {
            if (driver.StartsWith("DYMO XTL")) return PrinterCategory.XTTPrinter;
            if (driver.StartsWith("DYMO LABELWRITER")) return PrinterCategory.LabelWriter | PrinterCategory.RollPrinter;
            if (driver.StartsWith("DYMO LABELMANAGER") || driver.StartsWith("DYMO MOBILELABELER")) return PrinterCategory.LabelManager;
            if (driver.StartsWith("RHINO 6")) return PrinterCategory.RhinoPrinter;
            if (driver.StartsWith("RHINO")) return PrinterCategory.OriginalRhinoPrinter;
            return PrinterCategory.None;
        }
    }

    public interface IDYMOPrinter
    {
        /// <summary>The print queue's name.</summary>
        string Name { get; }
        string DriverName { get; }
        string DisplayName { get; }
        string Model { get; }
        bool IsConnected { get; }
        /// <summary>A printer that stands for a model when none is installed.</summary>
        bool IsDummy { get; }
        bool IsDefault { get; }
        bool IsAutoCutSupported { get; }
        /// <summary>The page sizes (in dots) the printer prints at; none when the catalogue gives none.</summary>
        IEnumerable<Resolution> Resolutions { get; }
    }

    /// <summary>An XTL label printer.</summary>
    public interface IDYMODZPrinter : IDYMOPrinter
    {
        /// <summary>The consumables this printer's driver has papers for.</summary>
        PrinterPapers<DZConsumable> CompatiblePapers { get; }
        PrinterPapers<DZConsumable> DZConsumables { get; }
    }

    /// <summary>A LabelWriter roll printer.</summary>
    public interface IDYMOLabelWriterPrinter : IDYMOPrinter
    {
    }

    /// <summary>A Rhino tape printer.</summary>
    public interface IDYMOTapePrinter : IDYMOPrinter
    {
    }

    public abstract class DYMOPrinter : IDYMOPrinter
    {
        protected DYMOPrinter(string name, string driverName, bool isDummy)
        {
            Name = name;
            DriverName = driverName;
            IsDummy = isDummy;
        }

        public string Name { get; private set; }
        public string DriverName { get; private set; }
        public bool IsDummy { get; private set; }
        public virtual string DisplayName { get { return Name; } }
        public string Model { get { return DriverName; } }
        public bool IsDefault { get; set; }
        public virtual bool IsAutoCutSupported { get { return true; } }

        public IEnumerable<Resolution> Resolutions
        {
            get { return PrinterInfoDictionary.Instance.TryGetValue(DriverName, out var info) ? info.Resolutions : Enumerable.Empty<Resolution>(); }
        }

        /// <summary>The printer's folder in the spooler stand-in (none for a dummy printer).</summary>
        public string Folder { get { return IsDummy ? null : Path.Combine(InstalledPrinters.RootFolder, Name); } }

        /// <summary>Installed and not marked offline (a file named "offline" in its folder).</summary>
        public bool IsConnected
        {
            get { var folder = Folder; return folder != null && Directory.Exists(folder) && !File.Exists(Path.Combine(folder, "offline")); }
        }

        public override bool Equals(object obj) { return obj is DYMOPrinter p && p.GetType() == GetType() && p.Name == Name && p.DriverName == DriverName && p.IsDummy == IsDummy; }
        public override int GetHashCode() { return (Name ?? string.Empty).GetHashCode(); }
        public override string ToString() { return Name; }
    }

    public class DZPrinter : DYMOPrinter, IDYMODZPrinter
    {
        public DZPrinter(string name, string driverName) : this(name, driverName, false) { }

        protected DZPrinter(string name, string driverName, bool isDummy) : base(name, driverName, isDummy) { }

        /// <summary>A printer of the given model that is not installed.</summary>
        public static DZPrinter CreateDummyPrinter(string driverName, string name) { return new DZPrinter(name, driverName, true); }

        public PrinterPapers<DZConsumable> CompatiblePapers { get { return new PrinterPapers<DZConsumable>(ConsumablesFor(DriverName)); } }

        public PrinterPapers<DZConsumable> DZConsumables { get { return CompatiblePapers; } }

        /// <summary>The catalogue's cassettes whose papers the driver has.</summary>
        internal static IEnumerable<DZConsumable> ConsumablesFor(string driverName)
        {
            var cassettes = CassetteInfoDictionary.instance;
            var labels = new LabelInfos();
            foreach (var info in labels.ContinuousInfos)
            {
                var paper = VirtualPapers.Instance.ContinuousPapers[driverName, info.PaperName];
                if (paper != null && cassettes.TryGetValue(info.Id, out var cassette)) yield return new DZConsumable(cassette, info, paper);
            }
            foreach (var info in labels.DieCutInfos)
            {
                var paper = VirtualPapers.Instance.DieCutPapers[driverName, info.PaperName];
                if (paper != null && cassettes.TryGetValue(info.Id, out var cassette)) yield return new DZConsumable(cassette, info, paper);
            }
        }
    }

    public class LabelWriterPrinter : DYMOPrinter, IDYMOLabelWriterPrinter
    {
        public LabelWriterPrinter(string name, string driverName) : this(name, driverName, false) { }

        protected LabelWriterPrinter(string name, string driverName, bool isDummy) : base(name, driverName, isDummy) { }

        public static LabelWriterPrinter CreateDummyPrinter(string driverName, string name) { return new LabelWriterPrinter(name, driverName, true); }

        public override bool IsAutoCutSupported { get { return false; } }
    }

    public class TapePrinter : DYMOPrinter, IDYMOTapePrinter
    {
        public TapePrinter(string name, string driverName) : this(name, driverName, false) { }

        protected TapePrinter(string name, string driverName, bool isDummy) : base(name, driverName, isDummy) { }

        public static TapePrinter CreateDummyPrinter(string driverName, string name) { return new TapePrinter(name, driverName, true); }
    }

    internal static class InstalledPrinters
    {
        public static string RootFolder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("RHINO_SPOOLER_DIR");
                return !string.IsNullOrEmpty(dir) ? dir : Path.Combine(Path.GetTempPath(), "SpoolerStandIn");
            }
        }

        public static IEnumerable<InstalledPrinter> All()
        {
            var root = RootFolder;
            if (!Directory.Exists(root)) yield break;
            foreach (var dir in Directory.GetDirectories(root).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
            {
                var driverFile = Path.Combine(dir, "driver.txt");
                var driver = File.Exists(driverFile) ? File.ReadAllText(driverFile).Trim() : string.Empty;
                yield return new InstalledPrinter(Path.GetFileName(dir), driver);
            }
        }
    }

    /// <summary>The installed printers of some categories.</summary>
    public class Printers : IEnumerable<IDYMOPrinter>
    {
        /// <summary>The printer-device layer's spooler monitor (assembly DYMO.Managed).</summary>
        private const string SpoolerMonitorTypeName = "DYMO.Managed.SpoolerMonitorGateway, DYMO.Managed";

        public Printers() : this(PrinterCategory.Labeling) { }

        public Printers(PrinterCategory categories) { Categories = categories; }

        public PrinterCategory Categories { get; private set; }

        /// <summary>Whether the printer's driver is a label printer of one of these categories.</summary>
        public bool DoesPrinterMatchCategories(InstalledPrinter printer)
        {
            return printer != null && PrinterInfoDictionary.Instance.TryGetValue(printer.DriverName, out var info) && (info.Category & Categories) != 0;
        }

        /// <summary>A monitor of the print spooler (the printer-device layer's).</summary>
        public ISpoolerMonitorGateway CreateSpoolerMonitor()
        {
            var type = Type.GetType(SpoolerMonitorTypeName, true);
            return (ISpoolerMonitorGateway)Activator.CreateInstance(type);
        }

        /// <summary>A monitor of the print spooler for office printers; the caller tells them from label printers.</summary>
        public ISpoolerMonitorGateway CreateOfficePrinterSpoolerMonitor() { return CreateSpoolerMonitor(); }

        public IEnumerator<IDYMOPrinter> GetEnumerator()
        {
            foreach (var installed in InstalledPrinters.All())
            {
                if (!PrinterInfoDictionary.Instance.TryGetValue(installed.DriverName, out var info) || (info.Category & Categories) == 0) continue;
                if ((info.Category & PrinterCategory.XTTPrinter) != 0) yield return new DZPrinter(installed.Name, installed.DriverName);
                else if ((info.Category & (PrinterCategory.RollPrinter | PrinterCategory.LabelWriter)) != 0) yield return new LabelWriterPrinter(installed.Name, installed.DriverName);
                else if ((info.Category & (PrinterCategory.RhinoPrinter | PrinterCategory.OriginalRhinoPrinter)) != 0) yield return new TapePrinter(installed.Name, installed.DriverName);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The installed XTL printers.</summary>
    public class DZPrinters : Printers
    {
        public DZPrinters() : base(PrinterCategory.XTTPrinter) { }
    }

    /// <summary>The installed LabelWriter roll printers.</summary>
    public class RollPrinters : Printers
    {
        public RollPrinters() : base(PrinterCategory.RollPrinter | PrinterCategory.LabelWriter) { }
    }

    /// <summary>The installed Rhino tape printers.</summary>
    public class RhinoPrinters : Printers
    {
        public RhinoPrinters() : base(PrinterCategory.RhinoPrinter | PrinterCategory.OriginalRhinoPrinter) { }
    }
}

namespace DYMO.Common.PrinterSupport
{
    /// <summary>The spooler's installed printers and their connection state (the stand-in spooler folder).</summary>
    public static class ManagedPrintingSupportGateway
    {
        public static IEnumerable<InstalledPrinter> GetPrinters() { return DYMO.DLS.Runtime.InstalledPrinters.All(); }

        /// <summary>Installed and not marked offline (a file named "offline" in its folder).</summary>
        public static bool IsPrinterConnected(string printerName)
        {
            var folder = Path.Combine(DYMO.DLS.Runtime.InstalledPrinters.RootFolder, printerName ?? string.Empty);
            return !string.IsNullOrEmpty(printerName) && Directory.Exists(folder) && !File.Exists(Path.Combine(folder, "offline"));
        }

        /// <summary>A printer connection on a print server: its name is "\\server\printer".</summary>
        public static bool IsPrinterNetworked(string printerName) { return printerName != null && printerName.StartsWith(@"\\"); }
    }
}
