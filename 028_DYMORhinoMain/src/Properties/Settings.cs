/*
 * Strongly typed per-user settings on top of ApplicationSettingsBase. Each property reads and
 * writes the base indexer under a key identical to its own name and casts the stored object back
 * to the declared type. Until a user value exists, the DefaultSettingValue text is converted to
 * that type, and changes persist only when Save is called on the instance. Every access goes
 * through the single shared Default instance, which is wrapped by Synchronized.
 */
using System.Configuration;

namespace DYMO.Rhino.Main.Properties
{
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a thread-safe wrapper, so the one shared instance can be used from
        /// several threads; it is created when the type is first initialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The default text is converted to int; the getter unboxes, so a stored value of any other
        /// type throws InvalidCastException.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1033")]
        public int Language
        {
            get { return ((int)(this["Language"])); }
            set { this["Language"] = value; }
        }

        /// <summary>
        /// An empty default yields an empty string, not null, before a theme is stored.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Theme
        {
            get { return ((string)(this["Theme"])); }
            set { this["Theme"] = value; }
        }

        /// <summary>
        /// Enum defaults are written as a member name and parsed from it, so renaming that member
        /// breaks loading the default.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Inches")]
        public global::DYMO.Common.MeasureUnits MeasureUnit
        {
            get { return ((global::DYMO.Common.MeasureUnits)(this["MeasureUnit"])); }
            set { this["MeasureUnit"] = value; }
        }

        /// <summary>
        /// Plain string with a fixed default text; the setter stores any value, including null.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("DYMO")]
        public string CompanyName
        {
            get { return ((string)(this["CompanyName"])); }
            set { this["CompanyName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("DYMO ID")]
        public string ProductName
        {
            get { return ((string)(this["ProductName"])); }
            set { this["ProductName"] = value; }
        }

        /// <summary>
        /// Boolean defaults are the texts "False" or "True", converted to bool.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DataCollectionAgreement
        {
            get { return ((bool)(this["DataCollectionAgreement"])); }
            set { this["DataCollectionAgreement"] = value; }
        }

        /// <summary>
        /// These installer-related values are kept as plain strings, so any comparison or parsing
        /// is left to whoever reads them; each is empty until set.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastAppliedInstallerLanguage
        {
            get { return ((string)(this["LastAppliedInstallerLanguage"])); }
            set { this["LastAppliedInstallerLanguage"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastAppliedInstallerMeasureUnit
        {
            get { return ((string)(this["LastAppliedInstallerMeasureUnit"])); }
            set { this["LastAppliedInstallerMeasureUnit"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastAppliedInstallerDataCollectionAgreement
        {
            get { return ((string)(this["LastAppliedInstallerDataCollectionAgreement"])); }
            set { this["LastAppliedInstallerDataCollectionAgreement"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1")]
        public string UpdateServerURL
        {
            get { return ((string)(this["UpdateServerURL"])); }
            set { this["UpdateServerURL"] = value; }
        }

        /// <summary>
        /// Paired with UpdateTargetVersion below, which holds its version as text rather than as a
        /// Version object.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UpdateInitiated
        {
            get { return ((bool)(this["UpdateInitiated"])); }
            set { this["UpdateInitiated"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateTargetVersion
        {
            get { return ((string)(this["UpdateTargetVersion"])); }
            set { this["UpdateTargetVersion"] = value; }
        }

        /// <summary>
        /// Window bounds are stored as text with an empty default; turning them into a rectangle is
        /// up to the reader.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string InitialMainWindowBounds
        {
            get { return ((string)(this["InitialMainWindowBounds"])); }
            set { this["InitialMainWindowBounds"] = value; }
        }

        /// <summary>
        /// The window state is text too, defaulting to "Normal", not a WindowState value.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public string InitialMainWindowState
        {
            get { return ((string)(this["InitialMainWindowState"])); }
            set { this["InitialMainWindowState"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string InitialCassetteSelection
        {
            get { return ((string)(this["InitialCassetteSelection"])); }
            set { this["InitialCassetteSelection"] = value; }
        }

        /// <summary>
        /// The only property here without a DefaultSettingValue, so it reads as null until a
        /// collection is assigned, and readers must handle null.
        /// </summary>
        [UserScopedSetting]
        public global::System.Collections.Specialized.StringCollection RecentlyUsedCassettes
        {
            get { return ((global::System.Collections.Specialized.StringCollection)(this["RecentlyUsedCassettes"])); }
            set { this["RecentlyUsedCassettes"] = value; }
        }

        /// <summary>
        /// Empty default, so there is no last printer until one is stored.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastUsedPrinter
        {
            get { return ((string)(this["LastUsedPrinter"])); }
            set { this["LastUsedPrinter"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastUsedEditor
        {
            get { return ((string)(this["LastUsedEditor"])); }
            set { this["LastUsedEditor"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string HelpBalloonCache
        {
            get { return ((string)(this["HelpBalloonCache"])); }
            set { this["HelpBalloonCache"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastBrowsedImportFolder
        {
            get { return ((string)(this["LastBrowsedImportFolder"])); }
            set { this["LastBrowsedImportFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastSavedJobfileFolder
        {
            get { return ((string)(this["LastSavedJobfileFolder"])); }
            set { this["LastSavedJobfileFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastBrowsedImagefileFolder
        {
            get { return ((string)(this["LastBrowsedImagefileFolder"])); }
            set { this["LastBrowsedImagefileFolder"] = value; }
        }

        /// <summary>
        /// Each list below is packed into one string with an empty default; the format belongs to
        /// the code that reads and writes it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RecentFiles
        {
            get { return ((string)(this["RecentFiles"])); }
            set { this["RecentFiles"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FavouriteImages
        {
            get { return ((string)(this["FavouriteImages"])); }
            set { this["FavouriteImages"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FavouriteImagesList
        {
            get { return ((string)(this["FavouriteImagesList"])); }
            set { this["FavouriteImagesList"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FavouriteJobs
        {
            get { return ((string)(this["FavouriteJobs"])); }
            set { this["FavouriteJobs"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FavouriteJobsList
        {
            get { return ((string)(this["FavouriteJobsList"])); }
            set { this["FavouriteJobsList"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FormattingBarLocations
        {
            get { return ((string)(this["FormattingBarLocations"])); }
            set { this["FormattingBarLocations"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DisplayFullFlagLabel
        {
            get { return ((bool)(this["DisplayFullFlagLabel"])); }
            set { this["DisplayFullFlagLabel"] = value; }
        }

        /// <summary>
        /// The switch and the three folder paths below go together; the switch defaults to false
        /// and the paths to empty.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseFakePrinterLibrary
        {
            get { return ((bool)(this["UseFakePrinterLibrary"])); }
            set { this["UseFakePrinterLibrary"] = value; }
        }

        /// <summary>
        /// Holds an assembly name as text; loading it is left to the code that reads it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("DYMO.Rhino.Common")]
        public string CommLibraryAssembly
        {
            get { return ((string)(this["CommLibraryAssembly"])); }
            set { this["CommLibraryAssembly"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FakePrinterImageLibraryPath
        {
            get { return ((string)(this["FakePrinterImageLibraryPath"])); }
            set { this["FakePrinterImageLibraryPath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FakePrinterJobFileLibraryPath
        {
            get { return ((string)(this["FakePrinterJobFileLibraryPath"])); }
            set { this["FakePrinterJobFileLibraryPath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FakePrinterTemplateLibraryPath
        {
            get { return ((string)(this["FakePrinterTemplateLibraryPath"])); }
            set { this["FakePrinterTemplateLibraryPath"] = value; }
        }

        /// <summary>
        /// The barcode type is kept as text and is empty by default.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string BarcodeType
        {
            get { return ((string)(this["BarcodeType"])); }
            set { this["BarcodeType"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool PrintChainMarks
        {
            get { return ((bool)(this["PrintChainMarks"])); }
            set { this["PrintChainMarks"] = value; }
        }

        /// <summary>
        /// The indexer key must match the property name exactly, misspelling included; changing one
        /// without the other throws SettingsPropertyNotFoundException on access.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool HideRecallDialouge
        {
            get { return ((bool)(this["HideRecallDialouge"])); }
            set { this["HideRecallDialouge"] = value; }
        }

        /// <summary>
        /// The import sign-in group: username and session data are strings with empty defaults, and
        /// remember-me is a bool defaulting to false.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ImportDataFromFlukeUsername
        {
            get { return ((string)(this["ImportDataFromFlukeUsername"])); }
            set { this["ImportDataFromFlukeUsername"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ImportDataFromFlukePassword
        {
            get { return ((string)(this["ImportDataFromFlukePassword"])); }
            set { this["ImportDataFromFlukePassword"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ImportDataFromFlukeRememberMe
        {
            get { return ((bool)(this["ImportDataFromFlukeRememberMe"])); }
            set { this["ImportDataFromFlukeRememberMe"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ImportDataFromFlukeSessionData
        {
            get { return ((string)(this["ImportDataFromFlukeSessionData"])); }
            set { this["ImportDataFromFlukeSessionData"] = value; }
        }

        /// <summary>
        /// One of only two flags here that default to true; PrintCutLabels is the other.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ManageFilesFavoritesShowInfoPanel
        {
            get { return ((bool)(this["ManageFilesFavoritesShowInfoPanel"])); }
            set { this["ManageFilesFavoritesShowInfoPanel"] = value; }
        }

        /// <summary>
        /// Empty until an id is stored.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UniqueUserId
        {
            get { return ((string)(this["UniqueUserId"])); }
            set { this["UniqueUserId"] = value; }
        }

        /// <summary>
        /// The unsuffixed print options form one group, and only it has mirrored printing and label
        /// cutting. Each suffixed group below keeps its own range, and two of those groups also
        /// keep copies, collating and a quality option.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public global::DYMO.Common.PrintRange PrintRange
        {
            get { return ((global::DYMO.Common.PrintRange)(this["PrintRange"])); }
            set { this["PrintRange"] = value; }
        }

        /// <summary>
        /// Copy counts default to one; nothing in these properties bounds the stored value.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int PrintCopies
        {
            get { return ((int)(this["PrintCopies"])); }
            set { this["PrintCopies"] = value; }
        }

        /// <summary>
        /// Collating defaults to off in every group.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool PrintCollating
        {
            get { return ((bool)(this["PrintCollating"])); }
            set { this["PrintCollating"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool PrintMirroredPrinting
        {
            get { return ((bool)(this["PrintMirroredPrinting"])); }
            set { this["PrintMirroredPrinting"] = value; }
        }

        /// <summary>
        /// Label cutting defaults to on, unlike the other print flags.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool PrintCutLabels
        {
            get { return ((bool)(this["PrintCutLabels"])); }
            set { this["PrintCutLabels"] = value; }
        }

        /// <summary>
        /// Same type and default as the unsuffixed range, stored under its own key.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public global::DYMO.Common.PrintRange PrintRange4XL
        {
            get { return ((global::DYMO.Common.PrintRange)(this["PrintRange4XL"])); }
            set { this["PrintRange4XL"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int PrintCopies4XL
        {
            get { return ((int)(this["PrintCopies4XL"])); }
            set { this["PrintCopies4XL"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool PrintCollating4XL
        {
            get { return ((bool)(this["PrintCollating4XL"])); }
            set { this["PrintCollating4XL"] = value; }
        }

        /// <summary>
        /// Quality options default to the enum member named Auto.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Auto")]
        public global::DYMO.Rhino.Common.Enums.EPrintQualityOption PrintQualityOption4XL
        {
            get { return ((global::DYMO.Rhino.Common.Enums.EPrintQualityOption)(this["PrintQualityOption4XL"])); }
            set { this["PrintQualityOption4XL"] = value; }
        }

        /// <summary>
        /// This group has only a range, with no copies, collating or quality setting.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public global::DYMO.Common.PrintRange PrintRangeOffice
        {
            get { return ((global::DYMO.Common.PrintRange)(this["PrintRangeOffice"])); }
            set { this["PrintRangeOffice"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public global::DYMO.Common.PrintRange PrintRangeRhino
        {
            get { return ((global::DYMO.Common.PrintRange)(this["PrintRangeRhino"])); }
            set { this["PrintRangeRhino"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int PrintCopiesRhino
        {
            get { return ((int)(this["PrintCopiesRhino"])); }
            set { this["PrintCopiesRhino"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool PrintCollatingRhino
        {
            get { return ((bool)(this["PrintCollatingRhino"])); }
            set { this["PrintCollatingRhino"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Auto")]
        public global::DYMO.Rhino.Common.Enums.EPrintQualityOption PrintQualityOptionRhino
        {
            get { return ((global::DYMO.Rhino.Common.Enums.EPrintQualityOption)(this["PrintQualityOptionRhino"])); }
            set { this["PrintQualityOptionRhino"] = value; }
        }

        /// <summary>
        /// Each help location default contains a {0} placeholder; formatting a stored value that
        /// has unbalanced braces throws FormatException.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/help/{0}/UserGuide.pdf")]
        public string UserGuide
        {
            get { return ((string)(this["UserGuide"])); }
            set { this["UserGuide"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/help/{0}/XTL300Guide.pdf")]
        public string XTL300Guide
        {
            get { return ((string)(this["XTL300Guide"])); }
            set { this["XTL300Guide"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/help/{0}/XTL500Guide.pdf")]
        public string XTL500Guide
        {
            get { return ((string)(this["XTL500Guide"])); }
            set { this["XTL500Guide"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/help/{0}/LW4XLGuide.pdf")]
        public string LW4XLGuide
        {
            get { return ((string)(this["LW4XLGuide"])); }
            set { this["LW4XLGuide"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/help/{0}/RHINO6000Guide.pdf")]
        public string RHINO6000Guide
        {
            get { return ((string)(this["RHINO6000Guide"])); }
            set { this["RHINO6000Guide"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/help/{0}/index.htm")]
        public string ContentHelp
        {
            get { return ((string)(this["ContentHelp"])); }
            set { this["ContentHelp"] = value; }
        }

        /// <summary>
        /// This default has two placeholders, {0} and {1}, so formatting it needs two arguments or
        /// throws FormatException.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/help/{0}/index.htm#{1}")]
        public string ContentHelpTopic
        {
            get { return ((string)(this["ContentHelpTopic"])); }
            set { this["ContentHelpTopic"] = value; }
        }
    }
}
