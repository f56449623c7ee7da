/*
 * Holds, as compile-time constants, the names used in a label and template document format. Tags
 * has uppercase element names, lowercase attribute names, lowercase value keywords and two
 * namespace URIs. EditorTags holds a separate set of mixed-case names for editor state. C# const
 * values are copied into each assembly that references them, so changing one here requires
 * rebuilding those assemblies.
 */
namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
    /// <summary>
    /// Reading or writing code compares element names against these exact strings. Most element
    /// names are uppercase with underscores, and renaming one breaks documents that use the old
    /// spelling.
    /// </summary>
    public class Tags
    {
        public const string GeneralTag = "GENERAL";
        public const string FixedTag = "FIXED_LENGTH";
        public const string FlagTag = "FLAG";
        public const string PatchPanelTag = "PATCH_PANEL";
        public const string VerticalTag = "VERTICAL";        
        public const string WrapHorizontalTag = "HORIZONTAL_WRAP";
        public const string WrapVerticalTag = "VERTICAL_WRAP";
        public const string SelfLamTag = "SELF_LAM";
        public const string ModuleTag = "MODULE_MARKING";
        public const string TerminalBlockTag = "TERMINAL_BLOCK";
        public const string TerminalTag = "TERMINAL";
        public const string TextTag = "TEXT";
        public const string BarcodeTag = "BARCODE";
        public const string BarcodeTypeTag = "BARCODE_TYPE";
        public const string BarcodeValueTag = "BARCODE_VALUE";

        /// <summary>
        /// CodeAttr is named as an attribute but is uppercase, unlike SizeAttr and RepeatAttr
        /// further down.
        /// </summary>
        public const string SymbolTag = "SYMBOL";
        public const string CodeAttr = "CODE";

        public const string NewLineTag = "NEWLINE";        
        public const string FileTag = "FILE";
        public const string LabelNameTag = "LABEL_NAME";
        public const string TemplateTag = "TEMPLATE";
        public const string ContentTag = "CONTENT";
        public const string CommonSettingsTag = "COMMON_SETTINGS";
        public const string SettingsTag = "SETTINGS";        
        public const string FontSizeTag = "FONT_SIZE";
        public const string FontFaceTag = "FONT_FACE";
        public const string BoldTag = "BOLD";
        public const string ItalicTag = "ITALIC";
        public const string UnderlineTag = "UNDERLINE";
        public const string BoxTag = "BOX";
        public const string MeasureUnitsTag = "UNITS";
        public const string BarcodeHRTag = "BARCODE_HR";

        public const string LengthTag = "LENGTH";
        public const string DiameterTag = "DIAMETER";
        public const string WidthTag = "WIDTH";
        public const string DistanceTag = "DISTANCE";
        public const string PortCountTag = "PORT_COUNT";
        public const string TerminalCountTag = "TERMINAL_COUNT";
        public const string FuseCountTag = "FUSE_COUNT";
        public const string FuseTag = "FUSE";
        public const string MultiplierTag = "MULTIPLIER";
        public const string VerticalLinesTag = "VERTICAL_LINES";

        public const string PrintEmptyModulesTag = "PRINT_EMPTY_MODULES";
        public const string CenterMarkTag = "CENTER_MARK";
        public const string DiameterMarksTag = "DIAMETER_MARKS";
        public const string PortTag = "PORT";
        /// <summary>
        /// "Port_" differs from PortTag in both case and its trailing underscore. These two
        /// constants are different strings and cannot be swapped for each other.
        /// </summary>
        public const string EditorStatePortTag = "Port_";

        /// <summary>
        /// The value keywords from here on are lowercase. A case-sensitive comparison will not
        /// match an uppercase spelling of the same word.
        /// </summary>
        public const string SAuto = "auto";
        public const string SOff = "off";
        public const string STrue = "true";
        public const string SFalse = "false";
        public const string SInch = "inch";
        public const string SMm = "mm";
        public const string SSquare = "square";
        public const string SNone = "none";

        /// <summary>
        /// These constant names do not follow a single pattern relative to their values. Code
        /// should always refer to the constant and not retype the string.
        /// </summary>
        public const string SFontSizeBIG = "bf";
        public const string SFontSizeXXL = "xxl";
        public const string SFontSizeXL = "xl";
        public const string SFontSizeL = "l";
        public const string SFontSizeM = "m";
        public const string SFontSizeS = "s";
        public const string SFontSizeXS = "xs";
        public const string SFontSizeXXS = "xxs";
        public const string SFontTypeArial = "arial";
        public const string SFontTypeArialNarrow = "arial narrow";

        /// <summary>
        /// Each barcode keyword is a single lowercase token with no separators.
        /// </summary>
        public const string SBarcodeI2of5 = "i2of5";
        public const string SBarcodeEan13 = "ean13";
        public const string SBarcodeEan8 = "ean8";
        public const string SBarcodeUpcA = "upca";
        public const string SBarcodeUpcE = "upce";
        public const string SBarcodeCode128 = "code128";
        public const string SBarcodeCode39 = "code39";        

        /// <summary>
        /// These are the two namespace URIs for label and template documents. An element is only
        /// found by a namespace-aware lookup when its namespace matches one of these exactly.
        /// </summary>
        public const string SLabelNamespace = "urn:instances";
        public const string STemplateNamespace = "urn:template";
        public const string NameTag = "NAME";

        /// <summary>
        /// From here on, the element names cover tape size, leader and trailer cells, graphics
        /// groups, image dimensions and data, padding, offset and alignment.
        /// </summary>
        public const string TapeSizeTag = "TAPESIZE";
        public const string LeaderCellTag = "MODELEADER";
        public const string TrailerCellTag = "MODETRAILER";
        public const string CellTag = "CELL";
        public const string CellsTag = "CELLS";
        public const string FixedGraphicsTag = "FIXED_GRAPHS";
        public const string FixedGraphicTag = "FIXED_GRAPH";
        public const string FloatGraphicsTag = "FLOAT_GRAPHS";
        public const string FloatGraphicTag = "FLOAT_GRAPH";
        public const string TailGraphicsTag = "TAIL_GRAPHS";
        public const string TailGraphicTag = "TAIL_GRAPH";
        public const string ImageWidthTag = "IMAGE_WIDTH";
        public const string ImageHeightTag = "IMAGE_HEIGHT";        
        public const string ImageDataTag = "IMAGE_DATA";
        public const string LeftPaddingTag = "LEFT_PADDING";
        public const string RightPaddingTag = "RIGHT_PADDING";
        public const string TopOffsetTag = "TOP_OFFSET";
        public const string TextSettingsTag = "TEXT_SETTING";
        public const string AvailableHeightTag = "AVAILABLE_HEIGHT";
        public const string AlignmentTag = "ALIGNMENT";       
 
        /// <summary>
        /// These two attribute names are lowercase, while the element names around them are
        /// uppercase.
        /// </summary>
        public const string SizeAttr = "size";
        public const string RepeatAttr = "repeat";

        /// <summary>
        /// These are the lowercase alignment keywords that go with AlignmentTag.
        /// </summary>
        public const string SAlignmentLeft = "left";
        public const string SAlignmentCenter = "center";
        public const string SAlignmentRight = "right";
    }

    /// <summary>
    /// The editor-state names use PascalCase, unlike the uppercase names in Tags.
    /// </summary>
    public class EditorTags
    {
        public const string EDITORSTATE = "EditorState";
        public const string EDITORNAME = "EditorName";
        public const string ORIENTATION = "Orientation";
        public const string SYMMETRICLABEL = "SymmetricLabel";        
    }
}
