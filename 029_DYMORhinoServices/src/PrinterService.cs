/*
 * Maintains the service's list of printers, tracks which printer is selected, and routes printing,
 * dialogs and version lookups to that printer. The list is built from installed roll, tape and
 * label-maker printers that match a template in PrinterTypes. Each match is cloned and bound to
 * its system printer, and the placeholder entry for that model is dropped. A spooler monitor and
 * two printer events keep the list current as printers are added, deleted, connected or
 * disconnected. Most of that work is sent to the WPF dispatcher or a BackgroundWorker. Firmware
 * versions and device IDs are cached per printer name in a JSON file, so they can be read without
 * talking to the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Windows;
using DYMO.Common;
using DYMO.Common.PrinterSupport;
using DYMO.Common.PrinterSupport.Interfaces;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.DLS.Runtime.PrinterSupport;
using DYMO.Prism.Common.Interfaces;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Printing;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.Services.PrinterServiceStrategies;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.Rhino.Services;

[DYMOServiceExport(typeof(IPrinterService))]
public partial class PrinterService : IPrinterService, IDYMOService
{
    /// <summary>
    /// This path is relative to the user's local application data folder. InitCachedVersions reads
    /// the file there and SaveCachedVersions writes it.
    /// </summary>
    private const string PrintersCachePath = @"DYMO\DYMO ID\printers.json";
    /// <summary>
    /// Backing field for CurrentPrinter. When it is null, the next read of CurrentPrinter runs the
    /// startup selection.
    /// </summary>
    private IGenericPrinter<IConsumable> _printer;
    /// <summary>
    /// Created in Initialize and kept for the service's lifetime. Spooler events arrive through it,
    /// and newly added printers are registered with it.
    /// </summary>
    private ISpoolerMonitorGateway _spoolerMonitor;
    /// <summary>
    /// Maps a printer name to its firmware version and its device ID string. The getters read it,
    /// and only UpdateCachedVersion and GetCachedDeviceID add to it. It must be loaded by
    /// InitCachedVersions before any lookup.
    /// </summary>
    private Dictionary<string, Tuple<Version, string>> _cachedVersions;

    // Helper to sync static objects that can not be accessed anywhere else
    private SyncWithPrinter _sync;
    /// <summary>
    /// Lazily creates one SyncWithPrinter the first time it is needed. Every connect, disconnect
    /// and startup sync below then shares that single instance.
    /// </summary>
    private SyncWithPrinter Sync
    {
        get { return _sync ?? (_sync = new SyncWithPrinter()); }
    }

    /// <summary>
    /// Resolves the logger, event service and application settings from the global ServiceLocator
    /// and passes them to the injecting constructor.
    /// </summary>
    public PrinterService()
        : this(
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>(),
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>(),
            ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>())
    {
    }

    /// <summary>
    /// Wraps each supplied instance in a Lazy that just returns it. This lets the Lazy-based
    /// construction path be shared whether services are injected or located.
    /// </summary>
    public PrinterService(IDYMOLogging logger, IDYMOEventService aggregator, IApplicationSettings appSettings)
        : this(new Lazy<IDYMOLogging>(() => logger),
            new Lazy<IDYMOEventService>(() => aggregator),
            new Lazy<IApplicationSettings>(() => appSettings))
    {
    }

    /// <summary>
    /// Returned by GetCurrentPrinterResolution when the current printer reports no resolution or is
    /// of another kind.
    /// </summary>
    private readonly Resolution _defaultResolution = new( 3507, 4960);

    /// <summary>
    /// Exact, case-sensitive driver names of the label printers accepted at startup in Initialize
    /// and by ValidatePrinter for spooler events.
    /// </summary>
    private readonly List<string> _whiteListedLabelPrinters = new()
    {
        "DYMO LabelWriter 550",
        "DYMO LabelWriter 450 Twin Turbo",
        "DYMO LabelWriter 450 Turbo"
    };

    /// <summary>
    /// Exact, case-sensitive driver names of the tape printers accepted at startup and by
    /// ValidatePrinter.
    /// </summary>
    private readonly List<string> _whiteListedRhinoPrinters = new()
    {
        "RHINO 6000",
        "RHINO 6100",
        "RHINO 6200",
        "RHINO CASEMAKER 210",
        "RHINO CASEMAKER 410"
    };

    /// <summary>
    /// Builds Printers from the printers installed on the system. It then starts the spooler
    /// monitor and subscribes to the connect and disconnect events. It must run before other
    /// members use Printers.
    /// </summary>
    private void Initialize()
    {
        // Each collection enumerates the installed printers of one family. They are flattened into
        // one list, filtering label and tape printers by the whitelists; DZ printers are not
        // filtered.
        var dzPrinters = new DZPrinters();
        var labelPrinters = new RollPrinters();
        var rhinoPrinters = new RhinoPrinters();
        var systemPrinters = new List<object>();

        foreach (var dymoPrinter in dzPrinters.OfType<DZPrinter>()) systemPrinters.Add(dymoPrinter);
        foreach (var printer in labelPrinters.OfType<LabelWriterPrinter>())
            if (_whiteListedLabelPrinters.Contains(printer.DriverName))
                systemPrinters.Add(printer);

        foreach (var printer in rhinoPrinters.OfType<TapePrinter>())
            if (_whiteListedRhinoPrinters.Contains(printer.DriverName))
                systemPrinters.Add(printer);

        // Starts as a copy of the template list, so every supported model has an entry even with
        // nothing installed. Real printers are appended after the placeholders for found models
        // are removed.
        Printers = new(PrinterTypes);
        // Holds each distinct model for which at least one real printer was created. It drives the
        // placeholder removal after the loop.
        var createdPrinterTypes = new List<string>();
        var printers = new List<IGenericPrinter<IConsumable>>();

        // Each system printer is tested against the templates in order, and the first matching
        // template wins. Every branch ends with break, so one system printer yields at most one
        // entry.
        foreach (var printer in systemPrinters)
        foreach (var definedPrinter in PrinterTypes)
        {
            Logger.Debug($"Creating a {definedPrinter.PrinterModel}");
            // The template decides by itself whether the system printer is its model. The clone
            // keeps the template untouched for later matches, for example a second printer of the
            // same model.
            if (printer is DZPrinter && definedPrinter is IXTLPrinterWithCommLib xtlPrinterWithCommLib &&
                xtlPrinterWithCommLib.IsPrinterTypeOf((IDYMODZPrinter)printer))
            {
                Logger.Debug($"Found a Printer: {((DZPrinter)printer).DriverName}");
                var xtlPrinter = (IXTLPrinterWithCommLib)((ICloneable)xtlPrinterWithCommLib).Clone();
                xtlPrinter.Printer = (DZPrinter)printer;
                
                // Placeholder entries get no connection state. A real printer copies its connected
                // flag into its communication library and, when connected, syncs it by driver
                // name.
                if(!xtlPrinter.IsDummy)
                {
                    xtlPrinter.CommunicationLibrary.IsPrinterConnected = xtlPrinter.IsConnected;
                    if (xtlPrinter.IsConnected)
                        Sync.SycToPrinter(xtlPrinter.DriverName, true);
                }

                printers.Add(xtlPrinter);


                // Both paths leave the loop. The Contains check just keeps the model list free of
                // duplicates when two printers share a model.
                if (createdPrinterTypes.Contains(definedPrinter.PrinterModel)) break;
                createdPrinterTypes.Add(definedPrinter.PrinterModel);
                break;
            }

            // Same clone-and-bind step for label printers. It has no communication-library flag to
            // set; it only syncs when connected and not a placeholder.
            if (printer is LabelWriterPrinter && definedPrinter is IRollPrinter labelPrinterWithCommLib &&
                labelPrinterWithCommLib.IsPrinterTypeOf((IDYMOLabelWriterPrinter)printer))
            {
                Logger.Debug($"Found a Printer: {((LabelWriterPrinter)printer).DriverName}");
                var labelPrinter = (IRollPrinter)((ICloneable)labelPrinterWithCommLib).Clone();
                labelPrinter.Printer = (LabelWriterPrinter)printer;
                
                if(!labelPrinter.IsDummy && labelPrinter.IsConnected)
                    Sync.SycToPrinter(labelPrinter.DriverName, true);

                printers.Add(labelPrinter);

                if (createdPrinterTypes.Contains(definedPrinter.PrinterModel)) break;
                createdPrinterTypes.Add(definedPrinter.PrinterModel);
                break;
            }

            // Tape printers are only cloned and bound, with no connection sync at startup.
            if (printer is TapePrinter && definedPrinter is IRhinoPrinter rhinoPrinter &&
                rhinoPrinter.IsPrinterTypeOf((IDYMOTapePrinter)printer))
            {
                Logger.Debug($"Found a Printer: {((TapePrinter)printer).DriverName}");
                var newPrinter = (IRhinoPrinter)((ICloneable)rhinoPrinter).Clone();
                newPrinter.Printer = (TapePrinter)printer;
                
                printers.Add(newPrinter);

                if (createdPrinterTypes.Contains(definedPrinter.PrinterModel)) break;
                createdPrinterTypes.Add(definedPrinter.PrinterModel);
                break;
            }
        }

        // One placeholder is removed per model found. RemoveDummyPrinter uses First, so a
        // placeholder of that model is expected to exist in the copied template list.
        foreach (var printerType in createdPrinterTypes) RemoveDummyPrinter(printerType);

        Printers.AddRange(printers);

        //This is a Physical printer SpoolMonitor Type,  so we have to start it up
        var printerCategory = PrinterCategory.RollPrinter | PrinterCategory.RhinoPrinter |
                              PrinterCategory.OriginalRhinoPrinter | PrinterCategory.XTTPrinter;
        // A single monitor covers all four families. Status changes go to
        // HandleSpoolerStatusChanged, which filters them through ValidatePrinter.
        _spoolerMonitor = new Printers( printerCategory ).CreateSpoolerMonitor();
        _spoolerMonitor.OnSpoolerStatusChanged += HandleSpoolerStatusChanged;
        _spoolerMonitor.Start();

        // These events are published by the spooler handlers below, so connect and disconnect both
        // run through event subscribers rather than direct calls.
        PrePrinterConnectedEvent.Subscribe(HandlePrePrinterConnected);
        PrinterDisconnectedEvent.Subscribe(HandlePrinterDisconnected);
    }
    
    /// <summary>
    /// Loads the version and device ID cache from disk. A missing file, or any exception while
    /// opening or deserializing it, leaves an empty dictionary. The next SaveCachedVersions then
    /// overwrites the file.
    /// </summary>
    private void InitCachedVersions()
    {
        // We should do this, as we defer cached printer information
        var localFolder = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData );
        var printerFileCachePath = Path.Combine(localFolder, PrintersCachePath );
        if (File.Exists(printerFileCachePath))
        {
            try
            {
                using FileStream openStream = File.OpenRead( printerFileCachePath );
                // The file holds exactly the dictionary SaveCachedVersions serializes: printer
                // name mapped to a pair of version and device ID.
                _cachedVersions = JsonSerializer.Deserialize< Dictionary< string, Tuple< Version, string > > >( openStream );
            }
            catch ( Exception )
            {
                // In case of some deserialize exception we recreate the cache again.
                _cachedVersions = new Dictionary< string, Tuple< Version, string > >();
            }
        }
        else
        {
            _cachedVersions = new Dictionary<string, Tuple<Version, string>>();
        }
    }

    /// <summary>
    /// Removes the first entry whose model equals the given one and whose IsDummy is true. First
    /// throws InvalidOperationException when no such entry exists.
    /// </summary>
    private void RemoveDummyPrinter(string model)
    {
        Printers.Remove(Printers.First(p => p.PrinterModel == model && p.IsDummy));
    }

    #region EVENTS CREATED

    /// <summary>
    /// The event objects are only read in the shown code. PrinterChangedEvent is published after a
    /// selection change, the Pre-connected and Disconnected events are both subscribed and
    /// published here, and the Added and Deleted events report list changes.
    /// </summary>
    private PrinterChangedEvent PrinterChangedEvent { get; }

    private PrePrinterConnectedEvent PrePrinterConnectedEvent { get; }

    private PrinterConnectedEvent PrinterConnectedEvent { get; }

    private PrinterDisconnectedEvent PrinterDisconnectedEvent { get; }

    private PrinterDeletedEvent PrinterDeletedEvent { get; }

    private PrinterAddedEvent PrinterAddedEvent { get; }

    #endregion

    #region SERVICE OBJECTS

    /// <summary>
    /// Each service accessor resolves its Lazy on first use, so a service is created only when a
    /// member first needs it.
    /// </summary>
    private IDYMOLogging Logger => _logger.Value;

    private IRhinoUserInteractionService InteractionService => _interactionService.Value;

    private ISKUService ConsumableService => _consumableService.Value;

    private IDataService DataService => _dataService.Value;

    private ILabelTypeService LabelTypeService => _labelTypeService.Value;

    private IDYMOEventService EventAggregator => _eventAggregator.Value;

    private IApplicationSettings SettingsService => _applicationSettings.Value;

    /// <summary>
    /// The template list that Initialize and SpoolerMonitorPrinterAdded clone from. Printers
    /// initially holds the same instances.
    /// </summary>
    private List<IGenericPrinter<IConsumable>> PrinterTypes => _printerTypes.Value;

    /// <summary>
    /// Searched by SetCurrentStrategy for the entry whose StrategyType matches the selected
    /// printer's kind.
    /// </summary>
    private List<IPrintingStrategy> Strategies { get; }
    #endregion

    #region SERVICE LAZY IMPLEMENTATIONS
        private readonly Lazy<IDYMOLogging> _logger;
        private readonly Lazy<IRhinoUserInteractionService> _interactionService;
        private readonly Lazy<ISKUService> _consumableService;
        private readonly Lazy<IDataService> _dataService;
        private readonly Lazy<ILabelTypeService> _labelTypeService;
        private readonly Lazy<List<IGenericPrinter<IConsumable>>> _printerTypes;
        private readonly Lazy<IDYMOEventService> _eventAggregator;
        private readonly Lazy<IApplicationSettings> _applicationSettings;
        /// <summary>
        /// Does the status comparison for CheckCassetteMismatch.
        /// </summary>
        private readonly PrinterStatusHelper _printerStatusHelper;
    #endregion

    #region IPrinterService IMPLEMENTATION

    /// <summary>
    /// Created on first use by PrintDialogueVM with TemporarySettings on, then reused for every
    /// dialog.
    /// </summary>
    private PrintDialogueViewModel _printDialogueVm;
    private CartridgeMismatchViewModel _cartridgeMismatchVm;

    /// <summary>
    /// The live printer list: placeholders for models with no installed printer, plus real
    /// printers. It is mutated on the dispatcher by the spooler handlers.
    /// </summary>
    public List<IGenericPrinter<IConsumable>> Printers { get; private set; }

    /// <summary>
    /// Builds a new collection from OfficePrinterHelper on every read, so callers should not expect
    /// the same instance twice.
    /// </summary>
    public ObservableCollection<IOfficePrinterDescriptor> OfficePrinters => OfficePrinterHelper.GetOfficePrinters();

    public bool IsPrintButtonEnabled { get; set; }

    protected PrintDialogueViewModel PrintDialogueVM => _printDialogueVm ?? (_printDialogueVm = new() { TemporarySettings = true });

    protected CartridgeMismatchViewModel CartridgeMismatchVM => _cartridgeMismatchVm ?? (_cartridgeMismatchVm = new());

    public IPrintingStrategy CurrentStrategy { get; set; }

    /// <summary>
    /// Picks the printing strategy for _printer. The case order matters: a non-placeholder XTL
    /// printer gets the XTL strategy. A placeholder XTL printer falls through to the sheet, roll or
    /// tape cases and otherwise keeps the Dummy type. CurrentStrategy becomes null if no strategy
    /// of the chosen type is registered.
    /// </summary>
    public void SetCurrentStrategy()
    {
        var strategyType = EPrintingStrategyMethod.Dummy;

        switch (_printer)
        {
            case IXTLPrinter when !_printer.IsDummy:
                strategyType = EPrintingStrategyMethod.XTL;
                break;
            case ISheetPrinter:
                strategyType = EPrintingStrategyMethod.Sheet;
                break;
            case IRollPrinter:
                strategyType = EPrintingStrategyMethod.Roll;
                break;
            case IRhinoPrinter:
                strategyType = EPrintingStrategyMethod.Rhino;
                break;
        }

        CurrentStrategy = Strategies.FirstOrDefault(strategy => strategy.StrategyType == strategyType);
    }

    /// <summary>
    /// Only strategies implementing ISupportsPrintJobCache expose a queue. Any other strategy,
    /// including a null one, makes this getter throw NotImplementedException.
    /// </summary>
    public Queue<PrintJobCache> PrintJobCacheQueue => CurrentStrategy is ISupportsPrintJobCache printJobPrintingStrategy
        ? printJobPrintingStrategy.PrintJobCacheQueue
        : throw new NotImplementedException("Current Printer does not support a printing cache");

    /// <summary>
    /// Passes the default enum value as the consumable type.
    /// </summary>
    public IGenericPrinter<IConsumable> FirstConnectedCompatiblePrinter(string cassetteId)
    {
        return FirstConnectedCompatiblePrinter(cassetteId, default);
    }

    /// <summary>
    /// Searches twice: first for a connected printer that knows the cassette name, then for any
    /// printer that knows it. The result is null when no printer lists the cassette.
    /// </summary>
    public IGenericPrinter<IConsumable> FirstConnectedCompatiblePrinter(string cassetteId, EConsumableType type)
    {
        var printer = Printers.FirstOrDefault(p => p.CompatibleConsumables.GetCompatibleLabelByName(cassetteId, type) != null && p.IsConnected);
        if (printer != null)
            return printer;
        return Printers.FirstOrDefault(p => p.CompatibleConsumables.GetCompatibleLabelByName(cassetteId, type) != null);
    }
    /// <summary>
    /// Hands the options model held by the print dialog view model to the current strategy. The
    /// strategy is set by SetCurrentStrategy after each selection change.
    /// </summary>
    public void Print()
    {
        CurrentStrategy.Print(PrintDialogueVM.PrintOptionVM.Model);
    }
    public Version GetPrinterVersion(IGenericPrinter<IConsumable> printer)
    {
        return GetPrinterVersion(printer, false);
    }
    /// <summary>
    /// Returns the cached version by printer name unless ignoreCache is set. Otherwise it asks the
    /// device only when the printer is the selected one and connected. It returns 0.0 for printers
    /// without a communication library, for unselected or offline printers, and whenever anything
    /// throws. A fresh reading is not written back to the cache here.
    /// </summary>
    public Version GetPrinterVersion(IGenericPrinter<IConsumable> printer, bool ignoreCache)
    {
        Version printerVersion = new Version("0.0");
        try
        {
            var printerWrapper = printer as IPrinterCommunication;
            if (printerWrapper is not null)
            {
                Tuple<Version, string> cachedItems;
                if (!ignoreCache && _cachedVersions.TryGetValue(printer.PrinterName, out cachedItems))
                {
                    return cachedItems.Item1;
                }

                if (printerWrapper.CommunicationLibrary.IsSelectedPrinter && printer.IsConnected)
                {
                    string deviceVersion;
                    // DYMO-10539 - To prevent exceptions in the GetVersions() function of the DLS.
                    printerWrapper.CommunicationLibrary.GetVersions( out _, out _, out _, out _, out deviceVersion );
                    printerVersion = new Version(deviceVersion);
                }
            }
        }
        catch
        {
        }

        return printerVersion;
    }

    /// <summary>
    /// Parses the first three characters of the device ID as an integer. The ID comes from the
    /// cache, or else straight from a communication-capable printer. For example, an ID of
    /// "123ABCDEF" gives 123. The initial all-zero string gives 0 when neither source applies. A
    /// non-numeric prefix also gives 0, and an ID shorter than three characters throws inside the
    /// try, which also gives 0.
    /// </summary>
    public int GetDeviceVersion(IGenericPrinter<IConsumable> printer)
    {
        int deviceVersion = 0;

        try
        {
            string deviceInfoString = "000000000";
            Tuple<Version, string> cachedItems;
            if (_cachedVersions.TryGetValue(printer.PrinterName, out cachedItems))
            {
                deviceInfoString = cachedItems.Item2;
            }
            else
            {
                var printerWrapper = printer as IPrinterCommunication;
               if(printerWrapper != null)
                    deviceInfoString = printerWrapper.CommunicationLibrary.GetDeviceID();
            }
            
            int.TryParse(deviceInfoString.Substring(0, 3), out deviceVersion);
        }
        catch
        {
        }
        return deviceVersion;
    }

    /// <summary>
    /// Only XTL and tape printers can match. The label type's layout must share a value with the
    /// printer's supported layouts, and the printer's driver name must not be excluded. If the
    /// template lists neither continuous widths nor die-cut cassettes, that is enough. Otherwise
    /// one listed width or cassette must appear among the printer's consumables.
    /// </summary>
    public bool IsTemplateCompatible(LabelTemplate labelTemplate)
    {
        bool isCompatible = false;
        if (CurrentPrinter is IXTLPrinter || CurrentPrinter is IRhinoPrinter )
        {
            var type = LabelTypeService.GetLabelTypeFromMetadataName(labelTemplate.LabelType);
            if (CurrentPrinter.CompatibleConsumables.LabelLayoutTypesSupported.ValueInCommon(type.LabelLayout))
            {
                if (!type.ExcludedPrinters.Contains(CurrentPrinter.DriverName))
                {
                    string continuousWidths = labelTemplate.GetProperty("SupportedContinuousWidths");
                    string dieCutCassettes = labelTemplate.GetProperty("SupportedDieCutCassettes");
                    
                    if( string.IsNullOrEmpty( continuousWidths ) && string.IsNullOrEmpty( dieCutCassettes ) )
                    {
                        isCompatible = true;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(continuousWidths))
                        {
                            // A trailing comma is trimmed first, so "6,9,12," splits into "6", "9"
                            // and "12". Each piece is compared as text with a continuous
                            // consumable's LabelWidth.ToString().
                            string[] widths = continuousWidths.TrimEnd(',').Split(',');

                            if (CurrentPrinter.CompatibleConsumables.Cast<DZConsumable>()
                                .Any(dz => !dz.IsDieCut && widths.Contains(dz.LabelWidth.ToString())))
                            {
                                isCompatible = true;
                            }
                        }
                        // Die-cut cassettes are only checked when no continuous width matched, and
                        // they are matched by LabelID.
                        if (!isCompatible && !string.IsNullOrEmpty(dieCutCassettes))
                        {
                            string[] cassettes = dieCutCassettes.TrimEnd(',').Split(',');
                            if (CurrentPrinter.CompatibleConsumables.Cast<DZConsumable>()
                                .Any(dz => dz.IsDieCut && cassettes.Contains(dz.LabelID)))
                            {
                                isCompatible = true;
                            }
                        }

                    }
                }
            }
        }

        return isCompatible;
    }

    /// <summary>
    /// Helper method to grab the first connected printer, only relevant for XTT printers
    /// </summary>
    /// <returns></returns>
    private IXTLPrinter GetFirstConnectedPrinter()
    {
        // Among non-placeholder, connected XTL printers, takes the one with the largest
        // MaxTapeWidth. Returns null if there is none or if the query throws.
        IXTLPrinter firstPrinter = null;
        IEnumerable<IXTLPrinter> printers = GetPrintersByType<IXTLPrinter>();
        try
        {
            firstPrinter = printers.Where(printer => !printer.IsDummy && printer.IsConnected).OrderByDescending(printer => printer.MaxTapeWidth).FirstOrDefault();
        }
        catch
        {
        }

        return firstPrinter;
    }

    /// <summary>
    /// Helper method to grab the Default Printer when the application starts.
    /// </summary>
    /// <returns></returns>
    private IGenericPrinter<IConsumable> GetFirstLaunchPrinter()
    {
        // Chooses the printer to select when no usable last-used printer exists. XTL printers are
        // preferred, and the choice is made by counting distinct driver names among
        // non-placeholder XTL entries, whether connected or not.
        IGenericPrinter<IConsumable> firstLaunchPrinter;
        
        List<IXTLPrinter> xttPrinters = new(GetPrintersByType<IXTLPrinter>());

        List<string> printerNames =
            xttPrinters.Where(printer => !printer.IsDummy).Select(printer => printer.DriverName).Distinct().ToList();

        //if there is more than one physical connected XTT printer, try to find an XTT printer that is connected
        if (printerNames.Count > 1)
        {
            //try to grab an XTT printer that is connected
            var firstSuitablePrinter = xttPrinters
                .Where(printer => !printer.IsDummy)
                .OrderByDescending(printer => printer.MaxTapeWidth)
                .First();

            //if the printer we grabbed isn't connected, select the first XTT printer that is connected, otherwise just leave it
            if (!firstSuitablePrinter.IsConnected)
            {
                // Replaces the widest printer only if some XTL printer is connected; otherwise the
                // widest, disconnected one is still returned.
                var firstConnectedPrinter = GetFirstConnectedPrinter();
                if (firstConnectedPrinter != null)
                    firstSuitablePrinter = firstConnectedPrinter;
            }

            firstLaunchPrinter = firstSuitablePrinter;
        }
        else if (printerNames.Count == 1)
        {
            // With one physical model, takes the first non-placeholder entry of it, even if
            // several printers share that driver name.
            firstLaunchPrinter = xttPrinters.First(printer => !printer.IsDummy);
        }
        else
        {
            //Now try for legacy printers - possibly move to appsettings when multiple
            var legacyPrinter = Printers.FirstOrDefault(p => p.DriverName == "RHINO 6000");
            // With no physical XTL printer, uses the entry with the legacy driver name above, or
            // else the narrowest XTL entry. The narrowest is the last one after sorting by
            // descending width, so it may be a placeholder.
            legacyPrinter ??= xttPrinters.OrderByDescending(printer => printer.MaxTapeWidth).Last();
            firstLaunchPrinter = legacyPrinter;
        }

        return firstLaunchPrinter;
    }

    /// <summary>
    /// Reading runs the startup selection the first time. Setting updates which communication
    /// library counts as selected, then schedules PostPrinterChangedActions.
    /// </summary>
    public IGenericPrinter<IConsumable> CurrentPrinter
    {
        get
        {
            if (_printer is null) SetStartUpPrinter();
            return _printer;
        }
        set
        {
            // Setting the same printer again is a no-op, so no change event is published twice.
            if (_printer is not null && _printer.Equals(value))
                return;

            // CommEnabledPrinter reads through CurrentPrinter, which returns _printer here because
            // it is already non-null. The old printer's library is deselected before the field
            // changes and the new one is selected after.
            if (_printer is IPrinterCommunication) CommEnabledPrinter.CommunicationLibrary.IsSelectedPrinter = false;

            _printer = value;

            if (_printer is IPrinterCommunication) CommEnabledPrinter.CommunicationLibrary.IsSelectedPrinter = true;
            
            PostPrinterChangedActions();
        }
    }
    
    /// <summary>
    /// Uses the first resolution reported by a DZ or tape system printer. It falls back to the
    /// default when there is no bound printer, the printer reports no resolutions, or the printer
    /// is another kind.
    /// </summary>
    public Resolution GetCurrentPrinterResolution()
    {
        // Must add a set resolution for every printer type
        switch (CurrentPrinter)
        {
            case IRuntimePrinter<IConsumable, IDYMODZPrinter> dzPrinter:
                if (dzPrinter.Printer?.Resolutions.Any() != true)
                    return _defaultResolution;
                return dzPrinter.Printer.Resolutions.First();
            case IRuntimePrinter<IConsumable, IDYMOTapePrinter> tapePrinter:
                if (tapePrinter.Printer?.Resolutions.Any() != true)
                    return _defaultResolution;
                return tapePrinter.Printer.Resolutions.First();
            default:
                return _defaultResolution;
        }
    }

    /// <summary>
    /// The printer we select when the application starts
    /// </summary>
    private void SetStartUpPrinter()
    {
        // Restores the last-used printer by Id from settings, with fallbacks. Sheet printers are
        // kept as they are. A placeholder is swapped for the launch choice unless that is also a
        // placeholder. A disconnected printer is swapped for a connected XTL printer if one
        // exists.
        string lastUsedPrinter = 
            (string)SettingsService.GetValue(SettingsKeys.LAST_USED_PRINTER);

        if (lastUsedPrinter != string.Empty)
        {
            try
            {
                //Should never return null unless settings file save is corrupted.
                var lastPrinter = Printers.First(p => p.Id == lastUsedPrinter);
                // No Id match makes First throw, and the catch falls back to the launch choice
                // without touching the current SKU.
                IGenericPrinter<IConsumable> startupPrinter = lastPrinter;
                if (lastPrinter is not ISheetPrinter)
                {
                    if (lastPrinter.IsDummy) //last printer is a dummy printer
                    {
                        //get first available real printer
                        var realPrinter = GetFirstLaunchPrinter();

                        //if it is actualy a dummy printer, keep the last printer.
                        if (!realPrinter.IsDummy)
                        {
                            startupPrinter = realPrinter;
                        }
                    }
                    else if (!lastPrinter.IsConnected)
                    {
                        //attempt to find any connected printer, if none is available use last printer (offline)
                        var connectedPrinter = GetFirstConnectedPrinter();
                        if (connectedPrinter != null)
                        {
                            startupPrinter = connectedPrinter;
                        }
                    }
                }
                // This setter call runs while the getter is still resolving, which is fine because
                // the setter only reads _printer once it is assigned.
                CurrentPrinter = startupPrinter;

                // When the startup printer differs from the saved one, the SKU is reset to the new
                // printer's default consumable so it fits the printer.
                if (!startupPrinter.Equals(lastPrinter))
                    ConsumableService.CurrentSKU = _printer.DefaultConsumable;
            }
            catch
            {
                CurrentPrinter = GetFirstLaunchPrinter();
            }

        }
        else
        {
            // With no saved printer, the launch choice is selected and its default consumable
            // becomes the current SKU.
            CurrentPrinter = GetFirstLaunchPrinter();
            ConsumableService.CurrentSKU = _printer.DefaultConsumable;
        }
    }
    
    
    /// <summary>
    /// Helper that combines ComAdapter Lock and posting that the actual Printer changed.
    /// </summary>
    private void PostPrinterChangedActions()
    {
        /* WPF has a problem getting the name of the printer, as when a printer's name is queried Connect throws an exception, bringing application to its knees.
         * Method catches this exception, but if called when from a background thread it will request UI elements (That are blocked awaiting background thread to complete)
         * Thus blocking back - This instead marshals that call to the UI thread explicitly.  This was introduced in DYMO-11232.
        */
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            // Runs later on the UI thread, so callers of the setter return before the log entry,
            // cache update and event happen.
            var printerName = GetCurrentPrinterNameUiThread();
            string message = $"Selected Printer changed to: {printerName} ({_printer.Id})";
            Logger.Info(message);

            // Version caching is skipped for placeholders, which have no device to query.
            if( !_printer.IsDummy )
            {
                UpdateCachedVersion( _printer );
                SaveCachedVersions();
            }

            // The strategy is updated before the event is published, so subscribers see a strategy
            // that matches the new printer.
            SetCurrentStrategy();
            // Aggregate event after updating the status of the printer.
            PrinterChangedEvent.Publish(_printer);
        }));
    }


    /// <summary>
    /// These typed views cast CurrentPrinter and are null when it is not of that kind; reading them
    /// can trigger the startup selection.
    /// </summary>
    private IXTLPrinter XtlPrinter => CurrentPrinter as IXTLPrinter;

    private IRhinoPrinter RhinoPrinter => CurrentPrinter as IRhinoPrinter;

    private ISheetPrinter SheetPrinter => CurrentPrinter as ISheetPrinter;

    private IPrinterCommunication CommEnabledPrinter => CurrentPrinter as IPrinterCommunication;

    private bool IsCommEnabledPrinter => CurrentPrinter is IPrinterCommunication;

    /// <summary>
    /// Returns all the printers of the given type
    /// </summary>
    /// <typeparam name="T">
    /// The type of printer to retrieve
    /// </typeparam>
    /// <returns>
    /// Filtered enumerable collection based on the given type
    /// </returns>
    public IEnumerable<T> GetPrintersByType<T>() where T : IGenericPrinter<IConsumable>
    {
        // Filters by runtime type, so one entry can appear under several T values if it implements
        // several printer interfaces.
        return Printers.OfType<T>();
    }

    /// <summary>
    /// Gets the printer name from the UI thread
    /// </summary>
    /// <returns>
    /// The printer name if it is already secure, or the printer name blocked from the UI thread
    /// </returns>
    private string GetCurrentPrinterNameUiThread()
    {
        string printerName = string.Empty;
        // On a foreground thread such as the UI thread the name is read directly. A background
        // thread instead posts the read to the dispatcher and blocks until the callback signals.
        if (!Thread.CurrentThread.IsBackground)
        {
            printerName = _printer.PrinterName;
        }
        else
        {
            var reset = new AutoResetEvent(false);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                printerName = _printer.PrinterName;
                reset.Set();
            }));
            reset.WaitOne();
        }

        return printerName;
    }
    
    /// <summary>
    /// Handles the pre-connected event on a BackgroundWorker. The sync work runs off the calling
    /// thread, and the connected event follows in the completion handler.
    /// </summary>
    private void HandlePrePrinterConnected(IGenericPrinter<IConsumable> connectedPrinter) {
        if (connectedPrinter is null) return;

        // The IGenericPrinter object will be already connected right when this event is triggered.
        // Although before the printer is ready to process general commands (for initial setup), some
        //  setup must be done in the core libs.
        // The actual printer communication wrapper, however, is not obviously ready to accept the printer
        // at the given time.  Before the wrapper "IsConnected" property can be set to true, first the
        // core libs must "connect" to the printer.  The reason they use the equivalent of a "boolean"
        // flag to control this concept was due to ALL printers at the time being "connected" and active
        // in the core libs.  It was a decision made initially to simplify the logic which has stuck and
        // has just become more prevalent in this implementation.  With the change to temporarily synchronize
        // the core libs for the connected printer, that single flag became more clunky to add in concepts.
        // For now, only one printer is synced (or marked as "connected" in the core libs) while the
        // communication wrappers can be allocated to any of the wrappers.
        var worker = new BackgroundWorker();
        worker.DoWork += WorkerDoWork;
        worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
        worker.RunWorkerAsync(connectedPrinter);
    }

    /// <summary>
    /// Printers that need a lock go through the legacy sync. Others mark their communication
    /// library connected and sync by printer name. The printer is passed on unchanged as the
    /// result.
    /// </summary>
    private void WorkerDoWork(object sender, DoWorkEventArgs e) {
        var printer = e.Argument as IGenericPrinter<IConsumable>;
        if(printer is IPrinterCommunication printerCommunication) {
            if(printerCommunication.IsRequiredToLock) {
                Sync.SycToLegacyPrinter(printerCommunication);
            }
            else {
                printerCommunication.CommunicationLibrary.IsPrinterConnected = true;
                Sync.SycToPrinter(printer.PrinterName, true);
            }
        }
        e.Result = printer;
    }

    /// <summary>
    /// RunWorkerCompleted runs on the context that started the worker. Subscribers get
    /// PrinterConnectedEvent before its version is cached and the cache file is rewritten.
    /// </summary>
    private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
        var printer = e.Result as IGenericPrinter<IConsumable>;
        PrinterConnectedEvent.Publish(printer);
        UpdateCachedVersion(printer);
        SaveCachedVersions();
    }

    /// <summary>
    /// Looks the printer up again by name in Printers, so a name not in the list does nothing. For
    /// printers that don't need a lock, the connected flag is cleared first. The shared
    /// communication library is closed for every matched printer that has one.
    /// </summary>
    private void HandlePrinterDisconnected(IGenericPrinter<IConsumable> disconnectedPrinter) {
        var printerWrapper = GetPrinterByName( disconnectedPrinter.PrinterName ) as IPrinterCommunication;
        // Per the logic above at `HandlePrePrinterConnected`, because of the changes to the core libs, only one printer can be
        // "connected" at a time.  This is a very simple and straightforward way (by removing the lock) to prevent
        // multiple printers connected at any given time.
        if (printerWrapper is not null) {
            // Make sure to remove the lock key (only for XTT printers).
            if(!printerWrapper.IsRequiredToLock) {
                printerWrapper.CommunicationLibrary.IsPrinterConnected = false;
            }
            Sync.CloseCummunicationLibrary();
        }
    }
    
    /// <summary>
    /// Accepts only drivers known to PrinterInfoDictionary. XTT printers are accepted for any
    /// driver name, tape printers must be on the tape whitelist, roll printers on the label
    /// whitelist, and every other category is rejected.
    /// </summary>
    private bool ValidatePrinter(InstalledPrinter printer)
    {
        //. check if it is a printer that is in our supported printers list
        if (!PrinterInfoDictionary.Instance.TryGetValue(printer.DriverName, out var printerInfo))
            return false;
        var category = printerInfo.Category;

        if (category.HasFlag(PrinterCategory.XTTPrinter))
            return true;
        
        if (category.HasFlag(PrinterCategory.RhinoPrinter) || category.HasFlag(PrinterCategory.OriginalRhinoPrinter))
            return _whiteListedRhinoPrinters.Any( d => printer.DriverName.Equals( d ) );

        return category.HasFlag(PrinterCategory.RollPrinter) && _whiteListedLabelPrinters.Any(d => printer.DriverName.Equals(d));
    }

    /// <summary>
    /// Ignores printers that fail ValidatePrinter. The four handled statuses each defer their list
    /// work to the dispatcher, and any other status is only logged.
    /// </summary>
    private void HandleSpoolerStatusChanged(object sender, SpoolerStatusEventArgs args)
    {
        //Only Report on Printers we support.
        if (!ValidatePrinter(args.Printer))
            return;

        Logger.Info(
            "Printer Status for: " + args.Printer.Name + " changed to " + args.Status);

        switch (args.Status)
        {
            case EPrinterStatusChanged.Added:
                SpoolerMonitorPrinterAdded(args.Printer.Name);
                // Newly added printers are registered with the monitor so that later connect and
                // disconnect changes for them are reported.
                _spoolerMonitor.AddPrinterMonitor(args.Printer);
                break;

            case EPrinterStatusChanged.Deleted:
                SpoolerMonitorPrinterDeleted(args.Printer.Name);
                break;

            case EPrinterStatusChanged.Connected:
                SpoolerMonitorPrinterConnected(args.Printer.Name);
                break;

            case EPrinterStatusChanged.Disconnected:
                SpoolerMonitorPrinterDisconnected(args.Printer.Name);
                break;
        }
    }

    /// <summary>
    /// On the UI thread, lists the installed printers again and finds the one with this name. It
    /// clones the first template that accepts it, swaps out the placeholder of the same model and
    /// appends the new entry. If nothing matches, the list is left alone.
    /// </summary>
    private void SpoolerMonitorPrinterAdded(string printerName)
    {
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            var printers = new Printers(PrinterCategory.RollPrinter | PrinterCategory.RhinoPrinter |
                                        PrinterCategory.OriginalRhinoPrinter | PrinterCategory.XTTPrinter);
            IGenericPrinter<IConsumable> newPrinter = null;
            foreach (var printer in printers)
            {
                if (printer.Name.Equals(printerName))
                {
                    foreach (var supportedPrinter in PrinterTypes)
                    {
                        switch (printer)
                        {
                            // A break inside a case only leaves the switch. The check on
                            // newPrinter after it is what stops the template loop at the first
                            // match.
                            case DZPrinter when supportedPrinter is IXTLPrinterWithCommLib xtlPrinterWithCommLib &&
                                                xtlPrinterWithCommLib.IsPrinterTypeOf((IDYMODZPrinter)printer):
                            {
                                var xtlPrinter = (IXTLPrinterWithCommLib)((ICloneable)supportedPrinter).Clone();
                                xtlPrinter.Printer = (DZPrinter)printer;
                                newPrinter = xtlPrinter;
                                break;
                            }

                            case LabelWriterPrinter when supportedPrinter is IRollPrinter labelPrinterWithCommLib &&
                                                         labelPrinterWithCommLib.IsPrinterTypeOf((IDYMOLabelWriterPrinter)printer):
                            {
                                var labelPrinter = (IRollPrinter)((ICloneable)supportedPrinter).Clone();
                                labelPrinter.Printer = (LabelWriterPrinter)printer;
                                newPrinter = labelPrinter;
                                break;
                            }

                            case TapePrinter when supportedPrinter is IRhinoPrinter rhinoPrinter &&
                                                  rhinoPrinter.IsPrinterTypeOf((IDYMOTapePrinter)printer):
                            {
                                var newRhinoPrinter = (IRhinoPrinter)((ICloneable)supportedPrinter).Clone();
                                newRhinoPrinter.Printer = (TapePrinter)printer;
                                newPrinter = newRhinoPrinter;
                                break;
                            }
                        }

                        if (newPrinter != null)
                        {
                            Logger.Debug($"Created {supportedPrinter.PrinterModel}");
                            break;
                        }
                    }

                    // Stops the search after the first installed printer with a matching name,
                    // whether or not a template accepted it.
                    break;
                }
            }

            if (newPrinter != null)
            {
                //remove dummy printer
                IGenericPrinter<IConsumable> dummyPrinter = null;
                // The loop keeps the last matching placeholder, so with several placeholders of
                // one model only that last one is removed.
                foreach (var p in Printers)
                {
                    if (p.IsDummy && p.PrinterModel != null && p.PrinterModel.Equals(newPrinter.PrinterModel))
                        dummyPrinter = p;
                }
                if (dummyPrinter != null)
                {
                    Printers.Remove(dummyPrinter);
                    PrinterDeletedEvent.Publish(dummyPrinter);
                }
                
                //add new connected printer
                Printers.Add(newPrinter);
                PrinterAddedEvent.Publish(newPrinter);
                // The selection moves to the new printer only if the removed placeholder was the
                // current printer. The setter then runs on a BackgroundWorker thread instead of
                // the UI thread.
                if (dummyPrinter == null || !dummyPrinter.Equals(CurrentPrinter)) return;
                //change to connected printer
                var worker = new BackgroundWorker();
                worker.DoWork += AddedWorkerDoWork;
                worker.RunWorkerAsync(newPrinter);
            }
        }));
    }

    private void AddedWorkerDoWork(object sender, DoWorkEventArgs e)
    {
        CurrentPrinter = e.Argument as IGenericPrinter<IConsumable>;
    }

    /// <summary>
    /// On the UI thread, removes the first entry with this name and publishes the deletion.
    /// </summary>
    private void SpoolerMonitorPrinterDeleted(string printerName)
    {
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            var dzPrinters = new DZPrinters();
            IGenericPrinter<IConsumable> deletedPrinter = Printers.FirstOrDefault(o => o.PrinterName == printerName);
            if (deletedPrinter != null)
            {
                Printers.Remove(deletedPrinter);
                PrinterDeletedEvent.Publish(deletedPrinter);
                // If no other entry of the same model remains, a clone of the deleted entry is
                // added so the model still has an entry.
                var dummyPrinter =
                Printers.FirstOrDefault(o => o.PrinterModel == deletedPrinter.PrinterModel);
                if (dummyPrinter == null)
                {
                    dummyPrinter = (IGenericPrinter<IConsumable>)((ICloneable)deletedPrinter).Clone();
                    Printers.Add(dummyPrinter);
                    PrinterAddedEvent.Publish(dummyPrinter);
                }

                // A deleted current printer is replaced by the remaining same-model entry or the
                // clone, which publishes a printer change.
                if (deletedPrinter.Equals(CurrentPrinter)) CurrentPrinter = dummyPrinter;
            }
        }));
    }

    /// <summary>
    /// Marshals to the UI thread, resolves the name against Printers, and raises the pre-connected
    /// event so HandlePrePrinterConnected does the sync. Unknown names are ignored.
    /// </summary>
    private void SpoolerMonitorPrinterConnected(string printerName)
    {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IGenericPrinter<IConsumable> connectedPrinter = GetPrinterByName(printerName);
                if(connectedPrinter != null)
                    PrePrinterConnectedEvent.Publish(connectedPrinter);
            }));
    }
    
    /// <summary>
    /// Same marshaling for disconnects; the published event reaches HandlePrinterDisconnected.
    /// </summary>
    private void SpoolerMonitorPrinterDisconnected(string printerName)
    {
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
         {
             IGenericPrinter<IConsumable> disconnectedPrinter = GetPrinterByName(printerName);
             if (disconnectedPrinter != null)
                 PrinterDisconnectedEvent.Publish(disconnectedPrinter);
         }));
    }

    /// <summary>
    /// Helper method that finds a printer model from the dictionary of printers
    /// </summary>
    /// <param name="printerName">
    /// The printer name to retrieve
    /// </param>
    /// <returns>
    /// The matching printer or null if it wasn't found
    /// </returns>
    public IGenericPrinter<IConsumable> GetPrinterByName(string printerName)
    {
        // Uses exact, case-sensitive name equality and returns the first match, or null if no
        // entry has this name.
        return Printers.FirstOrDefault(type => type.PrinterName.Equals(printerName));
    }

    #endregion

    /// <summary>
    /// The getter builds new default options on each read and the setter discards its value, so
    /// nothing is stored here.
    /// </summary>
    public PrintOptions CurrentPrintOptions
    {
        get { return new PrintOptions(); }
        set { }
    }

    /// <summary>
    /// Picks a printer suited to the consumable, testing the cases in order. Inside each family, a
    /// connected printer is preferred, since sorting descending on a boolean puts true first. A
    /// null result keeps the current printer.
    /// </summary>
    public void SetPrinterForCassette(IConsumable sku)
    {
        IGenericPrinter<IConsumable> selectedPrinter;
        switch (sku)
        {
            // Roll-platform DZ consumables always select a roll printer. First throws if no roll
            // printer entry exists.
            case IDZConsumable dz when dz.CassettePlatform == ECassettePlatform.Roll:
                selectedPrinter = GetPrintersByType<IRollPrinter>().OrderByDescending(p => p.IsConnected).First();
                break;
            // While a tape printer is selected, DZ consumables stay on tape printers whose
            // compatible list accepts the SKU.
            case IDZConsumable dz when CurrentPrinter is IRhinoPrinter:
                selectedPrinter = GetPrintersByType<IRhinoPrinter>()
                    .ToList()
                    .Where(x => x.CompatibleConsumables.IsSKUCompatible(sku.SKU))
                    .OrderByDescending(x => x.IsConnected)
                    .FirstOrDefault();
                break;
            // Switches to the widest compatible XTL printer when the current one is not XTL or is
            // too narrow. For example, a 12 wide printer with a 24 wide cassette switches, and a
            // 24 wide printer with a 12 wide cassette falls to the default and stays.
            case IDZConsumable dz when CurrentPrinter is not IXTLPrinter || XtlPrinter.MaxTapeWidth < dz.CassetteWidth:
                selectedPrinter = GetPrintersByType<IXTLPrinter>()
                    .ToList()
                    .Where(p => p.CompatibleConsumables.IsSKUCompatible(sku.SKU))
                    .OrderByDescending(p => p.MaxTapeWidth).ThenByDescending(p => p.IsConnected)
                    .FirstOrDefault();
                break;
            case ISheetConsumable:
                selectedPrinter = GetPrintersByType<ISheetPrinter>().FirstOrDefault();
                break;
            default:
                selectedPrinter = CurrentPrinter;
                break;
        }

        // The setter ignores an unchanged printer, so the default case publishes nothing.
        CurrentPrinter = selectedPrinter ?? CurrentPrinter;
    }

    public bool CheckCassetteMismatch(List<PrinterStatusItem> lstPrintStatus)
    {
        return _printerStatusHelper.CheckCassetteMismatch( lstPrintStatus, IsCommEnabledPrinter, CommEnabledPrinter );
    }
    
    public bool CheckPrintJobCassetteCompatibility()
    {
        // Delegates only to cache-capable strategies; any other strategy makes this throw
        // NotImplementedException.
        return CurrentStrategy is ISupportsPrintJobCache printJobPrintingStrategy
            ? printJobPrintingStrategy.CheckPrintJobCassetteCompatibility()
            : throw new NotImplementedException(
                "Current Printer does not support the method CheckPrintJobCassetteCompatibility");
    }
    
    /// <summary>
    /// Presents the print options.
    /// If Disconnected, The user can setup the print offline, and then when connected
    /// Can then "print"
    /// </summary>
    public void ShowPrintOptions()
    {
        // Floating editor windows are closed before a modal dialog opens.
        LabelEditFrameMediator.Instance.CloseAllOverflows();
        LabelEditFrameMediator.Instance.CloseFormattingBarWindow(false);

        // De-risk exception handling
        List< PrinterStatusItem > lstPrintStatus = new List< PrinterStatusItem >();
        // The status list stays empty for printers without a communication library, so the later
        // mismatch check and reset get no errors from them.
        if( IsCommEnabledPrinter && CommEnabledPrinter.CommunicationLibrary != null )
            lstPrintStatus = CommEnabledPrinter.CommunicationLibrary.GetFilteredPrinterErrorStatus();

        // The error section is shown whenever the data service reports at least one invalid row.
        if ( ( DataService.ListOfInvalidRows != null ) && ( DataService.ListOfInvalidRows.Count > 0 ) )
            PrintDialogueVM.ErrorSectionVisible = Visibility.Visible;
        else
            PrintDialogueVM.ErrorSectionVisible = Visibility.Collapsed;
        
        // The mismatch dialog is shown only for a connected printer whose library reports a
        // mismatch. If the user confirms, the print dialog opens with reset defaults. Either way
        // the method returns and skips the normal path.
        if (CurrentPrinter.IsConnected)
        {
            if(CommEnabledPrinter?.CommunicationLibrary != null)
                if (CheckCassetteMismatch(lstPrintStatus))
                {
                    CartridgeMismatchVM.FetchPrinterStatus = lstPrintStatus;
                    if (InteractionService.ShowDialogWindow(CartridgeMismatchVM) == true)
                    {
                        PrintDialogueVM.ResetToDefaults(lstPrintStatus);
                        OpenPrintDialogue(false);
                    }
                    return;
                }
        }
        // Normal path, also used for offline printers, so print settings can be prepared before
        // connecting.
        PrintDialogueVM.ResetToDefaults(lstPrintStatus);
        OpenPrintDialogue(false);
    }

    public void OpenPrintDialogue(bool? showPrintOpt)
    {
        // The multi-label flag is set only for the lifetime of the modal dialog and cleared after
        // it closes.
        PrintRangeHelper.isMultiLabelEditor = LabelTypeService.CurrentLabelType.SupportsMultiLabel;
        if (CurrentPrinter is ISheetPrinter)
        {
            PrintRangeHelper.ShowSheetRange = true;
        }
        // The incoming argument is replaced by the dialog result, so its passed value has no
        // effect.
        showPrintOpt = InteractionService.ShowDialogWindow(PrintDialogueVM);
        PrintRangeHelper.isMultiLabelEditor = false;
        // The view model is disposed only when the dialog result is false, not when it is null or
        // true.
        if (showPrintOpt == false) PrintDialogueVM.Dispose();
    }
    
    /// <summary>
    /// Caches the version and device ID only for connected, selected printers that don't need a
    /// lock. It upserts by printer name, and a null version string leaves the cache unchanged. It
    /// does not write the file; callers follow with SaveCachedVersions.
    /// </summary>
    private void UpdateCachedVersion( IGenericPrinter<IConsumable> printer )
    {
        // We don't need to cache what we can do fresh in a few moments
        if( printer is not IPrinterCommunication printerWrapper || printerWrapper.IsRequiredToLock )
            return;
        if (!printer.IsConnected)
            return;
        if (!printerWrapper.CommunicationLibrary.IsSelectedPrinter)
            return;
        printerWrapper.CommunicationLibrary.GetVersions( out _, out _, out _, out _, out var versionString );
        var devId = printerWrapper.CommunicationLibrary.GetDeviceID();
        Version version;
        if (versionString == null)
            return;
        if (_cachedVersions.ContainsKey(printer.PrinterName))
        {
            version = new Version(versionString);
            _cachedVersions[printer.PrinterName] = new Tuple<Version, string>(version, devId);
        }
        else
        {
            version = new Version(versionString);
            _cachedVersions.Add(printer.PrinterName, new Tuple<Version, string>(version, devId));
        }
    }

    /// <summary>
    /// Creates the folder if needed, then overwrites the whole cache file with the current
    /// dictionary. IO errors are ignored and the in-memory cache stays valid.
    /// </summary>
    private void SaveCachedVersions()
    {
        // Store Printer Cache File.
        var localFolder = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData );
        var printerFileCachePath = Path.Combine( localFolder, PrintersCachePath );
        var directoryPath = Path.GetDirectoryName( printerFileCachePath );
        if (!Directory.Exists(directoryPath))
            Directory.CreateDirectory( directoryPath );

        try
        {
            using FileStream createStream = File.Create( printerFileCachePath );
            JsonSerializer.Serialize( createStream, _cachedVersions );
        }
        catch ( IOException )
        {
        }
    }
    
    /// <summary>
    /// Retrieve a valid device id from either the cached printer version or the actual printer.
    /// </summary>
    /// <returns></returns>
    public string GetCachedDeviceID()
    {
        // Returns the cached device ID for the current printer by name. When nothing is cached, it
        // queries only connected printers that need a lock. A non-empty answer is cached with a
        // fixed version and saved at once. Otherwise, or if the query throws, the result is an
        // empty string.
        var deviceId = string.Empty;
        if (_cachedVersions.TryGetValue(CurrentPrinter.PrinterName, out var cachedItems))
        {
            deviceId = cachedItems.Item2;
        }
        else
        {
            try
            {
                if (string.IsNullOrEmpty(deviceId))
                {
                    if (CurrentPrinter is IPrinterCommunication printerCommunication
                        && CurrentPrinter.IsConnected
                        && printerCommunication.IsRequiredToLock)
                    {
                        deviceId = printerCommunication.CommunicationLibrary.GetDeviceID();

                        if (!string.IsNullOrEmpty(deviceId))
                        {
                            // Stores a fixed version next to the fresh ID, so GetPrinterVersion
                            // will return this value from the cache for this printer.
                            var version = new Version("0.17");
                            _cachedVersions[CurrentPrinter.PrinterName] = new Tuple<Version, string>(version, deviceId);
                            SaveCachedVersions();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        return deviceId;
    }
}
