/*
 * Holds shared string constants in three groups: editor identifiers, label type names, and printer
 * model and driver name pairs. Each is a const, so its value is copied into every assembly
 * compiled against it; changing one means rebuilding those assemblies, or they keep the old
 * string.
 */
namespace DYMO.Rhino.Common.MetadataHelpers
{
    public static class MetadataValues
    {
        /// <summary>
        /// Editor identifiers are single words without spaces, each ending in "Editor".
        /// </summary>
        public const string GENERAL_EDITOR = "GeneralEditor";
        public const string TERMINALBLOCK_EDITOR = "TerminalBlockEditor";
        public const string PATCHPANEL_EDITOR = "PatchPanelEditor";
        public const string PIPEMARKING_EDITOR = "PipeMarkingEditor";
        public const string FLAG_EDITOR = "FlagEditor";
        public const string QUICKLABEL_EDITOR = "QuickLabelEditor";
        public const string RhinoQUICKLABEL_EDITOR = "RhinQuickLabelEditor";
        public const string SELFLAM_EDITOR = "SelfLamEditor";
        public const string CONTINUOUSSELFLAM_EDITOR = "ContinuousSelfLamEditor";
        public const string SHEET_EDITOR = "SheetEditor";
        public const string CABLEWRAP_EDITOR = "CableWrapEditor";
        public const string HEATSHRINK_EDITOR = "HeatShrinkEditor";
        public const string DISTPANEL_EDITOR = "DistributionPanelEditor";
        /// <summary>
        /// The leading underscore is needed because a C# identifier cannot start with a digit; the
        /// value itself starts with "110".
        /// </summary>
        public const string _110BLOCK_EDITOR = "110BlockEditor";
        public const string ASSET_TRACKING_EDITOR = "AssetTrackingEditor";
        public const string RTK_EDITOR = "RightToKnowEditor";
        public const string HBREAKER_EDITOR = "HorizontalBreakerEditor";
        public const string VBREAKER_EDITOR = "VerticalBreakerEditor";
        public const string ARCFLASH_EDITOR = "ArcFlashEditor";
        public const string MATERIALS_MANAGEMENT_EDITOR = "MaterialsManagementEditor";

        /// <summary>
        /// Label type names are readable and contain spaces, so "Patch Panel" and
        /// "PatchPanelEditor" are different strings and one cannot stand in for the other.
        /// </summary>
        public const string PATCHPANEL_LABELTYPE = "Patch Panel";
        public const string TERMINALBLOCK_LABELTYPE = "Terminal Block";
        public const string GENERAL_LABELTYPE = "General";
        public const string FLAG_LABELTYPE = "Flag";
        public const string QUICKLABEL_LABELTYPE = "Quick";
        public const string RHINOQUICKLABEL_LABELTYPE = "Rhino Quick";
        public const string PIPEMARKING_LABELTYPE = "Pipe Marking";
        public const string SELFLAM_LABELTYPE = "Self Lam";
        public const string CONTINUOUS_SELFLAM_LABELTYPE = "Continuous Self Lam";
        public const string CABLEWRAP_LABELTYPE = "Cable Wrap";
        public const string HEATSHRINK_LABELTYPE = "Heat Shrink";
        public const string DISTPANEL_LABELTYPE = "Distribution Panel";
        public const string _110BLOCK_LABELTYPE = "110 Block";
        public const string ASSET_TRACKING_LABELTYPE = "Asset Tracking";
        /// <summary>
        /// Its value is "Safety", not a spelled-out form of the constant name; string matches must
        /// use this value.
        /// </summary>
        public const string RTK_LABELTYPE = "Safety";
        public const string HBREAKER_LABELTYPE = "Horizontal Breaker";
        public const string VBREAKER_LABELTYPE = "Vertical Breaker";
        public const string ARCFLASH_LABELTYPE = "Arc Flash";
        public const string MATERIALS_MANAGEMENT_LABELTYPE = "Materials Management";

        /// <summary>
        /// Model and driver names are equal for both XTL entries and the LabelWriter, but differ
        /// for the sheet printer and the Rhino 6000.
        /// </summary>
        public const string XTL300_MODELNAME = "DYMO XTL 300";
        public const string XTL300_DRIVERNAME = "DYMO XTL 300";
        public const string XTL500_MODELNAME = "DYMO XTL 500";
        public const string XTL500_DRIVERNAME = "DYMO XTL 500";
        public const string SHEETPRINTER_MODELNAME = "Office Printer";
        /// <summary>
        /// Same driver name as the XTL 500, so a lookup by driver name alone cannot tell the two
        /// apart.
        /// </summary>
        public const string SHEETPRINTER_DRIVERNAME = "DYMO XTL 500";
        public const string LABELWRITER4XL_MODELNAME = "DYMO LabelWriter 4XL";
        public const string LABELWRITER4XL_DRIVERNAME = "DYMO LabelWriter 4XL";
        public const string RHINO6000_MODELNAME = "RHINO 6000+";
        /// <summary>
        /// The model name above ends in a plus sign that this driver name lacks.
        /// </summary>
        public const string RHINO6000_DRIVERNAME = "RHINO 6000";
    }
}
