// Stand-in for the WPFCommon library: the print range choices (all, current, a range) worded for what
// is printed — labels, label sets of a multi-label editor, or sheets of an office printer.
using System.Collections.Generic;
using DYMO.Common;

namespace DYMO.WPFCommon.HelperClasses
{
    public class PrintRangeWrapper
    {
        public PrintRangeWrapper(PrintRange range, string displayText)
        {
            Range = range;
            DisplayText = displayText;
        }

        public PrintRange Range { get; }

        public string DisplayText { get; }

        public override string ToString()
        {
            return DisplayText;
        }
    }

    public static class PrintRangeHelper
    {
        /// <summary>True while a multi-label editor prints: ranges count label sets.</summary>
        public static bool isMultiLabelEditor;

        /// <summary>True when printing sheets on an office printer: ranges count sheets.</summary>
        public static bool ShowSheetRange;

        /// <param name="showDefaultText">Mark the first choice (all) as the default one.</param>
        public static List<PrintRangeWrapper> CreatePrintRangeList(bool showDefaultText)
        {
            string plural = ShowSheetRange ? "sheets" : isMultiLabelEditor ? "label sets" : "labels";
            string singular = ShowSheetRange ? "sheet" : isMultiLabelEditor ? "label set" : "label";
            return new List<PrintRangeWrapper>
            {
                new PrintRangeWrapper(PrintRange.All, "All " + plural + (showDefaultText ? " (default)" : string.Empty)),
                new PrintRangeWrapper(PrintRange.Current, "Current " + singular),
                new PrintRangeWrapper(PrintRange.Range, "Range of " + plural)
            };
        }
    }
}
