// Stand-in for the maker's label engine (DYMO.DLS.Runtime): the catalogues of cassettes, label
// definitions, sheets and papers. The maker's catalogues can't be had; this stand-in reads them
// from the XML file that the environment variable DYMO_LABEL_ENGINE_DATA names, else from the
// LabelEngineData.xml shipped beside this assembly (empty when there is no such file):
//   <LabelEngineData>
//     <Cassette Id="" SKU="" DisplayName="" LabelLayoutType="Continuous" LabelWidth="W12" LabelColors="BlackOnWhite"
//               Foreground="#FF000000" Background="#FFFFFFFF" TapeWidth="680" CassetteWidth="720" DefaultOrientation="Landscape" />
//     <ContinuousLabel Id="" PaperName="" CassettePlatform="WireMarker" />
//     <DieCutLabel Id="" PaperName="" Platform="DieCut" />
//     <SheetLabel SKU="" LabelID="" DisplayName="" Rows="" Columns="" LabelLayoutType="Sheet" />
//     <ContinuousPaper Driver="" Name="" Width="" PrintableWidth="" Leader="" Trailer="" OffsetX="" OffsetY="" />
//     <Printer Driver="" Category="XTTPrinter" Resolutions="3507x4960" />
//     <DieCutPaper Driver="" Name="" Width="" Height="" PrintableX="" PrintableY="" PrintableWidth="" PrintableHeight="" OffsetX="" OffsetY="" />
//   </LabelEngineData>
// Lengths of papers are in device-independent pixels, tape widths in twips.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DYMO.Common;

namespace DYMO.DLS.Runtime
{
    internal static class CatalogFile
    {
        public const string EnvironmentVariable = "DYMO_LABEL_ENGINE_DATA";
        public const string ShippedFileName = "LabelEngineData.xml";

        private static readonly Lazy<XElement> _root = new Lazy<XElement>(() =>
        {
            var path = Environment.GetEnvironmentVariable(EnvironmentVariable);
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetDirectoryName(typeof(CatalogFile).Assembly.Location), ShippedFileName);
            if (!File.Exists(path)) return new XElement("LabelEngineData");
            return XDocument.Load(path).Root;
        });

        public static IEnumerable<XElement> Elements(string name) { return _root.Value.Elements(name); }

        public static string Text(XElement e, string name) { return (string)e.Attribute(name); }

        public static double Number(XElement e, string name)
        {
            var text = (string)e.Attribute(name);
            return string.IsNullOrEmpty(text) ? 0.0 : double.Parse(text, CultureInfo.InvariantCulture);
        }

        public static T Enum<T>(XElement e, string name, T fallback) where T : struct
        {
            var text = (string)e.Attribute(name);
            if (string.IsNullOrEmpty(text)) return fallback;
            // Flags may be given as "A|B" or "A, B".
            return (T)System.Enum.Parse(typeof(T), text.Replace('|', ','), true);
        }

        public static uint Argb(XElement e, string name, uint fallback)
        {
            var text = (string)e.Attribute(name);
            return string.IsNullOrEmpty(text) ? fallback : uint.Parse(text.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The cassettes, by label id.</summary>
    public class CassetteInfoDictionary : Dictionary<string, CassetteInfo>
    {
        private static readonly Lazy<CassetteInfoDictionary> _instance = new Lazy<CassetteInfoDictionary>(Load);

        public static CassetteInfoDictionary instance { get { return _instance.Value; } }

        private static CassetteInfoDictionary Load()
        {
            var dict = new CassetteInfoDictionary();
            foreach (var e in CatalogFile.Elements("Cassette"))
            {
                var info = new CassetteInfo
                {
                    Id = CatalogFile.Text(e, "Id"),
                    SKU = CatalogFile.Text(e, "SKU"),
                    DisplayName = CatalogFile.Text(e, "DisplayName"),
                    LabelLayoutType = CatalogFile.Enum(e, "LabelLayoutType", ELabelLayoutType.None),
                    LabelWidth = CatalogFile.Enum(e, "LabelWidth", ELabelWidth.Tiny),
                    LabelColors = CatalogFile.Enum(e, "LabelColors", ELabelColors.BlackOnWhite),
                    ForegroundArgb = CatalogFile.Argb(e, "Foreground", 0xFF000000),
                    BackgroundArgb = CatalogFile.Argb(e, "Background", 0xFFFFFFFF),
                    TapeWidth = CatalogFile.Number(e, "TapeWidth"),
                    CassetteWidth = CatalogFile.Number(e, "CassetteWidth"),
                    DefaultOrientation = CatalogFile.Enum(e, "DefaultOrientation", PaperOrientation.Landscape),
                    ImagePath = CatalogFile.Text(e, "Image"),
                };
                dict[info.Id] = info;
            }
            return dict;
        }
    }

    /// <summary>The sheets of labels, by SKU.</summary>
    public class SheetLabelInfoDictionary : Dictionary<string, SheetLabelInfo>
    {
        private static readonly Lazy<SheetLabelInfoDictionary> _instance = new Lazy<SheetLabelInfoDictionary>(Load);

        public static SheetLabelInfoDictionary instance { get { return _instance.Value; } }

        private static SheetLabelInfoDictionary Load()
        {
            var dict = new SheetLabelInfoDictionary();
            foreach (var e in CatalogFile.Elements("SheetLabel"))
            {
                var info = new SheetLabelInfo
                {
                    SKU = CatalogFile.Text(e, "SKU"),
                    LabelID = CatalogFile.Text(e, "LabelID"),
                    DisplayName = CatalogFile.Text(e, "DisplayName"),
                    Rows = (int)CatalogFile.Number(e, "Rows"),
                    Columns = (int)CatalogFile.Number(e, "Columns"),
                    LabelLayoutType = CatalogFile.Enum(e, "LabelLayoutType", ELabelLayoutType.Sheet),
                };
                dict[info.SKU] = info;
            }
            return dict;
        }
    }

    /// <summary>The label definitions of the catalogue.</summary>
    public class LabelInfos
    {
        public LabelInfos()
        {
            ContinuousInfos = CatalogFile.Elements("ContinuousLabel")
                .Select(e => new ContinuousLabelInfo(CatalogFile.Text(e, "Id"), CatalogFile.Text(e, "PaperName"),
                    CatalogFile.Enum(e, "CassettePlatform", ECassettePlatform.WireMarker)))
                .ToList();
            DieCutInfos = CatalogFile.Elements("DieCutLabel")
                .Select(e => new DieCutLabelInfo(CatalogFile.Text(e, "Id"), CatalogFile.Text(e, "PaperName"), null,
                    CatalogFile.Enum(e, "Platform", ELabelPlatform.DieCut)))
                .ToList();
        }

        public List<ContinuousLabelInfo> ContinuousInfos { get; private set; }
        public List<DieCutLabelInfo> DieCutInfos { get; private set; }
    }

    /// <summary>Papers by printer driver and paper name.</summary>
    public class PaperCollection<T> where T : class, IPaperInfo
    {
        private readonly Dictionary<string, Dictionary<string, T>> _byDriver = new Dictionary<string, Dictionary<string, T>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The driver's paper of that name; null when the driver has none.</summary>
        public T this[string driverName, string paperName]
        {
            get
            {
                if (driverName == null || paperName == null) return null;
                return _byDriver.TryGetValue(driverName, out var papers) && papers.TryGetValue(paperName, out var paper) ? paper : null;
            }
        }

        public void Add(string driverName, T paper)
        {
            if (!_byDriver.TryGetValue(driverName, out var papers))
                _byDriver[driverName] = papers = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
            papers[paper.Name] = paper;
        }

        public IEnumerable<string> DriverNames { get { return _byDriver.Keys; } }

        /// <summary>The first paper of that name any driver has.</summary>
        public T Find(string paperName)
        {
            if (paperName == null) return null;
            foreach (var papers in _byDriver.Values)
                if (papers.TryGetValue(paperName, out var paper)) return paper;
            return null;
        }
    }

    /// <summary>The papers the printer drivers offer.</summary>
    public class VirtualPapers
    {
        private static readonly Lazy<VirtualPapers> _instance = new Lazy<VirtualPapers>(() => new VirtualPapers());

        public static VirtualPapers Instance { get { return _instance.Value; } }

        private VirtualPapers()
        {
            ContinuousPapers = new PaperCollection<ContinuousPaperInfo>();
            DieCutPapers = new PaperCollection<DieCutPaperInfo>();
            foreach (var e in CatalogFile.Elements("ContinuousPaper"))
                ContinuousPapers.Add(CatalogFile.Text(e, "Driver"), new ContinuousPaperInfo(CatalogFile.Text(e, "Name"),
                    CatalogFile.Number(e, "Width"), CatalogFile.Number(e, "PrintableWidth"), CatalogFile.Number(e, "Leader"),
                    CatalogFile.Number(e, "Trailer"), CatalogFile.Number(e, "OffsetX"), CatalogFile.Number(e, "OffsetY"), true));
            foreach (var e in CatalogFile.Elements("DieCutPaper"))
                DieCutPapers.Add(CatalogFile.Text(e, "Driver"), new DieCutPaperInfo(CatalogFile.Text(e, "Name"),
                    CatalogFile.Number(e, "Width"), CatalogFile.Number(e, "Height"), CatalogFile.Number(e, "PrintableX"),
                    CatalogFile.Number(e, "PrintableY"), CatalogFile.Number(e, "PrintableWidth"), CatalogFile.Number(e, "PrintableHeight"),
                    CatalogFile.Number(e, "OffsetX"), CatalogFile.Number(e, "OffsetY"), true));
        }

        public PaperCollection<ContinuousPaperInfo> ContinuousPapers { get; private set; }
        public PaperCollection<DieCutPaperInfo> DieCutPapers { get; private set; }

        internal DieCutPaperInfo FindDieCutPaper(string name) { return DieCutPapers.Find(name); }
    }
}
