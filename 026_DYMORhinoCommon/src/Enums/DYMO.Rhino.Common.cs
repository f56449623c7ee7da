/*
 * Declares the shared vocabulary of the label-printing application as enums and interfaces only,
 * with no method bodies. The Enums and HelperClasses namespaces hold option lists and the
 * analytics contract. The Interfaces namespace describes printers, consumables, label types and
 * factories, and printer communication adapters. The Services namespace describes application-wide
 * services, each extending IDYMOService. IGenericPrinter and IConsumableList are covariant in
 * their consumable type, so a printer typed for a narrower consumable can be held wherever
 * IGenericPrinter<IConsumable> is expected, as IPrinterService and IPrinterDescriptor do. Several
 * services declare a BeginBulkChange and EndBulkChange pair.
 */
namespace DYMO.Rhino.Common.Enums
{
    /// <summary>
    /// Print Quality Options
    /// </summary>
    public enum EPrintQualityOption
    {
        /// <summary>
        /// Each attribute pairs the member with a key in the PrintOptionsLoc resource type, and the
        /// key repeats the member name. Renaming a member leaves its key string unchanged.
        /// HighSpeed is the first member and has value 0, so default(EPrintQualityOption) is
        /// HighSpeed.
        /// </summary>
        [DYMO.Common.LocalizedDescriptionAttribute(typeof(DYMO.Rhino.Common.Resources.Localization.PrintOptionsLoc), "HighSpeed")]
        HighSpeed,
        [DYMO.Common.LocalizedDescriptionAttribute(typeof(DYMO.Rhino.Common.Resources.Localization.PrintOptionsLoc), "HighQuality")]
        HighQuality,		
        /// <summary>
        /// Auto has value 2. IPrintingOptions.Print_Quality holds a value of this enum.
        /// </summary>
        [DYMO.Common.LocalizedDescriptionAttribute(typeof(DYMO.Rhino.Common.Resources.Localization.PrintOptionsLoc), "Auto")]
        Auto
    
    }
    /// <summary>
    /// Mismatch Type
    /// </summary>
    public enum EPrinterMismatchType
    {
        /// <summary>
        /// Sheet has value 0 and is therefore the default. IJobFileService.JobFileOpenType is typed
        /// with this enum.
        /// </summary>
        Sheet,
        Cartridge,
        Roll,
        Jobfile,
        /// <summary>
        /// SwapToCartridge is 4 and SwapToSheet is 5, because values follow declaration order.
        /// </summary>
        SwapToCartridge,
        SwapToSheet
    }


    /// <summary>
    /// Printing Group
    /// </summary>
    public enum EPrintingGroup
    {
        /// <summary>
        /// The same localized-description pattern as the print quality options is used here, with
        /// the key equal to the member name. XTLPrinters is 0 and OfficePrinters is 3.
        /// </summary>
        [DYMO.Common.LocalizedDescriptionAttribute(typeof(DYMO.Rhino.Common.Resources.Localization.PrintOptionsLoc), "XTLPrinters")]
        XTLPrinters,
        [DYMO.Common.LocalizedDescriptionAttribute(typeof(DYMO.Rhino.Common.Resources.Localization.PrintOptionsLoc), "RhinoPrinter")]
        RhinoPrinter,
        [DYMO.Common.LocalizedDescriptionAttribute(typeof(DYMO.Rhino.Common.Resources.Localization.PrintOptionsLoc), "LabelWriter4XL")]
        LabelWriter4XL,
        [DYMO.Common.LocalizedDescriptionAttribute(typeof(DYMO.Rhino.Common.Resources.Localization.PrintOptionsLoc), "OfficePrinters")]
        OfficePrinters
    }
    /// <summary>
    /// Printing Strategy Method
    /// </summary>
    public enum EPrintingStrategyMethod
    {
        /// <summary>
        /// Dummy has value 0, so an unassigned EPrintingStrategyMethod field reads as Dummy.
        /// </summary>
        Dummy,
        XTL,
        Sheet,
        Roll,
        Rhino
    }
    /// <summary>
    /// Tape Width
    /// </summary>
    public enum ETapeWidth
    {
        /// <summary>
        /// Values are positions, not widths. For example, (int)OneInch is 3 and (int)EightInch is
        /// 6, so a physical width cannot be obtained by casting.
        /// </summary>
        QuarterInch,
        HalfInch,
        ThreeQuarterInch,
        OneInch,
        TwoInch,
        FourInch,
        EightInch
    }
    /// <summary>
    /// Template Type
    /// </summary>
    public enum ETemplateType
    {
        /// <summary>
        /// EditorState is 0, so default(ETemplateType) is EditorState, not None, which is 2.
        /// ILabelType.TemplateType and ITemplatePack.TemplateType both use this enum.
        /// </summary>
        EditorState,
        Layout,
        None,
        Lot,
        /// <summary>
        /// Members on one line still number consecutively. Template is 4, XML is 5 and so on up to
        /// DYMOConnect at 13.
        /// </summary>
        Template, XML, Address, Single, Multi, BreakerVertical, MainAndAlternate, CableWrapping, Full, DYMOConnect,
        /// <summary>
        /// NewAndClipart is 14 and SameLabels is 17. Appending after SameLabels keeps earlier
        /// values. Inserting a member earlier shifts every later value, which changes the meaning
        /// of any number already stored.
        /// </summary>
        NewAndClipart, Portrait, Numbering, SameLabels
    }

    /// <summary>
    /// Continuous is 0 and PreSized is 4.
    /// </summary>
    public enum LabelTypes
    {
        Continuous,
        DieCutQuad,
        DieCutSelfLam,
        DieCutRTK,
        PreSized
    }

    /// <summary>
    /// RTK overlay types
    /// </summary>
    public enum RTKOverlayTypes
    {
        /// <summary>
        /// Values run from Warning at 0 to Danger at 3 in declaration order. Numeric comparison
        /// reflects only that order.
        /// </summary>
        Warning,
        Caution,
        Notice,
        Danger
    }
}

namespace DYMO.Rhino.Common.HelperClasses
{
    /// <summary>
    /// Category of an event
    /// </summary>
    public enum EEventCategory
    {
        /// <summary>
        /// With a single member, every default-initialized EEventCategory is Dymo_ID_Print.
        /// </summary>
        Dymo_ID_Print
    }

    /// <summary>
    /// Type of the hit per google analytic documents
    /// </summary>
    public enum EHitType { @event, pageview, screenview }

    /// <summary>
    /// Platform or runtime
    /// </summary>
    public enum EPlatform
    {
        /// <summary>
        /// Desktop is the only member and has value 0.
        /// </summary>
        Desktop
    }

    /// <summary>
    /// printing action, either normal printing or a batch printing
    /// </summary>
    public enum EPrintAction 
    {
        /// <summary>
        /// Normal is 0, so an unset EPrintAction reads as Normal.
        /// </summary>
        Normal,
        Batch
    }

    /// <summary>
    /// interface for senind analytics
    /// </summary>
    public interface ISendAnalytics
    {
        /// <summary>
        /// Takes the same DYMOPrintAnalytics type that IPrintingOptions.PrintAnalytics holds. The
        /// void return gives the caller no result to check.
        /// </summary>
        void TrackEvent(DYMOPrintAnalytics analytics);
    }
}

namespace DYMO.Rhino.Common.Interfaces
{
    /// <summary>
    /// Orientation Method
    /// </summary>
    public enum EOrientationMethod 
    {
        /// <summary>
        /// EditorState is 0 and so is the default. ILabelFactory.OrientationMethod reports one of
        /// these values. The EditorState name here is a separate member from
        /// ETemplateType.EditorState.
        /// </summary>
        EditorState,
        Portrait,
        Landscape,
        SwapHeightWidth,
        AutoRotate,
        CustomCracked
    }

    /// <summary>
    /// interface for auto layout
    /// </summary>
    public interface IAutoLayout
    {
        /// <summary>
        /// Builds a Label from an AutoLayoutEditorState and an IDZConsumable.
        /// </summary>
        DYMO.DLS.Runtime.Label GenerateLabel(DYMO.Rhino.Common.EditorBaseClasses.AutoLayoutEditorState state, DYMO.DLS.Runtime.IDZConsumable sku);

        /// <summary>
        /// IJobFileService declares a method with the same name that takes a JobFile in place of
        /// the editor state.
        /// </summary>
        void UpdateLabelAfterMapDataForPreview(DYMO.DLS.Runtime.Label label, DYMO.Rhino.Common.EditorBaseClasses.AutoLayoutEditorState state, DYMO.DLS.Runtime.IDZConsumable sku);
    }

    /// <summary>
    /// Base interface for consumables list
    /// </summary>
    public interface IConsumableList<out T> : System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable where T : DYMO.DLS.Runtime.IConsumable
    {

        /// <summary>
        /// Takes the driver name and the paper name as plain strings and answers with a bool.
        /// </summary>
        bool IsPaperSupported(string drivername, string paperName);

        bool IsSKUCompatible(string sku);

        /// <summary>
        /// T appears only as a return type, which the out variance requires. A member taking T as a
        /// parameter would not compile while T is covariant.
        /// </summary>
        T GetCompatibleLabelByName(string labelName);

        /// <summary>
        /// This overload adds an EConsumableType argument beside the label name.
        /// </summary>
        T GetCompatibleLabelByName(string labelName, DYMO.DLS.Runtime.EConsumableType type);

        /// <summary>
        /// Both properties are read-only and return single enum values, ELabelLayoutType and
        /// EConsumableType.
        /// </summary>
        DYMO.Common.ELabelLayoutType LabelLayoutTypesSupported { get; }

        DYMO.DLS.Runtime.EConsumableType ConsumableTypesSupported { get; }
    }

    /// <summary>
    /// Interface for the current margin of a label editor
    /// </summary>
    public interface ICurrentMarginSource
    {
        /// <summary>
        /// Gets the current margin.
        /// </summary>
        /// <value>The current margin.</value>
        DYMO.DLS.Runtime.Thickness CurrentMargin { get; }
    }

    /// <summary>
    /// base interface all printer implement
    /// </summary>
    public interface IGenericPrinter<out T> where T : DYMO.DLS.Runtime.IConsumable
    {
        /// <summary>
        /// DisplayName and PrinterModel are the only settable members of the printer contract. The
        /// rest are read-only.
        /// </summary>
        string DisplayName { get; set; }

        string PrinterModel { get; set; }

        string PrinterName { get; }

        string DriverName { get; }

        string Id { get; }

        /// <summary>
        /// IsConnected and IsDummy are read-only flags.
        /// </summary>
        bool IsConnected { get; }

        bool IsDummy { get; }

        /// <summary>
        /// Returning IConsumableList&lt;T&gt; is legal under out T because that list is itself
        /// covariant. This is what lets an IGenericPrinter&lt;IDZConsumable&gt; be stored as
        /// IGenericPrinter&lt;IConsumable&gt;.
        /// </summary>
        IConsumableList<T> CompatibleConsumables { get; }

        /// <summary>
        /// DefaultConsumable returns T, so through a widened reference it is seen as the wider
        /// consumable type.
        /// </summary>
        T DefaultConsumable { get; }
    }

    /// <summary>
    /// interface for the Home page view model
    /// </summary>
    public interface IHomePageViewModel
    {
        /// <summary>
        /// Initialize and Uninitialize take no arguments and return nothing. Height is read-only.
        /// </summary>
        void Initialize();
        void Uninitialize();
        double Height { get; }
    }

    /// <summary>
    /// Interace for all Job Conversion Plugins
    /// </summary>
    public interface IJobFileConverter
    {
        /// <summary>
        /// Returns void, so any outcome of the transform can only show up through the jobFile
        /// argument or other side effects.
        /// </summary>
        void Transform(DYMO.Rhino.Common.JobFile.JobFile jobFile, DYMO.Rhino.Common.Enums.EJobFileConversionType parameters);
    }

    /// <summary>
    /// Interface for the label editor
    /// </summary>
    public interface ILabelEditor : DYMO.Common.IEventedDisposable
    {
        /// <summary>
        /// Extending IEventedDisposable gives every label editor that interface's members in
        /// addition to Initialize.
        /// </summary>
        void Initialize();
    }

    /// <summary>
    /// interface for all label factory
    /// </summary>
    public interface ILabelFactory
    {
        /// <summary>
        /// Create returns a new Label. Update has a one-argument form and a form that also takes
        /// the editor state and an IDZConsumable.
        /// </summary>
        DYMO.DLS.Runtime.Label Create();

        EOrientationMethod OrientationMethod { get; }

        void Update(DYMO.DLS.Runtime.Label label);

        void Update(DYMO.DLS.Runtime.Label label,DYMO.Rhino.Common.EditorBaseClasses.EditorState editorState,DYMO.DLS.Runtime.IDZConsumable sku);

        System.Windows.Rect PrintableArea { get; }

        /// <summary>
        /// Takes the wider IConsumable, while the three-argument Update needs IDZConsumable. A
        /// caller holding only an IConsumable cannot pass it to that Update without a cast.
        /// </summary>
        void SetLabelFactory(DYMO.Rhino.Common.EditorBaseClasses.EditorState EState, DYMO.DLS.Runtime.IConsumable sku);
    }

    /// <summary>
    /// all label types must implement this interface
    /// </summary>
    public interface ILabelType
    {
        /// <summary>
        /// MetadataName and DisplayName are settable. ILabelTypeService has lookups keyed by each
        /// of these names.
        /// </summary>
        string MetadataName { get; set; }

        string DisplayName { get; set; }

        DYMO.Common.ELabelLayoutType LabelLayout { get; set; }

        string Editor { get; set; }

        /// <summary>
        /// FileExtension and TemplateExtension are read-only. ILabelTypeService has lookups by
        /// job-file extension and by template-file extension.
        /// </summary>
        string FileExtension { get; }

        /// <summary>
        /// Takes one EditorState and returns an EditorState.
        /// </summary>
        DYMO.Rhino.Common.EditorBaseClasses.EditorState StateConverter(DYMO.Rhino.Common.EditorBaseClasses.EditorState source);

        bool IsAutoLayout { get; }

        bool SupportsAutomapping { get; }

        /// <summary>
        /// DefaultNumberOfColumns and DefaultColumnName are read-only.
        /// </summary>
        int DefaultNumberOfColumns { get; }

        string DefaultColumnName { get; }

        /// <summary>
        /// Returns the list itself, so a caller can change its contents even though the property
        /// has no setter.
        /// </summary>
        System.Collections.Generic.List<double> ToolBoxPosition { get; }

        DYMO.Rhino.Common.Enums.ETemplateType TemplateType { get; }
        string TemplateExtension { get; }

        /// <summary>
        /// Validates the data column headings.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <returns>the validation result</returns>
        DYMO.Rhino.Common.Misc.DataValidationResult ValidateDataTable(System.Data.DataTable dataTable, DYMO.Rhino.Common.EditorBaseClasses.EditorState editorState);

        /// <summary>
        /// Validates the data column headings of a job data table.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <returns>the validation result</returns>
        DYMO.Rhino.Common.Misc.DataValidationResult ValidateJobDataTable(System.Data.DataTable dataTable, DYMO.Rhino.Common.EditorBaseClasses.EditorState editorState);

        DYMO.WPFCommon.DataSerialization.ESerializationDirection DefaultDataSerializationDirection
        {
            get;
        }

        DYMO.Common.ToolBoxItems ToolBoxItemList { get; }

        /// <summary>
        /// the area the label printer can print
        /// </summary>
        System.Windows.Rect PrintableArea
        {
            get;
        }

        /// <summary>
        /// Create, Update and PrintableArea repeat members of ILabelFactory, and LabelFactory
        /// exposes an ILabelFactory alongside them.
        /// </summary>
        DYMO.DLS.Runtime.Label Create();

        ILabelFactory LabelFactory { get; }

        void Update(DYMO.DLS.Runtime.Label label);

        /// <summary>
        /// Takes one Label and returns a List of Labels.
        /// </summary>
        System.Collections.Generic.List<DYMO.DLS.Runtime.Label> AllLabels(DYMO.DLS.Runtime.Label label);

        bool SupportsDataGrid { get; }

        bool SupportsMultiLabel { get; }

        /// <summary>
        /// The property type name is used as declared.
        /// </summary>
        DYMO.Common.DataRecallLauout DataRecallType { get; }

        System.Windows.Media.ImageSource EditorIcon { get; }

        /// <summary>
        /// GroupType uses ELabelTypeGroup, and GroupID is a separate int.
        /// </summary>
        DYMO.Rhino.Common.Enums.ELabelTypeGroup GroupType { get; }   
     
        int GroupID { get; }

        /// <summary>
        /// ExcludedSKUs and ExcludedPrinters are string lists returned directly, so they are open
        /// to modification by callers.
        /// </summary>
        System.Collections.Generic.List<string> ExcludedSKUs { get; }

        string ErrorMessage { get; }

        System.Collections.Generic.List<string> ExcludedPrinters { get; }

        /// <summary>
        /// Gets the Patch Panel template adapter.
        /// </summary>
        /// <value>The Patch Panel template adapter.</value>
        DYMO.WPFCommon.Controls.FilterControl.IFilterData PatchPanelTemplateAdapter
        {
            get;
        }

        /// <summary>
        /// TemplateAdapter, leftControl and rightControl are the settable members of a label type
        /// besides its names, layout and editor.
        /// </summary>
        DYMO.Rhino.Common.Templates.ITemplateAdapter TemplateAdapter { get; set; }

        System.Windows.Controls.UserControl leftControl { get; set; }
        System.Windows.Controls.UserControl rightControl { get; set; }
    }

    /// <summary>
    /// Interface to wrap the specific legacy printer implementations - either SWDK or XTL.
    /// </summary>
    public interface ILegacyPrinterComAdapter
    {
        /// <summary>
        /// Both flags are settable through the interface, unlike IGenericPrinter.IsConnected, which
        /// is read-only.
        /// </summary>
        bool IsSelectedPrinter { get; set; }

        bool IsPrinterConnected { get; set; }

        /// <summary>
        /// FreeSpaceKB and UsedSpaceKB are unsigned, so neither can be negative.
        /// </summary>
        ulong FreeSpaceKB { get; }

        ulong UsedSpaceKB { get; }

        /// <summary>
        /// Template, job and image files are exposed as separate lists of the same FileType.
        /// </summary>
        System.Collections.Generic.IList<DYMO.Printer.Communication.Base.FileSystem.FileType> TemplateFiles
        {
            get;
        }

        System.Collections.Generic.IList<DYMO.Printer.Communication.Base.FileSystem.FileType> JobFiles
        {
            get;
        }

        System.Collections.Generic.IList<DYMO.Printer.Communication.Base.FileSystem.FileType> ImageFiles
        {
            get;
        }
        
        /// <summary>
        /// SupportTemplateTypes is a list of plain strings.
        /// </summary>
        System.Collections.Generic.IList<string> SupportTemplateTypes
        {
            get;
        }

        /// <summary>
        /// Gets/downloads the requested file.
        /// </summary>
        /// <param name="eType">Printer file type.</param>
        /// <param name="sourceFileName">Printer filename.</param>
        /// <param name="destinationFileFullPath">Destination file full path.</param>
        /// <returns>Destination file full path.</returns>
        string GetFile(DYMO.Printer.Communication.Base.Enums.EPrinterFileType eType, string sourceFileName, string destinationFileFullPath);

        /// <summary>
        /// Uploads the requested file.
        /// </summary>
        /// <param name="eType">Printer file type.</param>
        /// <param name="sourceFullPath">Source file full path.</param>
        /// <param name="printerFileName">Printer filename.</param>
        /// <returns>Remote printer file name.</returns>
        string PutFile(DYMO.Printer.Communication.Base.Enums.EPrinterFileType eType, string sourceFullPath, string printerFileName);

        /// <summary>
        /// Deletes the requested file.
        /// </summary>
        /// <param name="eType">Printer file type.</param>
        /// <param name="printerFileName">Printer filename.</param>
        void DeleteFile(DYMO.Printer.Communication.Base.Enums.EPrinterFileType eType, string printerFileName);

        /// <summary>
        /// Connect takes a progress-changed handler. Disconnect and Refresh take no arguments.
        /// </summary>
        void Connect(DYMO.Printer.Communication.Base.Events.RhinoComLibraryProgressChangedHandler comProgressChangeHandler);
        void Disconnect();
        void Refresh();

        /// <summary>
        /// Called when file(s) have been loaded from printer.
        /// </summary>
        DYMO.Rhino.Common.Events.LegacyPrinterLoadFileCompletedEvent LoadFileCompleted
        {
            get;
        }
    }

    /// <summary>
    /// Interface to support polling of printer status
    /// </summary>
    public interface IOfficePrinterDescriptor : IPrinterDescriptor
    {
        /// <summary>
        /// Adds one status-update method to IPrinterDescriptor and returns nothing.
        /// </summary>
        void UpdateOfficePrinterStatus();
    }

    /// <summary>
    /// Interface for printer communication
    /// </summary>
    public interface IPrinterCommunication
    {
        /// <summary>
        /// IsRequiredToLock sits beside the adapter as a read-only flag.
        /// </summary>
        IPrinterCommunicationAdapter CommunicationLibrary { get; }
        bool IsRequiredToLock { get; }
    }

    /// <summary>
    /// Interface to wrap the printer communication library. 
    /// </summary>
    /// <remarks>
    /// We do this so that we do not have a direct dependency on the underlying printer 
    /// communications interface. This interface will be the union of all Print Communications.
    /// </remarks>
    public interface IPrinterCommunicationAdapter : DYMO.Rhino.Common.Interfaces.ILegacyPrinterComAdapter
    {
        /// <summary>
        /// All five version strings are out parameters, so an implementation must assign each one
        /// before it returns normally.
        /// </summary>
        void GetVersions(out string OSVersion, out string FWVersion, out string AppVersion, out string MWVersion, out string OverallVersion);
        /// <summary>
        /// Both methods return PrinterStatusItem lists. IPrinterService.CheckCassetteMismatch
        /// accepts a list of that same type.
        /// </summary>
        System.Collections.Generic.List<DYMO.Printer.Communication.Base.Events.PrinterStatusItem> GetPrinterStatus();
        System.Collections.Generic.List<DYMO.Printer.Communication.Base.Events.PrinterStatusItem> GetFilteredPrinterErrorStatus();
        /// <summary>
        /// InsertedCassette returns the concrete DZConsumable, not an interface.
        /// IsCassetteDetectionSupported sits next to it.
        /// </summary>
        DYMO.DLS.Runtime.DZConsumable InsertedCassette { get; }
        bool IsCassetteDetectionSupported { get; }
        string GetCurrentPrinterNameUIThread();
        void ResumePrinting();
        void ClearErrors();
        void FeedForward();       
        void CutLabel();
        /// <summary>
        /// Nullable&lt;TapeCutMode&gt; allows null to be passed as well as any TapeCutMode value.
        /// </summary>
        void SetCutterMode(System.Nullable<DYMO.Printer.Communication.Base.Enums.TapeCutMode> mode);
        /// <summary>
        /// The charge is reported as an int percentage, beside separate status enums for battery,
        /// charging, external power and charged level.
        /// </summary>
        int BatteryChargedPercentage { get; }
        DYMO.Printer.Communication.Base.Enums.EBatteryStatus BatteryStatus { get; }
        DYMO.Printer.Communication.Base.Enums.EChargingStatus ChargingStatus { get; }
        DYMO.Printer.Communication.Base.Enums.EExternalPowerSupplyStatus ExternalPowerStatus { get; }
        DYMO.Common.EBatteryChargedLevel BatteryChargedLevel { get; }
        string LastPrinterException { get; }
        DYMO.Rhino.Common.Events.PrinterMemoryChangedEvent PrinterMemoryChangedEvent { get; }
        /// <summary>
        /// ApplyUpdate takes one path and ApplyUpdates takes a list of paths. Both return bool.
        /// </summary>
        bool ApplyUpdate(string updateSourcePath);
        bool ApplyUpdates(System.Collections.Generic.List<string> updateSourcePaths);
        void Reboot();
        string GetDeviceID();
    }
    
    /// <summary>
    /// interface for all printer type
    /// </summary>
    public interface IPrinterDescriptor
    {
        /// <summary>
        /// PrinterHeaderFirstLine, PrinterHeaderSecondLine, Model, PrinterName, PrinterImage and
        /// IsDefault are settable. IsConnected and IsInstalled are read-only.
        /// </summary>
        string PrinterHeaderFirstLine { get; set; }
        string PrinterHeaderSecondLine { get; set; }
        string Model { get; set; }
        string PrinterName { get; set; }
        System.Windows.Media.Imaging.BitmapImage PrinterImage { get; set; }
        bool IsDefault { get; set; }
        bool IsConnected { get; }
        bool IsInstalled { get; }
        /// <summary>
        /// Typed as IGenericPrinter&lt;IConsumable&gt;, so by covariance it can hold printers
        /// declared for narrower consumables, such as IXTLPrinter.
        /// </summary>
        IGenericPrinter<DYMO.DLS.Runtime.IConsumable> Printer { get; set; }
        System.Windows.Media.ImageSource PrinterConnected { get; }
        System.Windows.Media.Imaging.BitmapImage PrinterIcon { get; }
        /// <summary>
        /// Takes an image path string and returns a System.Uri.
        /// </summary>
        System.Uri GetUriSource(string imagePath);
        int PrinterIndex { get; }
    

    }

    /// <summary>
    /// Interface for printing options UI feature
    /// </summary>
    public interface IPrintingOptions
    {
        /// <summary>
        /// Print_Range, CopyCount and the collate, mirror and cut flags are all settable.
        /// </summary>
        DYMO.Common.PrintRange Print_Range { get; set; }
        int CopyCount { get; set; }
        bool IsLabelCollate { get; set; }
        bool IsContentMirrored { get;set; }
        bool IsLabelCutRequired { get; set; }
        /// <summary>
        /// PageNumberList is a settable List&lt;int&gt;.
        /// </summary>
        System.Collections.Generic.List<int> PageNumberList { get; set; }
        /// <summary>
        /// Typed as IPrinterDescriptor rather than IOfficePrinterDescriptor, so any descriptor can
        /// be assigned.
        /// </summary>
        IPrinterDescriptor SelectedOfficePrinter { get; set; }

        /// <summary>
        /// CachedDataServiceCurrentRowIndex is a settable int.
        /// </summary>
        int CachedDataServiceCurrentRowIndex { get; set; }

        bool ShowLabelPrintRange { get; set; }
        void CreateNewDataTableForSheet();
        DYMO.Rhino.Common.Enums.EPrintQualityOption Print_Quality { get; set; }
        DYMO.Rhino.Common.HelperClasses.DYMOPrintAnalytics PrintAnalytics { get; set; }
    }

    /// <summary>
    /// interface for all runtime printer
    /// </summary>
    public interface IRuntimePrinter<out T, U> : IGenericPrinter<T> where T : DYMO.DLS.Runtime.IConsumable where U : DYMO.DLS.Runtime.IDYMOPrinter
    {
        /// <summary>
        /// U appears in a setter and as a parameter, so it cannot be covariant. T stays covariant
        /// as in IGenericPrinter.
        /// </summary>
        U Printer { get; set; }

        bool IsPrinterTypeOf(U printer);
    }

    /// <summary>
    /// template pack metadata
    /// </summary>
    public interface ITemplatePack
    {
        /// <summary>
        /// Version is the only settable member. LabelType, TemplateType and DisplayType are
        /// read-only.
        /// </summary>
        string Version { get; set; }

        string LabelType { get; }

        DYMO.Rhino.Common.Enums.ETemplateType TemplateType { get; }

        DYMO.Rhino.Common.Enums.EDisplayType DisplayType {get;}

        /// <summary>
        /// Templates has no setter, but the ObservableCollection it returns can still be changed.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<DYMO.Rhino.Common.Templates.LabelTemplate> Templates { get;}
        DYMO.Rhino.Common.Templates.LabelTemplate GetDefaultTemplate();

        /// <summary>
        /// ResourceManager is exposed alongside the template list.
        /// </summary>
        System.Resources.ResourceManager ResourceManager { get; }
    }

    /// <summary>
    /// Template Pack Reader interface
    /// </summary>
    public interface ITemplatePackReader
    {
        /// <summary>
        /// Exposes a single read-only ITemplatePack.
        /// </summary>
        ITemplatePack TemplatePack { get; }
    }

    /// <summary>
    /// translation provider interface
    /// </summary>
    public interface ITranslationProvider
    {
        /// <summary>
        /// Takes the culture as a string, not a CultureInfo.
        /// </summary>
        string GetString(string key, string culture);
    }

    /// <summary>
    /// Interface for XTL printers
    /// </summary>
    public interface IXTLPrinter : DYMO.Rhino.Common.Interfaces.IRuntimePrinter<DYMO.DLS.Runtime.IDZConsumable, DYMO.DLS.Runtime.IDYMODZPrinter>, DYMO.Rhino.Common.Interfaces.IGenericPrinter<DYMO.DLS.Runtime.IDZConsumable>
    {
        /// <summary>
        /// IRuntimePrinter already brings in IGenericPrinter&lt;IDZConsumable&gt;, so listing it
        /// again as a base adds no members. MaxTapeWidth is a double.
        /// </summary>
        double MaxTapeWidth
        {
            get;
        }
    }

    /// <summary>
    /// interface to support polling
    /// </summary>
    public interface IXTLPrinterDescriptor : IPrinterDescriptor
    {
        /// <summary>
        /// Adds battery members to IPrinterDescriptor: two read-only flags, an icon and an update
        /// method.
        /// </summary>
        bool HasBatteryError { get; }
        bool IsCharging { get; }
        System.Windows.Media.ImageSource BatteryStatusIcon { get; }
        void UpdateBatteryStatus();
    }
}

namespace DYMO.Rhino.Common.Interfaces.Services
{
    /// <summary>
    /// interface for the data mapping service
    /// </summary>
    public interface IDataMappingService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    
    {
        /// <summary>
        /// CurrentDataMapping and AutoMappingOn are settable. IsImportedData is read-only.
        /// </summary>
        DYMO.WPFCommon.DataSourceClasses.DataMappingListCollection CurrentDataMapping { get; set; }
        bool AutoMappingOn { get; set; } 
        bool IsImportedData { get; }
        /// <summary>
        /// MapData takes a Label and one DataRow.
        /// </summary>
        void MapData(DYMO.DLS.Runtime.Label label, System.Data.DataRow row);
        /// <summary>
        /// isImportedData defaults to false. Defaults are compiled into each call site, so changing
        /// the default affects only callers that are rebuilt.
        /// </summary>
        void CreateAutoMap(DYMO.DLS.Runtime.TextStyle style, bool isAutoMapTurnedOn, bool isImportedData = false);
        /// <summary>
        /// The one-argument overload has no runAutoMap flag, while the two-argument form takes it
        /// explicitly.
        /// </summary>
        void ReplaceDataMapping(DYMO.WPFCommon.DataSourceClasses.DataMappingListCollection mapping);
        void ReplaceDataMapping(DYMO.WPFCommon.DataSourceClasses.DataMappingListCollection mapping, bool runAutoMap);
        void ClearAllDataFieldItems();
        /// <summary>
        /// ClearDeletedColumnMapping takes the DataColumn concerned.
        /// </summary>
        void ClearDeletedColumnMapping(System.Data.DataColumn dtColumn);
        void UpdateAutoMapping(DYMO.DLS.Runtime.TextStyle style);
        bool IsMapdataRemoved { get; set; }
        /// <summary>
        /// BeginBulkChange and EndBulkChange each take a suppressEvents flag. The same pair appears
        /// on IDataService and IEditorStateService.
        /// </summary>
        void BeginBulkChange(bool suppressEvents);
        void EndBulkChange(bool suppressEvents);
        void RenameDataMapping();
    }

    /// <summary>
    /// interface for the data service
    /// </summary>
    public interface IDataService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        /// <summary>
        /// CurrentDataTable and OldDataTable are both settable DataTables.
        /// </summary>
        System.Data.DataTable CurrentDataTable { get; set; }
        DYMO.Rhino.Common.Data.DataAggregator CurrentDataAggregator { get; set; }
        System.Data.DataTable OldDataTable { get; set; }
        /// <summary>
        /// CreateDefaultDataTable returns a DataTable.
        /// </summary>
        System.Data.DataTable CreateDefaultDataTable();
        System.Data.DataRow CurrentRow { get; set; }
        /// <summary>
        /// NumberOfRows and Columns are read-only.
        /// </summary>
        int NumberOfRows { get; }
        System.Data.DataColumnCollection Columns { get; }
        System.Object ImportedVM { get; set; }
        void Import();
        void Export();
        void FileToZip(string fileToAdd);
        void GenerateLogs();
        void ClearAllLogs();
        void PasteDataFromExcel(System.Windows.Controls.TextBox txtObj);
        bool CloneWorthy(System.Data.DataTable table);
        /// <summary>
        /// Four read-only flags cover moving forward and back through rows, with and without
        /// errors.
        /// </summary>
        bool NextRowAvailable { get; }
        bool PreviousRowAvailable { get; }
        bool NextRowAvailableWithError { get; }
        bool PreviousRowAvailableWithError { get; }
        bool CanClearAllMapping { get; }
        /// <summary>
        /// CurrentRowIndex and CurrentLabelErrorIndex are settable ints.
        /// </summary>
        int CurrentRowIndex { get; set; }
        int CurrentLabelErrorIndex { get; set; }
       void RecallLastDataTable();
        void ChangeDataLayout();
        void ClearAllMapping();
        bool RecallDataTableAvailable { get; }
        bool ReadyToPasteData { get; }
        /// <summary>
        /// Takes a column count and returns bool.
        /// </summary>
        bool UpdateDataTableStructure(int numColumns);
        int CurrentColumnIndex { get; set; }
        /// <summary>
        /// ListOfInvalidRows is a settable List of DataRow.
        /// </summary>
        System.Collections.Generic.List<System.Data.DataRow> ListOfInvalidRows { get; set; }
        void DataTableColumnsCollectionChanging(System.ComponentModel.CollectionChangeEventArgs args);
        void ReplaceDataTable(System.Data.DataTable table);
        /// <summary>
        /// This is the same suppressEvents pair as on IDataMappingService.
        /// </summary>
        void BeginBulkChange(bool suppressEvents);
        void EndBulkChange(bool suppressEvents);
        string CurrentDropType { get; set; }
        bool IsFirstRowAsHeader { get; set; }
        bool IsDataTableEmpty();
        int CurrentMouseOverRowIndex { get; set; }
        void ResetDataRecallWindow();
        void RunDataTableValidation();
        bool IsErrorLoading { get; set; }
        void HighlightNextRow();
        void HighlightPreviousRow();
        void HighlightFirstRowWithError();
        bool IsRecallDialogOff { get; set; }
        /// <summary>
        /// Takes the number of rows to add as an int.
        /// </summary>
        void AddRowsToDataTable(int rowsToAdd);

        /// <summary>
        /// ReadyToSerialization is read-only, while IsSettingDataFromSerialization is settable.
        /// </summary>
        bool ReadyToSerialization { get; }
        void OpenSerialization();
        bool IsSettingDataFromSerialization { get; set; }
    }

    /// <summary>
    /// interface for the data validation service
    /// </summary>
    public interface IDataValidationService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        /// <summary>
        /// Takes only the DataTable, while the ILabelType methods of the same names also take an
        /// EditorState.
        /// </summary>
        DYMO.Rhino.Common.Misc.DataValidationResult ValidateDataTable(System.Data.DataTable dataTable);
        DYMO.Rhino.Common.Misc.DataValidationResult ValidateJobDataTable(System.Data.DataTable dataTable);
    }

    /// <summary>
    /// interface for the editor state service
    /// </summary>
    public interface IEditorStateService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        DYMO.Rhino.Common.EditorBaseClasses.EditorState CurrentEditorState { get; set; }
        /// <summary>
        /// The second overload adds an ignoreCompare flag.
        /// </summary>
        void ReplaceEditorState(DYMO.Rhino.Common.EditorBaseClasses.EditorState newState);
        void ReplaceEditorState(DYMO.Rhino.Common.EditorBaseClasses.EditorState newState, bool ignoreCompare);
        void BeginBulkChange(bool suppressEvents);
        void EndBulkChange(bool suppressEvents);
    }

    /// <summary>
    /// interface for the favorite files service
    /// </summary>
    public interface IFavoriteFilesService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        /// <summary>
        /// Favorites are identified by System.Uri, and both IsFavorite and SetFavorite take a Uri.
        /// </summary>
        System.Collections.Generic.IEnumerable<System.Uri> Favorites { get; }
        bool IsFavorite(System.Uri file);
        void SetFavorite(System.Uri file, bool isFavorite);
        /// <summary>
        /// Returns an Int32.
        /// </summary>
        System.Int32 RemoveAllInvalidFavorites();
        /// <summary>
        /// Load and Save take no arguments and return nothing.
        /// </summary>
        void Load();
        void Save();
    }

    /// <summary>
    /// interface for the help service
    /// </summary>
    public interface IHelpService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {

        /// <summary>
        /// Help balloons are identified by a parent string and an element string. IsBalloonHidden
        /// also has an overload with no arguments.
        /// </summary>
        void HideHelpBalloon(string parent, string element);
        void ClearHelpBalloonCache();
        bool IsBalloonHidden(string parent, string element);
        bool IsBalloonHidden();
        bool ShowInContextHelp { get; set; }
        void DisableLightBoxingFromWindow(System.Windows.Window winObj);
        void LaunchHelp(string contentType);
        /// <summary>
        /// The second LaunchHelp overload adds a topicId to the content type.
        /// </summary>
        void LaunchHelp(string contentType, string topicId);
    }

    /// <summary>
    /// interface for the HTTP service
    /// </summary>
    public interface IHttpService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        bool IsResourceAvailable(string url);
        /// <summary>
        /// Reports progress through IProgress&lt;DownloadProgressInfo&gt;. Takes a stall timeout, a
        /// progress interval and a CancellationToken, and returns a Task with no result.
        /// </summary>
        System.Threading.Tasks.Task DownloadFileAsync(string url, string path, System.IProgress<DYMO.Rhino.Common.Misc.DownloadProgressInfo> progress, System.TimeSpan stallTimeout, System.TimeSpan progressInterval, System.Threading.CancellationToken cancellationToken);
    }

    /// <summary>
    /// interface for the jobfile service
    /// </summary>
    public interface IJobFileService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        /// <summary>
        /// CurrentJobFile has no setter.
        /// </summary>
        DYMO.Rhino.Common.JobFile.JobFile CurrentJobFile { get; }
        bool IsLinkFile { get; }
        void RefreshLink();
        void BreakLink();
		bool DirtyFlag { get; set; }
        /// <summary>
        /// Takes an isClosing flag and returns bool.
        /// </summary>
        bool PromptUserToSaveWork(bool isClosing);
        bool IsJobFileLoading();
        void UpdateDirtyFlagCount();
        /// <summary>
        /// Typed with EPrinterMismatchType from the Enums namespace.
        /// </summary>
        DYMO.Rhino.Common.Enums.EPrinterMismatchType JobFileOpenType { get; set; }
		bool SaveJobFile();
		bool SaveAsJobFile();
		void OpenJobFile();
		/// <summary>
		/// OpenJobFile has three overloads: no arguments, a file name, and a file name with an
		/// ignorePath flag.
		/// </summary>
		void OpenJobFile(System.String filename);
		void OpenJobFile(System.String filename, System.Boolean ignorePath);
		System.String CurrentColumnName { get; set; }
		System.String JobFileFullPath { get; set; }
		System.String DataFileFullPath { get; set; }
		System.String CurrentCassette { get; set; }
		DYMO.WPFCommon.DataSourceClasses.DymoOleDataSource LinkSource { get; set; }
		/// <summary>
		/// LabelFromJobFile returns a Label from a JobFile. GetSKUAndMore returns an IConsumable
		/// from a JobFile.
		/// </summary>
		DYMO.DLS.Runtime.Label LabelFromJobFile(DYMO.Rhino.Common.JobFile.JobFile jobFile);
        void UpdateLabelAfterMapDataForPreview(DYMO.DLS.Runtime.Label label, DYMO.Rhino.Common.JobFile.JobFile jobFile);
		DYMO.DLS.Runtime.IConsumable GetSKUAndMore(DYMO.Rhino.Common.JobFile.JobFile job);
    }

    /// <summary>
    /// interface for the keyboard short cut service
    /// </summary>
    public interface IKeyboardShortcutService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        /// <summary>
        /// ToggleState takes a WPF Window. RegisterShortcut takes an IKeyboardShortcut.
        /// </summary>
        void ToggleState(System.Windows.Window window);
        void RegisterShortcut(DYMO.WPFCommon.KeyboardShortcuts.IKeyboardShortcut shortcut);
    }

    /// <summary>
    /// interface for the label service
    /// </summary>
    public interface ILabelService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        /// <summary>
        /// CurrentLabel is settable. This service's BeginBulkChange and EndBulkChange take no
        /// suppressEvents flag, unlike the other services.
        /// </summary>
        DYMO.DLS.Runtime.Label CurrentLabel { get; set; }
        void BeginBulkChange();
        void EndBulkChange();
        void UpdateLabel();
        void CreateLabel();
        DYMO.WPFCommon.Controls.SelectedObjectInfoCollection SelectedObjects { get; }
        DYMO.WPFCommon.Controls.SelectedTextInfoCollection SelectedTextContent { get; }
        void CopyObjectsToClipBoard();
        void PasteObjectsFromClipBoard();
        void CutObjectsFromClipBoard();
        void ClearLabel();
        /// <summary>
        /// ReadyToCutCopy, ReadyToPaste and ReadyToClear are read-only flags.
        /// </summary>
        bool ReadyToCutCopy { get; }
        bool ReadyToPaste { get; }
        bool ReadyToClear { get; }
        /// <summary>
        /// Takes an enumerable of DieCutLabel.ObjectInfo.
        /// </summary>
        void AddObjectsThatFit(System.Collections.Generic.IEnumerable<DYMO.DLS.Runtime.DieCutLabel.ObjectInfo> objectInfos);
        DYMO.WPFCommon.HelperClasses.ClipboardHelpers.ClipboardHelper CurrentClipboardHelper { get; }
        DYMO.DLS.Runtime.LabelObject CurrentSelectedObject { get; set; }
    }
    
    /// <summary>
    /// interface for the label type service
    /// </summary>
    public interface ILabelTypeService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        /// <summary>
        /// CurrentLabelType is settable. AvailableLabelTypes and AllLabelTypes are separate
        /// ObservableCollections.
        /// </summary>
        ILabelType CurrentLabelType { get; set; }
        System.Collections.ObjectModel.ObservableCollection<ILabelType> AvailableLabelTypes { get; }
        System.Collections.ObjectModel.ObservableCollection<ILabelType> AllLabelTypes { get; }
        System.String FileDialogFilter { get; }
        System.Collections.Generic.List<System.String> JobFileExtensions { get; }
        DYMO.Common.ToolBoxItems GetToolBoxItemList { get; }
        /// <summary>
        /// There are five lookups, each taking a string: by type string, display name, metadata
        /// name, job-file extension and template-file extension.
        /// </summary>
        ILabelType GetLabelTypeFromString(System.String labelType);
        ILabelType GetLabelTypeFromDisplayName(System.String displayName);
        ILabelType GetLabelTypeFromMetadataName(System.String metadataName);
        ILabelType GetLabelTypeFromJobFileExtension(System.String jobFileExtension);
        ILabelType GetLabelTypeFromTemplateFileExtension(System.String templateFileExtension);
        /// <summary>
        /// SetLabelType takes a save flag next to the type.
        /// </summary>
        void SetLabelType(ILabelType type, bool save);
    }

    /// <summary>
    /// interface for the library service
    /// </summary>
    public interface ILibraryService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        /// <summary>
        /// ImageFileLibraryPath is a read-only string.
        /// </summary>
        string ImageFileLibraryPath { get; }
    }
    
    /// <summary>
    /// interface for the printer service
    /// </summary>
    public interface IPrinterService : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        /// <summary>
        /// Print and ShowPrintOptions take no arguments.
        /// </summary>
        void Print();
        void ShowPrintOptions();
        /// <summary>
        /// CurrentPrinter and Printers use IGenericPrinter&lt;IConsumable&gt;, which covariance
        /// lets hold printers typed for narrower consumables.
        /// </summary>
        DYMO.Rhino.Common.Interfaces.IGenericPrinter<DYMO.DLS.Runtime.IConsumable> CurrentPrinter { get; set; }
        System.Collections.Generic.List<DYMO.Rhino.Common.Interfaces.IGenericPrinter<DYMO.DLS.Runtime.IConsumable>> Printers { get; }
        System.Collections.ObjectModel.ObservableCollection<DYMO.Rhino.Common.Interfaces.IOfficePrinterDescriptor> OfficePrinters { get; }
        DYMO.Common.Resolution GetCurrentPrinterResolution();
        /// <summary>
        /// IXTLPrinter meets this constraint through covariance, because IDZConsumable satisfies
        /// the IConsumable constraint that IRuntimePrinter places on T.
        /// </summary>
        System.Collections.Generic.IEnumerable<T> GetPrintersByType<T>() where T : DYMO.Rhino.Common.Interfaces.IGenericPrinter<DYMO.DLS.Runtime.IConsumable>;
        IGenericPrinter<DYMO.DLS.Runtime.IConsumable> GetPrinterByName(System.String name);
        DYMO.Rhino.Common.Printing.PrintOptions CurrentPrintOptions { get; set; }
        void SetPrinterForCassette(DYMO.DLS.Runtime.IConsumable sku);
        /// <summary>
        /// The second overload adds an EConsumableType next to the cassette id.
        /// </summary>
        DYMO.Rhino.Common.Interfaces.IGenericPrinter<DYMO.DLS.Runtime.IConsumable> FirstConnectedCompatiblePrinter(string cassetteId);
        DYMO.Rhino.Common.Interfaces.IGenericPrinter<DYMO.DLS.Runtime.IConsumable> FirstConnectedCompatiblePrinter(string cassetteId, DYMO.DLS.Runtime.EConsumableType type);
        bool CheckCassetteMismatch(System.Collections.Generic.List<DYMO.Printer.Communication.Base.Events.PrinterStatusItem> lstPrintStatus);
        bool IsPrintButtonEnabled { get; set; }
        bool CheckPrintJobCassetteCompatibility();
        /// <summary>
        /// Exposed as a Queue, so items dequeue in the order they were enqueued.
        /// </summary>
        System.Collections.Generic.Queue<DYMO.Rhino.Common.Printing.PrintJobCache> PrintJobCacheQueue { get; }
        bool IsTemplateCompatible(DYMO.Rhino.Common.Templates.LabelTemplate labelTemplate);
        /// <summary>
        /// The overload with ignoreCache takes an explicit flag. GetDeviceVersion returns an int
        /// rather than a Version.
        /// </summary>
        System.Version GetPrinterVersion(IGenericPrinter<DYMO.DLS.Runtime.IConsumable> printer);
        System.Version GetPrinterVersion(IGenericPrinter<DYMO.DLS.Runtime.IConsumable> printer, bool ignoreCache);
        int GetDeviceVersion(IGenericPrinter<DYMO.DLS.Runtime.IConsumable> printer);
        /// <summary>
        /// Takes no printer argument, unlike IPrinterCommunicationAdapter.GetDeviceID, which also
        /// has no parameters but sits on the adapter.
        /// </summary>
        string GetCachedDeviceID();
        

    }

    /// <summary>
    /// interface for the user interaction service
    /// </summary>
    public interface IRhinoUserInteractionService : DYMO.Prism.Common.Interfaces.IUserInteractionService, DYMO.CrossPlatform.Common.Interfaces.IDYMOService
    {
        /// <summary>
        /// Each ShowWindow overload returns a nullable bool, so there are three outcomes: true,
        /// false or null.
        /// </summary>
        System.Boolean? ShowWindow(DYMO.Prism.Common.Interfaces.IWindowContent content, System.Boolean showCloseButton);
        System.Boolean? ShowWindow(DYMO.Prism.Common.Interfaces.IWindowContent content, System.Double top, System.Double left, System.Boolean showCloseButton);
        System.Boolean? ShowWindow(DYMO.Prism.Common.Interfaces.IWindowContent content, System.Double lightboxOpacity, System.Boolean showCloseButton);
        System.Boolean? ShowWindow(DYMO.Prism.Common.Interfaces.IWindowContent content, System.Double lightboxOpacity, System.Double top, System.Double left, System.Boolean showCloseButton);
        /// <summary>
        /// The ShowDialogWindow overloads vary by position (top, left) and by an optional close
        /// ICommand.
        /// </summary>
        System.Boolean? ShowDialogWindow(DYMO.Prism.Common.Interfaces.IDialogContent content, System.Double top, System.Double left, System.Boolean showDialogButtons);
        System.Boolean? ShowDialogWindow(DYMO.Prism.Common.Interfaces.IDialogContent content, System.Double top, System.Double left, System.Boolean showDialogButtons, System.Windows.Input.ICommand closeCommand);
        System.Boolean? ShowDialogWindow(DYMO.Prism.Common.Interfaces.IDialogContent content, System.Boolean showDialogButtons);
        System.Boolean? ShowDialogWindow(DYMO.Prism.Common.Interfaces.IDialogContent content, System.Boolean showDialogButtons, System.Windows.Input.ICommand closeCommand);
        /// <summary>
        /// This overload takes a ready-made WPF Window in place of IWindowContent.
        /// </summary>
        System.Boolean? ShowWindow(System.Windows.Window window);
        /// <summary>
        /// Takes the System.Exception itself and returns nothing.
        /// </summary>
        void ShowExceptionMessage(System.Exception ex);
    }
}
