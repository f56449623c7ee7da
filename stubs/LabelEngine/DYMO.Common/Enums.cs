// Stand-in for the maker's label engine (DYMO.Common): the enums its callers use.
using System;

namespace DYMO.Common
{
    public enum MeasureUnits
    {
        Inches,
        Metric,
        /// <summary>Twentieths of a point (1440 per inch), the engine's own length unit.</summary>
        twips,
    }

    public enum PaperOrientation
    {
        Portrait,
        Landscape,
    }

    /// <summary>
    /// Nominal label widths (inch names for the inch tapes: 3/8" is the 9 mm tape, 1" the 24 mm one);
    /// the value is the width in tenths of a millimetre, so widths compare by size.
    /// </summary>
    public enum ELabelWidth
    {
        Tiny = 0,
        ThreePointFive = 35,
        W6 = 60,
        SixPointSix = 66,
        ThreeEighths = 90,
        OneHalf = 120,
        ThreeQuarter = 190,
        One = 240,
        OneAndAHalf = 380,
        W41 = 410,
        Two = 500,
        W53 = 530,
        Printable98mm = 980,
        Printable194mm = 1940,
    }

    /// <summary>Label layouts a consumable offers and a label type supports; a label type may take several.</summary>
    [Flags]
    public enum ELabelLayoutType : long
    {
        None = 0,
        Continuous = 1L << 0,
        CassetteBare = 1L << 1,
        DieCutReduced = 1L << 2,
        DieCutElectrical = 1L << 3,
        TerminalTopInLabel = 1L << 4,
        TerminalSideInLabel = 1L << 5,
        Sheet = 1L << 6,
        SheetRoll = 1L << 7,
        AssetTracking = 1L << 8,
        Horizontal = 1L << 9,
        ContinuousFlag = 1L << 10,
        Flag = 1L << 11,
        RightToKnow = 1L << 12,
        LabelWriter = 1L << 13,
        Endless = 1L << 14,
        TerminalBlock = 1L << 15,
        LL = 1L << 16,
        LO = 1L << 17,
        OR = 1L << 18,
        TapeSheet = 1L << 19,
        OnlyDie = 1L << 20,
        UpcSheet = 1L << 21,
        AutoLayout = 1L << 22,
        neNoneDelimitedArray = 1L << 23,
        PipeMarkingLabel = 1L << 24,
        CUSTOM = 1L << 25,
        DIE_CUT_ON_TAPE = 1L << 26,
        DIE_CUT_ON_ROLL = 1L << 27,
        HeatShrinkTube = 1L << 28,
        ShrinkableWire = 1L << 29,
        CustomCustom2_A = 1L << 30,
        RTK = 1L << 31,
        ContinuousPaperWithLabelOutlining = 1L << 32,
    }

    /// <summary>How a label type recalls data rows onto labels.</summary>
    public enum DataRecallLauout
    {
        DYMO,
        Single,
        Multiple,
        Prompt,
        Auto,
        Layout,
        MultiPage,
        LongLabel,
        Column,
        NO_RECALL,
        Multirow,
        Preffered,
        List,
        HorizontalLocked,
    }

    public enum WidgetRotation
    {
        Rotate0 = 0,
        Vertical = 90,
        Rotate180 = 180,
        Rotate270 = 270,
    }

    public enum EBatteryChargedLevel
    {
        None,
        CriticallyLow,
        Low,
        Medium,
        Full,
    }

    public enum PrintRange
    {
        All,
        Current,
        Range,
    }

    [Flags]
    public enum ToolBoxItems
    {
        None = 0,
        Text = 1,
        Image = 2,
        Barcode = 4,
        Date = 8,
        MultiField = 16,
        All = Text | Image | Barcode | Date | MultiField,
    }

    /// <summary>What the spooler reports about a printer.</summary>
    public enum EPrinterStatusChanged
    {
        None,
        Added,
        Changed,
        Renamed,
        Deleted,
        Connected,
        Disconnected,
        // Other names callers use for the same changes: a printer attached is one added to the spooler,
        // one that printed is a monitored printer (AddPrinterMonitor) whose own status changed
        STATUS_ATTACHED = Added,
        STATUS_PRINTED = Changed,
    }

    public enum EBlockType
    {
        Common,
        Inverted,
        Thin,
        Voice,
        Voice45,
        Data,
    }

    /// <summary>
    /// Cable sizes; the associated value (Tools.GetAssociatedValue) is the diameter in millimetres, within the editors'
    /// cable diameters (4.0 to 50.8 mm): the wire gauges both take the smallest, as the cable-wrap editor's switch
    /// between them (which skips the diameter's comparison) expects.
    /// </summary>
    public enum ECableSize
    {
        [AssociatedValue(0.0)] Optional,
        [AssociatedValue(0.0)] Custom,
        [AssociatedValue(9.525)] ThreeEighths,
        [AssociatedValue(4.0)] x16AWG,
        [AssociatedValue(4.0)] x24AWG,
    }

    /// <summary>Print and background colour pairs of a consumable.</summary>
    public enum ELabelColors
    {
        BlackOnWhite,
        BlackOnYellow,
        BlackOnRed,
        BlackOnBlue,
        BlueOnWhite,
        BlueOnYellow,
        BlueOnClear,
        RedOnWhite,
        AutoMaticID,
    }

    public enum TapeCasetteColor
    {
        Generic,
        White,
        Blue,
        Red,
        WasabiGreen,
    }
}
