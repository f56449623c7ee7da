/*
 * Names the keys under which settings are stored and looked up. Callers pass these strings to the
 * settings service, as LabelTemplate does with MEASURE_UNIT. Only the string values matter: two
 * fields with the same string address the same setting, and changing a value changes which setting
 * is addressed.
 */
namespace DYMO.Rhino.Common.Settings
{
    /// <summary>
    /// The fields are static readonly rather than const, so they are read at run time from this
    /// assembly and cannot appear as switch case labels or attribute arguments.
    /// </summary>
    public static class SettingsKeys
    {
        public static readonly string LANGUAGE = "Language";
        public static readonly string THEME = "Theme";
        /// <summary>
        /// LabelTemplate.IsMetric reads this key as a MeasureUnits value and is true only for
        /// Metric.
        /// </summary>
        public static readonly string MEASURE_UNIT = "MeasureUnit";
        public static readonly string COMPANY_NAME = "CompanyName";
        public static readonly string PRODUCT_NAME = "ProductName";
        public static readonly string LAST_USED_PRINTER = "LastUsedPrinter";
        public static readonly string HELP_BALLOON_CACHE = "HelpBalloonCache";
        public static readonly string LAST_BROWSED_IMPORT_FOLDER = "LastBrowsedImportFolder";
        public static readonly string LAST_SAVED_JOBFILE_FOLDER = "LastSavedJobfileFolder";
        public static readonly string RECENTLY_USED_CASSETTES = "RecentlyUsedCassettes";
        /// <summary>
        /// INI_MAIN_WINDOW_BOUNDS and INITIAL_MAIN_WINDOW_BOUNDS share the string
        /// "InitialMainWindowBounds", and the two window state fields share
        /// "InitialMainWindowState", so either name reads and writes the same setting.
        /// </summary>
        public static readonly string INI_MAIN_WINDOW_BOUNDS = "InitialMainWindowBounds";
        public static readonly string INI_MAIN_WINDOW_STATE = "InitialMainWindowState";
        public static readonly string INI_CASSETTE_SELECTION = "InitialCassetteSelection";
        public static readonly string INITIAL_MAIN_WINDOW_BOUNDS = "InitialMainWindowBounds";
        public static readonly string INITIAL_MAIN_WINDOW_STATE = "InitialMainWindowState";
        public static readonly string DISPLAY_FULL_FLAG_LABEL = "DisplayFullFlagLabel";
        public static readonly string USE_FAKE_PRINTER = "UseFakePrinterLibrary";
        public static readonly string PRINTER_COMMUNICATION_ASSEMBLY = "CommLibraryAssembly";
        public static readonly string FAVOURITE_IMAGES = "FavouriteImages";
        public static readonly string FAVOURITE_IMAGES_LIST = "FavouriteImagesList";
        public static readonly string FORMATTING_BAR_LOCATIONS = "FormattingBarLocations";
        public static readonly string LAST_USED_EDITOR = "LastUsedEditor";
        public static readonly string BARCODETYPE = "BarcodeType";
        public static readonly string PRINT_CHAIN_MARKS = "PrintChainMarks";
        public static readonly string LAST_BROWSED_IMAGEFILE_FOLDER = "LastBrowsedImagefileFolder";
        public static readonly string RECENT_FILES = "RecentFiles";
        public static readonly string FAVOURITE_JOBS = "FavouriteJobs";
        public static readonly string FAVOURITE_JOBS_LIST = "FavouriteJobsList";
        public static readonly string UPDATE_INITIATED = "UpdateInitiated";
        public static readonly string UPDATE_TARGET_VERSION = "UpdateTargetVersion";
        public static readonly string USER_GUIDE = "UserGuide";
        public static readonly string XTL300_USER_GUIDE = "XTL300Guide";
        public static readonly string XTL500_USER_GUIDE = "XTL500Guide";
        public static readonly string LW4XL_USER_GUIDE = "LW4XLGuide";
        public static readonly string RHINO6000_USER_GUIDE = "RHINO6000Guide";
        public static readonly string CONTENT_HELP = "ContentHelp";
        public static readonly string CONTENT_HELP_TOPIC = "ContentHelpTopic";
        public static readonly string UPDATE_SERVER_URL = "UpdateServerURL";

        /// <summary>
        /// Refer to this key through the field: its string is not spelled like the field name, so a
        /// hand-typed key built from the field name would address a different setting.
        /// </summary>
        public static readonly string HIDE_RECALL_DIALOGUE = "HideRecallDialouge";

        /// <summary>
        /// The four import keys that follow form one group sharing the ImportDataFrom prefix. This
        /// class holds only their names, not the values stored under them.
        /// </summary>
        public static readonly string IMPORT_DATA_FROM_FLUKE_USERNAME = "ImportDataFromFlukeUsername";
        public static readonly string IMPORT_DATA_FROM_FLUKE_PASSWORD = "ImportDataFromFlukePassword";
        public static readonly string IMPORT_DATA_FROM_FLUKE_REMEMBER_ME = "ImportDataFromFlukeRememberMe";
        public static readonly string IMPORT_DATA_FROM_FLUKE_SESSION_DATA = "ImportDataFromFlukeSessionData";

        public static readonly string MANAGE_FILES_FAVORITES_SHOW_INFO_PANEL = "ManageFilesFavoritesShowInfoPanel";

        /// <summary>
        /// The unsuffixed print keys form the base set. The suffixed sets below repeat parts of it
        /// with their own strings, so each set keeps separate values.
        /// </summary>
        public static readonly string PRINT_RANGE = "PrintRange";
        public static readonly string PRINT_COPIES = "PrintCopies";
        public static readonly string PRINT_COLLATING = "PrintCollating";
        public static readonly string PRINT_MIRRORED_PRINTING = "PrintMirroredPrinting";
        public static readonly string PRINT_CUT_LABELS = "PrintCutLabels";

        public static readonly string PRINT_RANGE_4XL = "PrintRange4XL";
        public static readonly string PRINT_COPIES_4XL = "PrintCopies4XL";
        public static readonly string PRINT_COLLATING_4XL = "PrintCollating4XL";
        public static readonly string PRINT_QUALITY_OPTION_4XL = "PrintQualityOption4XL";

        /// <summary>
        /// This set has only a range key, so the other print options for it are not kept apart
        /// here.
        /// </summary>
        public static readonly string PRINT_RANGE_OFFICE = "PrintRangeOffice";

        public static readonly string DataCollectionAgreement = "DataCollectionAgreement";

        public static readonly string UNIQUE_USERID = "UniqueUserId";

        /// <summary>
        /// This set mirrors the 4XL one, with a quality option in addition to range, copies and
        /// collating.
        /// </summary>
        public static readonly string PRINT_RANGE_RHINO = "PrintRangeRhino";
        public static readonly string PRINT_COPIES_RHINO = "PrintCopiesRhino";
        public static readonly string PRINT_COLLATING_RHINO = "PrintCollatingRhino";
        public static readonly string PRINT_QUALITY_OPTION_Rhino = "PrintQualityOptionRhino";
    }
}
