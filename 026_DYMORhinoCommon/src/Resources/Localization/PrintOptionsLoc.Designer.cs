namespace DYMO.Rhino.Common.Resources.Localization
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class PrintOptionsLoc
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal PrintOptionsLoc()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(
            global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(
                        "DYMO.Rhino.Common.Resources.Localization.PrintOptionsLoc",
                        typeof(PrintOptionsLoc).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(
            global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        public static string Auto => ResourceManager.GetString("Auto", resourceCulture);

        public static string BatteryLevelCriticalDESC =>
            ResourceManager.GetString("BatteryLevelCriticalDESC", resourceCulture);

        public static string BatteryLevelCriticalTitle =>
            ResourceManager.GetString("BatteryLevelCriticalTitle", resourceCulture);

        public static string BatteryLevelLowDESC => ResourceManager.GetString("BatteryLevelLowDESC", resourceCulture);

        public static string BatteryLevelLowTitle => ResourceManager.GetString("BatteryLevelLowTitle", resourceCulture);

        public static string BatteryLevelNoPrintDESC =>
            ResourceManager.GetString("BatteryLevelNoPrintDESC", resourceCulture);

        public static string BatteryLevelNoPrintTitle =>
            ResourceManager.GetString("BatteryLevelNoPrintTitle", resourceCulture);

        public static string Cancel => ResourceManager.GetString("Cancel", resourceCulture);

        public static string CancelPrinting => ResourceManager.GetString("CancelPrinting", resourceCulture);

        public static string CartridgeCompatibleDESC =>
            ResourceManager.GetString("CartridgeCompatibleDESC", resourceCulture);

        public static string CartridgeCompatibleTitle =>
            ResourceManager.GetString("CartridgeCompatibleTitle", resourceCulture);

        public static string CartridgeDialougeAction =>
            ResourceManager.GetString("CartridgeDialougeAction", resourceCulture);

        public static string CartridgeDialougeTitle =>
            ResourceManager.GetString("CartridgeDialougeTitle", resourceCulture);

        public static string CartridgeIncompatibleDESC =>
            ResourceManager.GetString("CartridgeIncompatibleDESC", resourceCulture);

        public static string CartridgeIncompatibleTitle =>
            ResourceManager.GetString("CartridgeIncompatibleTitle", resourceCulture);

        public static string CartridgeMissingDESC =>
            ResourceManager.GetString("CartridgeMissingDESC", resourceCulture);

        public static string CartridgeMissingTitle =>
            ResourceManager.GetString("CartridgeMissingTitle", resourceCulture);

        public static string CartridgeNotMatchDESC =>
            ResourceManager.GetString("CartridgeNotMatchDESC", resourceCulture);

        public static string CartridgeNotMatchTitle =>
            ResourceManager.GetString("CartridgeNotMatchTitle", resourceCulture);

        public static string CartridgeNotReadableDesc =>
            ResourceManager.GetString("CartridgeNotReadableDesc", resourceCulture);

        public static string CartridgeNotReadableTitle =>
            ResourceManager.GetString("CartridgeNotReadableTitle", resourceCulture);

        public static string CartridgeNotSuitableDESC =>
            ResourceManager.GetString("CartridgeNotSuitableDESC", resourceCulture);

        public static string CartridgeNotSuitableTitle =>
            ResourceManager.GetString("CartridgeNotSuitableTitle", resourceCulture);

        public static string Close => ResourceManager.GetString("Close", resourceCulture);

        public static string Collating => ResourceManager.GetString("Collating", resourceCulture);

        public static string CollatingText => ResourceManager.GetString("CollatingText", resourceCulture);

        public static string ConnectedOfficePrinter =>
            ResourceManager.GetString("ConnectedOfficePrinter", resourceCulture);

        public static string ConnectedPrinter => ResourceManager.GetString("ConnectedPrinter", resourceCulture);

        public static string ConnectedRollPrinter => ResourceManager.GetString("ConnectedRollPrinter", resourceCulture);

        public static string Continue => ResourceManager.GetString("Continue", resourceCulture);

        public static string ContinuePrinting => ResourceManager.GetString("ContinuePrinting", resourceCulture);

        public static string ContinuePrintingWarning =>
            ResourceManager.GetString("ContinuePrintingWarning", resourceCulture);

        public static string Copies => ResourceManager.GetString("Copies", resourceCulture);

        public static string CopiesText => ResourceManager.GetString("CopiesText", resourceCulture);

        public static string CopiesTextHeader => ResourceManager.GetString("CopiesTextHeader", resourceCulture);

        public static string CopyMaxErrorMessage => ResourceManager.GetString("CopyMaxErrorMessage", resourceCulture);

        public static string CutLabel => ResourceManager.GetString("CutLabel", resourceCulture);

        public static string CutLabelPrintingPaused =>
            ResourceManager.GetString("CutLabelPrintingPaused", resourceCulture);

        public static string CutLabels => ResourceManager.GetString("CutLabels", resourceCulture);

        public static string CutLabelsText => ResourceManager.GetString("CutLabelsText", resourceCulture);

        public static string CutMarks => ResourceManager.GetString("CutMarks", resourceCulture);

        public static string CutterJamDESC => ResourceManager.GetString("CutterJamDESC", resourceCulture);

        public static string CutterJamTitle => ResourceManager.GetString("CutterJamTitle", resourceCulture);

        public static string DocumentsStatus => ResourceManager.GetString("DocumentsStatus", resourceCulture);

        public static string EachLabel => ResourceManager.GetString("EachLabel", resourceCulture);

        public static string EndTapDESC => ResourceManager.GetString("EndTapDESC", resourceCulture);

        public static string EndTapTitle => ResourceManager.GetString("EndTapTitle", resourceCulture);

        public static string Error => ResourceManager.GetString("Error", resourceCulture);

        public static string FAX => ResourceManager.GetString("FAX", resourceCulture);

        public static string FixErrors => ResourceManager.GetString("FixErrors", resourceCulture);

        public static string HighQuality => ResourceManager.GetString("HighQuality", resourceCulture);

        public static string HighSpeed => ResourceManager.GetString("HighSpeed", resourceCulture);

        public static string InvalidTextRangeMSG => ResourceManager.GetString("InvalidTextRangeMSG", resourceCulture);

        public static string LabelCollateText => ResourceManager.GetString("LabelCollateText", resourceCulture);

        public static string LabelError => ResourceManager.GetString("LabelError", resourceCulture);

        public static string LabelJamDESC => ResourceManager.GetString("LabelJamDESC", resourceCulture);

        public static string LabelJamTitle => ResourceManager.GetString("LabelJamTitle", resourceCulture);

        public static string LabelPrinter => ResourceManager.GetString("LabelPrinter", resourceCulture);

        public static string Labels => ResourceManager.GetString("Labels", resourceCulture);

        public static string LabelStatusDESC => ResourceManager.GetString("LabelStatusDESC", resourceCulture);

        public static string LabelStatusTitle => ResourceManager.GetString("LabelStatusTitle", resourceCulture);

        public static string LabelWriter4XL => ResourceManager.GetString("LabelWriter4XL", resourceCulture);

        public static string LidNotClosed => ResourceManager.GetString("LidNotClosed", resourceCulture);

        public static string LidStatusDESC => ResourceManager.GetString("LidStatusDESC", resourceCulture);

        public static string LidStatusTitle => ResourceManager.GetString("LidStatusTitle", resourceCulture);

        public static string LowBatteryTitle => ResourceManager.GetString("LowBatteryTitle", resourceCulture);

        public static string LowLabelsTitle => ResourceManager.GetString("LowLabelsTitle", resourceCulture);

        public static string MirrorContent => ResourceManager.GetString("MirrorContent", resourceCulture);

        public static string MirroredPrinting => ResourceManager.GetString("MirroredPrinting", resourceCulture);

        public static string MirroredPrintingText => ResourceManager.GetString("MirroredPrintingText", resourceCulture);

        public static string NoCassetteInPrinter => ResourceManager.GetString("NoCassetteInPrinter", resourceCulture);

        public static string NoCutterFoundDESC => ResourceManager.GetString("NoCutterFoundDESC", resourceCulture);

        public static string NoCutterFoundTtile => ResourceManager.GetString("NoCutterFoundTtile", resourceCulture);

        public static string NoLabelCollateText => ResourceManager.GetString("NoLabelCollateText", resourceCulture);

        public static string NoMirrorContent => ResourceManager.GetString("NoMirrorContent", resourceCulture);

        public static string NoPausePrintingText => ResourceManager.GetString("NoPausePrintingText", resourceCulture);

        public static string NoPausePrintingText500 =>
            ResourceManager.GetString("NoPausePrintingText500", resourceCulture);

        public static string NotCollating => ResourceManager.GetString("NotCollating", resourceCulture);

        public static string OfficePrinterConnectionTitle =>
            ResourceManager.GetString("OfficePrinterConnectionTitle", resourceCulture);

        public static string OfficePrinters => ResourceManager.GetString("OfficePrinters", resourceCulture);

        public static string Offline => ResourceManager.GetString("Offline", resourceCulture);

        public static string On => ResourceManager.GetString("On", resourceCulture);

        public static string OnSheet => ResourceManager.GetString("OnSheet", resourceCulture);

        public static string Or => ResourceManager.GetString("Or", resourceCulture);

        public static string OutOfRangeMSG => ResourceManager.GetString("OutOfRangeMSG", resourceCulture);

        public static string PartNo => ResourceManager.GetString("PartNo", resourceCulture);

        public static string PausePrintingText => ResourceManager.GetString("PausePrintingText", resourceCulture);

        public static string PausePrintingText500 =>
            ResourceManager.GetString("PausePrintingText500", resourceCulture);

        public static string PrintAutoText => ResourceManager.GetString("PrintAutoText", resourceCulture);

        public static string PrintCancelledDESC => ResourceManager.GetString("PrintCancelledDESC", resourceCulture);

        public static string PrintCancelledTitle => ResourceManager.GetString("PrintCancelledTitle", resourceCulture);

        public static string Printer => ResourceManager.GetString("Printer", resourceCulture);

        public static string PrinterConnectionDESC => ResourceManager.GetString("PrinterConnectionDESC", resourceCulture);

        public static string PrinterConnectionTitle =>
            ResourceManager.GetString("PrinterConnectionTitle", resourceCulture);

        public static string PrinterOverheatedDESC =>
            ResourceManager.GetString("PrinterOverheatedDESC", resourceCulture);

        public static string PrinterOverheatedTitle =>
            ResourceManager.GetString("PrinterOverheatedTitle", resourceCulture);

        public static string PrinterProperties => ResourceManager.GetString("PrinterProperties", resourceCulture);

        public static string PrintErrorDESC => ResourceManager.GetString("PrintErrorDESC", resourceCulture);

        public static string PrintErrorTitle => ResourceManager.GetString("PrintErrorTitle", resourceCulture);

        public static string PrinterSetting => ResourceManager.GetString("PrinterSetting", resourceCulture);

        public static string PrintHighQualityText => ResourceManager.GetString("PrintHighQualityText", resourceCulture);

        public static string PrintHighSpeedText => ResourceManager.GetString("PrintHighSpeedText", resourceCulture);

        public static string PrintingAllLabels => ResourceManager.GetString("PrintingAllLabels", resourceCulture);

        public static string PrintingInterruptedHeader =>
            ResourceManager.GetString("PrintingInterruptedHeader", resourceCulture);

        public static string PrintingOptionsText => ResourceManager.GetString("PrintingOptionsText", resourceCulture);

        public static string PrintingPausedHeader => ResourceManager.GetString("PrintingPausedHeader", resourceCulture);

        public static string PrintOptionsAction => ResourceManager.GetString("PrintOptionsAction", resourceCulture);

        public static string PrintOptionsTitle => ResourceManager.GetString("PrintOptionsTitle", resourceCulture);

        public static string PrintPausedDESC => ResourceManager.GetString("PrintPausedDESC", resourceCulture);

        public static string PrintPausedTitle => ResourceManager.GetString("PrintPausedTitle", resourceCulture);

        public static string PrintQuality => ResourceManager.GetString("PrintQuality", resourceCulture);

        public static string PrintRange => ResourceManager.GetString("PrintRange", resourceCulture);

        public static string PrintRangeOf => ResourceManager.GetString("PrintRangeOf", resourceCulture);

        public static string PrintRangeText => ResourceManager.GetString("PrintRangeText", resourceCulture);

        public static string Quality => ResourceManager.GetString("Quality", resourceCulture);

        public static string Ready => ResourceManager.GetString("Ready", resourceCulture);

        public static string RecommendedLabel => ResourceManager.GetString("RecommendedLabel", resourceCulture);

        public static string RecommendedRoll => ResourceManager.GetString("RecommendedRoll", resourceCulture);

        public static string RecommendedSheet => ResourceManager.GetString("RecommendedSheet", resourceCulture);

        public static string Resume => ResourceManager.GetString("Resume", resourceCulture);

        public static string ResumePrinting => ResourceManager.GetString("ResumePrinting", resourceCulture);

        public static string ResumePrintingRange => ResourceManager.GetString("ResumePrintingRange", resourceCulture);

        public static string RhinoPrinter => ResourceManager.GetString("RhinoPrinter", resourceCulture);

        public static string RollMessageDESC => ResourceManager.GetString("RollMessageDESC", resourceCulture);

        public static string RollPrinterConnectionDESC =>
            ResourceManager.GetString("RollPrinterConnectionDESC", resourceCulture);

        public static string RollPrinterConnectionTitle =>
            ResourceManager.GetString("RollPrinterConnectionTitle", resourceCulture);

        public static string SeePrinterDoc => ResourceManager.GetString("SeePrinterDoc", resourceCulture);

        public static string SelectedPrinter => ResourceManager.GetString("SelectedPrinter", resourceCulture);

        public static string SheetMessageDESC => ResourceManager.GetString("SheetMessageDESC", resourceCulture);

        public static string Sheets => ResourceManager.GetString("Sheets", resourceCulture);

        public static string SheetsRangeText => ResourceManager.GetString("SheetsRangeText", resourceCulture);

        public static string SuggestedSheet => ResourceManager.GetString("SuggestedSheet", resourceCulture);

        public static string Totalofsheets => ResourceManager.GetString("Totalofsheets", resourceCulture);

        public static string UndefinedPrinterErrorDESC =>
            ResourceManager.GetString("UndefinedPrinterErrorDESC", resourceCulture);

        public static string UpdateCartridge => ResourceManager.GetString("UpdateCartridge", resourceCulture);

        public static string UpdateCassetteMSG => ResourceManager.GetString("UpdateCassetteMSG", resourceCulture);

        public static string XTLPrinters => ResourceManager.GetString("XTLPrinters", resourceCulture);
    }
}
