// Stand-in for the maker's label engine (DYMO.DLS.Runtime): the enums its callers use.
using System;

namespace DYMO.DLS.Runtime
{
    public enum EConsumableType
    {
        Cassette,
        Sheet,
    }

    /// <summary>What a cassette is made for.</summary>
    public enum ECassettePlatform
    {
        Layout,
        WireMarker,
        CustomProfile,
        DieCut,
        Roll,
    }

    /// <summary>How die-cut label definitions are printed: on a cassette's die-cut tape or on a roll.</summary>
    public enum ELabelPlatform
    {
        DieCut,
        Roll,
    }

    public enum LabelLengthMode
    {
        Auto,
        Fixed,
    }

    public enum ShapeType
    {
        Rectangle,
        Line,
        HorizontalLine,
        VerticalLine,
        LandscapeLine,
        PortraitLine,
        Ellipse,
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right,
        Top,
        Middle,
        Bottom,
    }

    public enum TextFitMode
    {
        None,
        ShrinkToFit,
        AlwaysFit,
    }

    public enum TapeCutMode
    {
        CutAtPrintEnd,
        NoCutAtPrintEnd,
        LabelBlackMark,
    }

    public enum TapeAlignment
    {
        Left,
        Center,
        Right,
        Top,
    }

    public enum RollSelection
    {
        Auto,
        Left,
        Right,
    }

    public enum PrintQuality
    {
        Text,
        BarcodeAndGraphics,
        Auto,
    }

    public enum MediaType
    {
        UseDefault,
        Default,
        Durable,
    }
}
