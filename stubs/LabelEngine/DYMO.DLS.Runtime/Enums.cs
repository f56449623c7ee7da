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

    /// <summary>Horizontal alignment of text.</summary>
    public enum TextAlignment
    {
        Left,
        Center,
        Right,
    }

    public enum TextVerticalAlignment
    {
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

    /// <summary>Which roll of a twin-roll LabelWriter prints.</summary>
    public enum RollSelection
    {
        Auto,
        Left,
        Right,
        /// <summary>The roll holding the largest labels (30252 address labels on a twin printer).</summary>
        LargestLabelWriter30252,
    }

    public enum PrintQuality
    {
        Text,
        Graphics,
    }

    public enum MediaType
    {
        UseDefault,
        Durable,
    }
}
