// Stand-in for the maker's label engine (DYMO.DLS.Runtime): print parameters and print jobs. Printing
// is a device's work and is not rebuilt: a job saves its labels (one file per copy, the label XML)
// into the printer's folder in the spooler stand-in, under jobs/, where a test or a person can look.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DYMO.Common;

namespace DYMO.DLS.Runtime
{
    /// <summary>One data record printed onto a label: text by object name.</summary>
    public interface ITextRecord
    {
        IEnumerable<string> ObjectNames { get; }
        string this[string objectName] { get; }
    }

    public class LabelPrintParams
    {
        public LabelPrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDescription, FlowDirection flowDirection)
        {
            FileName = fileName;
            Copies = copies;
            TextSet = textSet;
            JobDescription = jobDescription;
            FlowDirection = flowDirection;
        }

        public string FileName { get; private set; }
        public int Copies { get; private set; }
        public IEnumerable<ITextRecord> TextSet { get; private set; }
        public string JobDescription { get; private set; }
        public FlowDirection FlowDirection { get; private set; }
    }

    public class TapePrintParams : LabelPrintParams
    {
        public TapePrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDescription, FlowDirection flowDirection,
            TapeAlignment tapeAlignment, TapeCutMode tapeCutMode, TapeCasetteColor tapeCasetteColor)
            : base(fileName, copies, textSet, jobDescription, flowDirection)
        {
            TapeAlignment = tapeAlignment;
            TapeCutMode = tapeCutMode;
            TapeCasetteColor = tapeCasetteColor;
        }

        public TapeAlignment TapeAlignment { get; private set; }
        public TapeCutMode TapeCutMode { get; private set; }
        public TapeCasetteColor TapeCasetteColor { get; private set; }
    }

    /// <summary>Print parameters of an XTL printer.</summary>
    public class DZPrintParams : TapePrintParams
    {
        public DZPrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDescription, FlowDirection flowDirection,
            TapeAlignment tapeAlignment, TapeCutMode tapeCutMode, TapeCasetteColor tapeCasetteColor, bool isLeaderMatchTrailer, bool isContentMirrored)
            : base(fileName, copies, textSet, jobDescription, flowDirection, tapeAlignment, tapeCutMode, tapeCasetteColor)
        {
            IsLeaderMatchTrailer = isLeaderMatchTrailer;
            IsContentMirrored = isContentMirrored;
        }

        /// <summary>The unprinted tape before the label matches the one after it.</summary>
        public bool IsLeaderMatchTrailer { get; private set; }
        public bool IsContentMirrored { get; private set; }
    }

    public class LabelWriterPrintParams : LabelPrintParams
    {
        public LabelWriterPrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDescription, FlowDirection flowDirection,
            RollSelection rollSelection, PrintQuality printQuality, MediaType mediaType)
            : base(fileName, copies, textSet, jobDescription, flowDirection)
        {
            RollSelection = rollSelection;
            PrintQuality = printQuality;
            MediaType = mediaType;
        }

        public RollSelection RollSelection { get; private set; }
        public PrintQuality PrintQuality { get; private set; }
        public MediaType MediaType { get; private set; }
    }

    /// <summary>Labels sent to one printer together.</summary>
    public class PrintJob
    {
        private readonly List<KeyValuePair<Label, LabelPrintParams>> _items = new List<KeyValuePair<Label, LabelPrintParams>>();

        public PrintJob(IDYMOPrinter printer)
        {
            Printer = printer ?? throw new ArgumentNullException("printer");
        }

        public IDYMOPrinter Printer { get; private set; }

        public IList<KeyValuePair<Label, LabelPrintParams>> Items { get { return _items; } }

        /// <summary>Adds a label, printed with the given parameters (the label is copied as it is now).</summary>
        public void Add(Label label, LabelPrintParams printParams)
        {
            _items.Add(new KeyValuePair<Label, LabelPrintParams>(label.Clone(), printParams));
        }

        /// <summary>The number of labels the job prints (each label times its copies).</summary>
        public int LabelCount { get { return _items.Sum(i => Math.Max(1, i.Value == null ? 1 : i.Value.Copies)); } }

        /// <summary>Hands the labels to the printer: saves each copy into the printer's jobs folder.</summary>
        public void Print()
        {
            var printer = Printer as DYMOPrinter;
            if (printer == null || printer.IsDummy || !printer.IsConnected)
                throw new InvalidOperationException("The printer " + Printer.Name + " is not connected.");
            var folder = Path.Combine(printer.Folder, "jobs", DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(folder);
            int n = 0;
            foreach (var item in _items)
                for (int copy = 0; copy < Math.Max(1, item.Value == null ? 1 : item.Value.Copies); copy++)
                    item.Key.Save(Path.Combine(folder, (++n).ToString("D4") + ".label"));
        }
    }
}
