/*
 * Adapts a printer communication library to the application's printer interfaces. File, status,
 * update and maintenance calls are forwarded to CommLibrary. Most wrappers log a PrinterException
 * and return a fallback, while a FileManagementException is logged and rethrown. Cassette,
 * battery/power and disk-space values are cached behind the flags UpdateCassette, UpdateBattery
 * and StaleMemory; device events and file operations set these flags so the next property read
 * queries the device again. Library events are turned into aggregator events only while the
 * printer is both selected and connected, and the IsSelectedPrinter and IsPrinterConnected setters
 * open or close the library connection accordingly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Printer.Communication.Base;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Printer.Communication.Base.Enums;
using TapeCutMode = DYMO.Printer.Communication.Base.Enums.TapeCutMode;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.Common;

namespace DYMO.Rhino.Common.Printers.PrinterCommunication
{
  /// <summary>
  /// Instances start unsubscribed. Device events flow and the connection opens only once both
  /// IsPrinterConnected and IsSelectedPrinter are true, in either order: connected first does
  /// nothing until selected, and selected first only closes and unsubscribes until connected is
  /// set.
  /// </summary>
  public class PhysicalPrinterCommStrategy: IPrinterCommunicationAdapter, ILegacyPrinterComAdapter
  {
    /// <summary>
    /// Token returned by the aggregator's Subscribe, kept so UnSubscribeToEvents can remove exactly
    /// that subscription.
    /// </summary>
    private object _printerConnectedEventTicket;
    /// <summary>
    /// Sentinel for a library path not yet fetched; the library path getters compare against it
    /// with string equality and refetch while it remains.
    /// </summary>
    private const string VALUENOTSET = "ValueNotSet";
    /// <summary>
    /// Last cassette identifier read from the device; null until the first successful read, which
    /// forces a device query in InsertedCassette.
    /// </summary>
    private string _cachedPrinterId;
    /// <summary>
    /// Filled together with the three status fields below by UpdateAllBatteryStatuses, and returned
    /// by the getters while UpdateBattery is false.
    /// </summary>
    private int _batteryPercentage;
    private bool _isSelectedPrinter;
    private bool _isPrinterConnected;
    /// <summary>
    /// Disk-space figures in KB, both written by one GetDiskSpaceKb call made from either space
    /// getter.
    /// </summary>
    private ulong _freeSpace;
    private ulong _usedSpace;

    /// <summary>
    /// Services are resolved lazily from the service locator; the event service is first used in
    /// the constructor, the others on first access to their wrapper properties.
    /// </summary>
    private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
    private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
    private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
      private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();

    /// <summary>
    /// Start as Unknown until a battery refresh or a status event assigns them; charging and
    /// external power are also set directly by HandlePrinterStatusChanged.
    /// </summary>
    private EBatteryStatus _batteryStatus = EBatteryStatus.Unknown;
    private EChargingStatus _chargingStatus = EChargingStatus.Unknown;
    private EExternalPowerSupplyStatus _externalPowerStatus = EExternalPowerSupplyStatus.Unknown;

    private IDYMOEventService EventAggregator => _eventAggregator.Value;

    private ILabelTypeService LabelTypeService => _labelTypeService.Value;

    private IPrinterService PrinterService => _printerService.Value;

      private IDYMOLogging Logger => _logger.Value;

    /// <summary>
    /// Cache flags: when true, the next read of the related property queries the device, and a
    /// successful refresh clears the flag. ResetCaches sets all three; UnSubscribeToEvents clears
    /// all three.
    /// </summary>
    private bool StaleMemory { get; set; }

    private bool UpdateCassette { get; set; }

    private bool UpdateBattery { get; set; }

    /// <summary>
    /// Called when subscribing, so values cached during an earlier connection are not served after
    /// reopening.
    /// </summary>
    private void ResetCaches()
    {
      StaleMemory = true;
      UpdateCassette = true;
      UpdateBattery = true;
    }

    /// <summary>
    /// Inclusive upper bounds in percent used by BatteryChargedLevel; CriticallyLow is declared
    /// last but checked first, and percentages above Medium map to Full.
    /// </summary>
    private enum EDefaultPrinterChargedThreshold
    {
      None = 0,
      Low = 33,
      Medium = 66,
      High = 100,
      CriticallyLow = 10
    }

    /// <summary>
    /// Printer-side folder paths, each fetched once on first use through its property; a failed
    /// fetch leaves the sentinel so the next access retries.
    /// </summary>
    protected string _jobFileLibrary = VALUENOTSET;
    protected string _imageLibrary = VALUENOTSET;
    protected string _templateLibrary = VALUENOTSET;
    protected string _updateLibrary = VALUENOTSET;

    /// <summary>
    /// Extensions accepted by JobFiles, supplied by the label type service.
    /// </summary>
    private List<string> JobFileExtensions => LabelTypeService.JobFileExtensions;

      /// <summary>
      /// Only stores the library and cassette catalogue and looks up event instances; subscribing
      /// and opening are left to the selected/connected setters.
      /// </summary>
      public PhysicalPrinterCommStrategy(IRhinoCommunication commLibrary, PrinterPapers<DZConsumable> cassettes)
    {
      CommLibrary = commLibrary;
      Cassettes = cassettes;
      //Get refernces to all the events
      InsertedCassetteChangedEvent = EventAggregator.GetEvent<InsertedCassetteChangedEvent>();
      BatteryChargedPercentageChangedEvent = EventAggregator.GetEvent<BatteryChargedPercentageChangedEvent>();
      PrinterStatusChangedEvent = EventAggregator.GetEvent<PrinterStatusChangedEvent>();
      PrintingInterruptEvent = EventAggregator.GetEvent<PrintingInterruptEvent>();
      PrinterConnectedEvent = EventAggregator.GetEvent<PrinterConnectedEvent>();
      ChargingStatusChangedEvent = EventAggregator.GetEvent<ChargingStatusChangedEvent>();

      PowerStatusChangedEvent = EventAggregator.GetEvent<PowerStatusChangedEvent>();
      CassetteDoorStatusChangedEvent = EventAggregator.GetEvent<CassetteDoorStatusChangedEvent>();
      CassettePresenceStatusChangedEvent = EventAggregator.GetEvent<CassettePresenceStatusChangedEvent>();
      PrintHeadTemperatureStatusChangedEvent = EventAggregator.GetEvent<PrintHeadTemperatureStatusChangedEvent>();
      LabelStatusChangedEvent = EventAggregator.GetEvent<LabelStatusChangedEvent>();
      CutterStatusChangedEvent = EventAggregator.GetEvent<CutterStatusChangedEvent>();
      CassetteMemoryStatusChangedEvent = EventAggregator.GetEvent<CassetteMemoryStatusChangedEvent>();
      PrintStatusChangedEvent = EventAggregator.GetEvent<PrintStatusChangedEvent>();
      ExternalPowerSupplyStatusChangedEvent = EventAggregator.GetEvent<ExternalPowerSupplyStatusChangedEvent>();
      BatteryStatusChangedEvent = EventAggregator.GetEvent<BatteryStatusChangedEvent>();
      PrinterMemoryChangedEvent = EventAggregator.GetEvent<PrinterMemoryChangedEvent>();
    }

    //Events from the CommLibrary to handle
    private InsertedCassetteChangedEvent InsertedCassetteChangedEvent { get; }
    private BatteryChargedPercentageChangedEvent BatteryChargedPercentageChangedEvent { get; }
    private PrinterStatusChangedEvent PrinterStatusChangedEvent { get; }
    private PrintingInterruptEvent PrintingInterruptEvent { get; }
    private PrinterConnectedEvent PrinterConnectedEvent { get; }
    private ChargingStatusChangedEvent ChargingStatusChangedEvent { get; }
    
    private PowerStatusChangedEvent PowerStatusChangedEvent { get; }
    private CassetteDoorStatusChangedEvent CassetteDoorStatusChangedEvent { get; }
    private CassettePresenceStatusChangedEvent CassettePresenceStatusChangedEvent { get; }
    private PrintHeadTemperatureStatusChangedEvent PrintHeadTemperatureStatusChangedEvent { get; }
    private LabelStatusChangedEvent LabelStatusChangedEvent { get; }
    private CutterStatusChangedEvent CutterStatusChangedEvent { get; }
    private CassetteMemoryStatusChangedEvent CassetteMemoryStatusChangedEvent { get; }
    private PrintStatusChangedEvent PrintStatusChangedEvent { get; }
    private ExternalPowerSupplyStatusChangedEvent ExternalPowerSupplyStatusChangedEvent { get; }
    private BatteryStatusChangedEvent BatteryStatusChangedEvent { get; }
    /// <summary>
    /// Unlike the other event properties this one is public; PutFile and DeleteFile publish the
    /// file type through it.
    /// </summary>
    public PrinterMemoryChangedEvent PrinterMemoryChangedEvent { get; }

    /// <summary>
    /// Resets the caches first, then attaches one aggregator handler and six library handlers.
    /// Calling it twice without UnSubscribeToEvents attaches each library handler twice, since +=
    /// adds another delegate.
    /// </summary>
    protected void SubscribeToEvents()
    {
      ResetCaches();

      _printerConnectedEventTicket = PrinterConnectedEvent.Subscribe(HandlePrinterConnected);
      CommLibrary.OnCassetteIdentifierChanged += HandleCassetteIdentifierChanged;
      CommLibrary.OnBatteryChargedPercentageChanged += HandleBatteryChargedPercentageChanged;
      CommLibrary.OnBatteryStatusChanged += HandleBatteryStatusChanged;
      CommLibrary.OnPrinterException += HandlePrinterException;
      CommLibrary.OnPrinterStatusChanged += HandlePrinterStatusChanged;
      CommLibrary.OnPrintInterrupt += HandlePrintInterrupt;


    }

    /// <summary>
    /// Clearing the flags stops the battery, memory and cassette getters from querying the closed
    /// device, except InsertedCassette while no identifier is cached. Then every handler
    /// SubscribeToEvents attached is detached.
    /// </summary>
    protected void UnSubscribeToEvents()
    {
      StaleMemory = false;
      UpdateCassette = false;
      UpdateBattery = false;

      PrinterConnectedEvent.Unsubscribe(_printerConnectedEventTicket);
      CommLibrary.OnCassetteIdentifierChanged -= HandleCassetteIdentifierChanged;
      CommLibrary.OnBatteryChargedPercentageChanged -= HandleBatteryChargedPercentageChanged;
      CommLibrary.OnBatteryStatusChanged -= HandleBatteryStatusChanged;
      CommLibrary.OnPrinterException -= HandlePrinterException;
      CommLibrary.OnPrinterStatusChanged -= HandlePrinterStatusChanged;
      CommLibrary.OnPrintInterrupt -= HandlePrintInterrupt;
    }

    /// <summary>
    /// UpdateCassette is set before InsertedCassette is read so the getter asks the device for the
    /// new identifier instead of returning the cached one; the cassette handler below keeps the
    /// same order.
    /// </summary>
    private void HandlePrinterConnected(IGenericPrinter<IConsumable> printer)
    {
      UpdateCassette = true;
      InsertedCassetteChangedEvent.Publish(InsertedCassette);
    }

    protected void HandleCassetteIdentifierChanged(object sender, EventArgs args)
    {
      UpdateCassette = true;
      InsertedCassetteChangedEvent.Publish(InsertedCassette);
    }

    /// <summary>
    /// Reading BatteryChargedPercentage after setting the flag refreshes all four battery/power
    /// values in one pass, so the published percentage is fresh.
    /// </summary>
    protected void HandleBatteryChargedPercentageChanged(object sender, EventArgs args)
    {
      UpdateBattery = true;
      BatteryChargedPercentageChangedEvent.Publish(BatteryChargedPercentage);
    }

    /// <summary>
    /// The status change is reported as the charging status, read through the getter so the flag
    /// just set triggers a full battery refresh first.
    /// </summary>
    protected void HandleBatteryStatusChanged(object sender, EventArgs args)
    {
      UpdateBattery = true;
      ChargingStatusChangedEvent.Publish(ChargingStatus);
    }

    protected void HandlePrinterException(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// An empty list publishes nothing. Otherwise the whole list is published first, then each item
    /// goes to its own typed event by casting EnumValue to that item's enum; kinds with no case get
    /// only the list event.
    /// </summary>
    protected void HandlePrinterStatusChanged(object sender, PrinterStatusEventArgs args)
    {
      if (args.StatusList.Count == 0)
      {
        return;
      }

      PrinterStatusChangedEvent.Publish(args.StatusList);

      foreach (PrinterStatusItem printerStatus in args.StatusList)
      {
        switch (printerStatus.StatusItem)
        {
          case EPrintStatusItem.Power:
            PowerStatusChangedEvent.Publish((EPowerStatus)printerStatus.EnumValue);
            break;
          case EPrintStatusItem.CassetteDoor:
            CassetteDoorStatusChangedEvent.Publish((ECassetteDoorStatus)printerStatus.EnumValue);
            break;
          case EPrintStatusItem.CassettePresence:
            // Marks the cassette stale whatever the presence value, so the next InsertedCassette
            // read asks the device.
            UpdateCassette = true;
            if (printerStatus.Equals(ECassettePresence.NoCassetteDetected))
            {
              InsertedCassetteChangedEvent.Publish(InsertedCassette);
            }
            CassettePresenceStatusChangedEvent.Publish((ECassettePresence)printerStatus.EnumValue);
            break;
          case EPrintStatusItem.PrintHead:
            PrintHeadTemperatureStatusChangedEvent.Publish((EPrintHeadTemperature)printerStatus.EnumValue);
            break;
          case EPrintStatusItem.Cutter:
            CutterStatusChangedEvent.Publish((ECutterStatus)printerStatus.EnumValue);
            break;
          case EPrintStatusItem.LabelStatus:
            LabelStatusChangedEvent.Publish((ELabelStatus)printerStatus.EnumValue);
            break;
          case EPrintStatusItem.CassetteMemory:
            CassetteMemoryStatusChangedEvent.Publish((ECassetteMemoryStatus)printerStatus.EnumValue);
            break;
          case EPrintStatusItem.PrintStatus:
            PrintStatusChangedEvent.Publish((EPrintStatus)printerStatus.EnumValue);
            break;
          case EPrintStatusItem.ExternalPowerStatus:
            // External power and charging values are cached straight from the item rather than by
            // flagging a refresh, so their getters return them without a device query unless
            // UpdateBattery is already set.
            _externalPowerStatus = (EExternalPowerSupplyStatus)printerStatus.EnumValue;
            ExternalPowerSupplyStatusChangedEvent.Publish((EExternalPowerSupplyStatus)printerStatus.EnumValue);
            break;
          case EPrintStatusItem.BatteryStatus:
            // Battery status items refresh through the flag: reading BatteryChargedPercentage
            // queries all battery values before either event goes out.
            UpdateBattery = true;
            BatteryChargedPercentageChangedEvent.Publish(BatteryChargedPercentage);
            BatteryStatusChangedEvent.Publish((EBatteryStatus)printerStatus.EnumValue);
            break;
          case EPrintStatusItem.ChargingStatus:
            _chargingStatus = (EChargingStatus)printerStatus.EnumValue;
            ChargingStatusChangedEvent.Publish((EChargingStatus)printerStatus.EnumValue);
            break;
        }
      }
    }

    protected void HandlePrintInterrupt(object sender, PrintInterruptEventArgs args)
    {
      PrintingInterruptEvent.Publish(args);
    }

    /// <summary>
    /// Set in the constructor; every device operation in this class goes through it.
    /// </summary>
    protected IRhinoCommunication CommLibrary { get; set; }

    ///////////////////////// loader Methood definition start //////////////////////////    
    public void GetVersions(out string osVersion, out string fwVersion, out string appVersion, out string mwVersion, out string overallVersion)
    {
      // Any exception, not only PrinterException, puts the same fallback string in all five
      // outputs, so every out value is assigned either way.
      try
      {
        CommLibrary.GetVersions(out osVersion, out fwVersion, out appVersion, out mwVersion, out overallVersion);
      }
      catch
      {
        osVersion = fwVersion = appVersion = mwVersion = overallVersion = "1.0";
      }
    }

    /// <summary>
    /// gets a file on the printer
    /// does not change the printer memory stats
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="sourceFileName"></param>
    /// <param name="destinationFileFullPath"></param>
    /// <returns></returns>
    public string GetFile(EPrinterFileType eType, string sourceFileName, string destinationFileFullPath)
    {
      string correctPath = "";

      try
      {
        // Builds the printer-side path from the type's library folder and the separator that
        // folder already contains; a type with no case in GetCorrectPath yields an empty folder
        // and so a path of "/" plus the file name.
        string libraryPath = GetCorrectPath(eType);
        string fileToGetWithPath = libraryPath + GetPathSeparator(libraryPath) + sourceFileName;
        // Returns the path the library reports; after a caught PrinterException the initial value
        // of correctPath is returned.
        correctPath = CommLibrary.GetFile(fileToGetWithPath, destinationFileFullPath);
      }
      catch (FileManagementException fme)
      {
        Logger.Exception(fme);
        throw;
      }
      catch (PrinterException ex)
      {
        Logger.Exception(ex);
      }

      return correctPath;
    }

    /// <summary>
    /// puts a file on the printer
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="sourceFullPath"></param>
    /// <param name="printerFileName">file name without path</param>
    /// <returns></returns>
    public string PutFile(EPrinterFileType eType, string sourceFullPath, string printerFileName)
    {
      string correctPath = "";

      try
      {
        string s = GetCorrectPath(eType);
        string fileToPutWithPath = s + GetPathSeparator(s) + printerFileName;
        correctPath = CommLibrary.PutFile(sourceFullPath, fileToPutWithPath);
        // Disk figures are marked stale only after a successful transfer, so the next FreeSpaceKB
        // or UsedSpaceKB read refetches.
        StaleMemory = true;
      }
      catch (FileManagementException fme)
      {
        Logger.Exception(fme);
        throw;
      }
      catch (PrinterException ex)
      {
        Logger.Exception(ex);
      }

      // Published after the try block, so listeners hear of a memory change even when a
      // PrinterException was logged and nothing was stored.
      PrinterMemoryChangedEvent.Publish(eType);

      return correctPath;
    }

    /// <summary>
    /// removes the file
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="printerFileName"></param>
    public void DeleteFile(EPrinterFileType eType, string printerFileName)
    {
      try
      {
        string correctPath = GetCorrectPath(eType);
        string fileToDeleteWithPath = correctPath + GetPathSeparator(correctPath) + printerFileName;
        // Unlike PutFile, the memory-changed event is raised only when the delete call returns
        // normally.
        CommLibrary.DeleteFile(fileToDeleteWithPath);
        StaleMemory = true;
        PrinterMemoryChangedEvent.Publish(eType);
      }
      catch (FileManagementException fme)
      {
        Logger.Exception(fme);
        throw;
      }
      catch (PrinterException ex)
      {
        Logger.Exception(ex);
      }
    }

    /// <summary>
    /// A PrinterException yields an empty list, so a device error looks to the caller like no
    /// status items.
    /// </summary>
    public List<PrinterStatusItem> GetPrinterStatus()
    {
      try
      {
        return CommLibrary.GetPrinterStatus();
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
        return new List<PrinterStatusItem>();
      }
    }

    public List<PrinterStatusItem> GetFilteredPrinterErrorStatus()
    {
      try
      {
        return CommLibrary.GetFilteredPrinterErrorStatus();
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
        return new List<PrinterStatusItem>();
      }
    }

    /// <summary>
    /// These commands are forwarded unchanged, and a PrinterException is only logged, so the caller
    /// gets no signal that the command did not run.
    /// </summary>
    public void ResumePrinting()
    {
      try
      {
        CommLibrary.ResumePrinting();
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
      }
    }

    public void ClearErrors()
    {
      try
      {
        CommLibrary.ClearErrors();
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
      }
    }
    public void FeedForward()
    {
      try
      {
        CommLibrary.FeedForward();
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
      }
    }

    public void CutLabel()
    {
      try
      {
        CommLibrary.CutLabel();
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
      }
    }

    /// <summary>
    /// A null mode is passed to the library as-is.
    /// </summary>
    public void SetCutterMode(TapeCutMode? mode)
    {
      try
      {
        CommLibrary.SetCutterMode(mode);
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
      }
    }

    /// <summary>
    /// applies the firmware update at the source path 
    /// </summary>
    /// <param name="updateSourcePath"></param>
    public bool ApplyUpdate(string updateSourcePath)
    {
      // The result starts true and turns false only when the library throws PrinterException;
      // other exception types propagate.
      bool result = true;
      try
      {
        CommLibrary.ApplyUpdate(updateSourcePath);
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
        result = false;
      }
      return result;
    }

    /// <summary>
    /// Applies paths in list order and stops at the first PrinterException; updates before it stay
    /// applied and the result is false. An empty list applies nothing and returns true.
    /// </summary>
    public bool ApplyUpdates(List<string> updateSourcePaths)
    {
      bool result = true;
      try
      {
        foreach (string updateSource in updateSourcePaths)
        {
          CommLibrary.ApplyUpdate(updateSource);
        }
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
        result = false;
      }

      return result;
    }

    public void Reboot()
    {
      try
      {
        CommLibrary.Reboot();
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
      }
    }

    /// <summary>
    /// On PrinterException the initial identifier value is returned.
    /// </summary>
    public string GetDeviceID()
    {
      string deviceId = "";
      try
      {
        deviceId = CommLibrary.GetDeviceId();
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
      }

      return deviceId;
    }

    ///////////////////////// Loader Method Definitions end //////////////////////////


    public DZConsumable InsertedCassette
    {
      // Queries the device only when no identifier is cached or UpdateCassette is set, then
      // returns the first catalogue entry with an equal SKU, or null when none matches or the
      // query throws. A failed query leaves the flag set, so the next read retries.
      get
      {
        try
        {
          string cassetteIdentifier = _cachedPrinterId;
          if (_cachedPrinterId == null || UpdateCassette)
          {
            cassetteIdentifier = CommLibrary.GetCassetteIdentifier();
            _cachedPrinterId = cassetteIdentifier;
            UpdateCassette = false;
          }
          return Cassettes.FirstOrDefault(c => c.SKU == cassetteIdentifier);
        }
        catch (PrinterException ex)
        {
            Logger.Exception(ex);
        }

        return null;
      }
    }

    public bool IsCassetteDetectionSupported => true;

    /// <summary>
    /// Clears UpdateBattery only if all four reads succeed; a failure partway leaves earlier fields
    /// updated, later ones old, and the flag set so the next getter retries.
    /// </summary>
    private void UpdateAllBatteryStatuses()
    {
      try
      {
        _batteryPercentage = CommLibrary.GetBatteryChargedPercentage();
        _batteryStatus = CommLibrary.GetBatteryStatus();
        _chargingStatus = CommLibrary.GetChargingStatus();
        _externalPowerStatus = CommLibrary.GetExternalPowerStatus();
        UpdateBattery = false;
      }
      catch (PrinterException ex)
      {
          Logger.Exception(ex);
      }
    }

    /// <summary>
    /// Each of the four battery getters refreshes every cached value when UpdateBattery is set and
    /// then returns its own field, so reading one clears the flag for the others.
    /// </summary>
    public int BatteryChargedPercentage
    {
      get
      {
        try
        {
          if (UpdateBattery)
          {
            UpdateAllBatteryStatuses();
          }
        }
        catch (PrinterException ex)
        {
            Logger.Exception(ex);
        }

        return _batteryPercentage;
      }
    }

    public EBatteryStatus BatteryStatus
    {
      get
      {
        try
        {
          if (UpdateBattery)
          {
            UpdateAllBatteryStatuses();
          }
        }
        catch (PrinterException ex)
        {
            Logger.Exception(ex);
        }

        return _batteryStatus;
      }
    }

    public EChargingStatus ChargingStatus
    {
      get
      {
        try
        {
          if (UpdateBattery)
          {
            UpdateAllBatteryStatuses();
          }
        }
        catch (PrinterException ex)
        {
            Logger.Exception(ex);
        }

        return _chargingStatus;
      }
    }

    public EExternalPowerSupplyStatus ExternalPowerStatus
    {
      get
      {
        try
        {
          if (UpdateBattery)
          {
            UpdateAllBatteryStatuses();
          }
        }
        catch (PrinterException ex)
        {
            Logger.Exception(ex);
        }

        return _externalPowerStatus;
      }
    }

    /// <summary>
    /// Worked cases: 0 gives None, 7 gives CriticallyLow, 33 gives Low, 50 gives Medium and 80
    /// stays Full. Reading the percentage may trigger a device refresh.
    /// </summary>
    public virtual EBatteryChargedLevel BatteryChargedLevel
    {
      get
      {
        var batteryLevel = EBatteryChargedLevel.Full;

        var percentage = BatteryChargedPercentage;

        if (percentage == 0)
        {
          batteryLevel = EBatteryChargedLevel.None;
        }
        else if (percentage <= (int)EDefaultPrinterChargedThreshold.CriticallyLow)
        {
          batteryLevel = EBatteryChargedLevel.CriticallyLow;
        }
        else if (percentage <= (int)EDefaultPrinterChargedThreshold.Low)
        {
          batteryLevel = EBatteryChargedLevel.Low;
        }
        else if (percentage <= (int)EDefaultPrinterChargedThreshold.Medium)
        {
          batteryLevel = EBatteryChargedLevel.Medium;
        }

        return batteryLevel;

      }
    }

    /// <summary>
    /// Only a real change acts. Becoming selected while connected subscribes, opens the library on
    /// the current printer name and announces the cassette; any other change closes the library and
    /// unsubscribes. If opening fails, handlers are detached again.
    /// </summary>
    public bool IsSelectedPrinter
    {
      get { return _isSelectedPrinter; }
      set
      {
        if (value != _isSelectedPrinter)
        {
          _isSelectedPrinter = value;
          if (_isSelectedPrinter && _isPrinterConnected)
          {
            try
            {
              SubscribeToEvents();
              ResetCaches();
              CommLibrary.Open(GetCurrentPrinterNameUIThread(), false);
              UpdateCassette = true;
              // Announces the cassette for the newly opened connection, read from the device
              // because UpdateCassette was just set.
              InsertedCassetteChangedEvent.Publish(InsertedCassette);
            }
            catch (PrinterException ex)
            {
                Logger.Exception(ex);
              UnSubscribeToEvents();
            }
          }
          else
          {
            try
            {
              CommLibrary.Close();
              UnSubscribeToEvents();
            }
            catch (PrinterException ex)
            {
                Logger.Exception(ex);
            }
          }
        }
      }
    }

    /// <summary>
    /// Stores the value every time, but opens or closes only when the printer is selected and the
    /// value changed; unlike IsSelectedPrinter it does not announce the cassette after opening.
    /// </summary>
    public bool IsPrinterConnected
    {
      get { return _isPrinterConnected; }
      set
      {
        bool connectionChanged = value != _isPrinterConnected;
        _isPrinterConnected = value;

        if (IsSelectedPrinter && connectionChanged)
        {
          if (_isPrinterConnected)
          {
            try
            {
              SubscribeToEvents();
              ResetCaches();
              CommLibrary.Open(GetCurrentPrinterNameUIThread(), false);
            }
            catch (PrinterException ex)
            {
                Logger.Exception(ex);
              UnSubscribeToEvents();
            }
          }
          else
          {
            try
            {
              CommLibrary.Close();
              UnSubscribeToEvents();
            }
            catch (PrinterException ex)
            {
                Logger.Exception(ex);
            }
          }
        }
      }
    }

    public IList<FileType> JobFiles
    {
      get
      {
        try
        {
          // Keeps top-level files of the job folder whose extension is in JobFileExtensions,
          // compared case-insensitively in the current culture; each kept entry is tagged as a
          // Standard device before being returned.
          var files = CommLibrary.GetFiles(JobFileLibrary).TopLevelFiles.Where(ft => JobFileExtensions.Contains(ft.FileExtension, StringComparer.CurrentCultureIgnoreCase));
          List<FileType> returnFiles = new List<FileType>();
          foreach (var fileType in files)
          {
            fileType.DeviceType = EDeviceType.Standard;
            returnFiles.Add(fileType);
          }
          return returnFiles;
        }
        catch (FileManagementException fme)
        {
          Logger.Exception(fme);
          throw;
        }
        catch (PrinterException ex)
        {
          Logger.Exception(ex);
        }

        return new List<FileType>();
      }
    }

    /// <summary>
    /// Image and template lists return the library's top-level entries without filtering.
    /// </summary>
    public IList<FileType> ImageFiles
    {
      get
      {
        try
        {
          return CommLibrary.GetFiles(ImageLibrary).TopLevelFiles;
        }
        catch (FileManagementException fme)
        {
          Logger.Exception(fme);
          throw;
        }
        catch (PrinterException ex)
        {
            Logger.Exception(ex);
        }

        return new List<FileType>();
      }
    }

    public IList<FileType> TemplateFiles
    {
      get
      {
        try
        {
          return CommLibrary.GetFiles(TemplateLibrary).TopLevelFiles;
        }
        catch (FileManagementException fme)
        {
          Logger.Exception(fme);
          throw;
        }
        catch (PrinterException ex)
        {
          Logger.Exception(ex);
        }

        return new List<FileType>();
      }
    }

    public ulong FreeSpaceKB
    {
      get
      {
        // While stale, one GetDiskSpaceKb call fills both space fields and clears StaleMemory, so
        // the paired getter then serves its cached value. The requested field is zeroed first, so
        // a failure before the library writes it returns 0, and the flag stays set for a retry.
        // Any exception is caught here.
        if(StaleMemory)
        {
          _freeSpace = 0;
          try
          {
            CommLibrary.GetDiskSpaceKb(out _freeSpace, out _usedSpace);
            StaleMemory = false;
          }
          catch (Exception ex)
          {
              Logger.Exception(ex);
          }
        }
        return _freeSpace;
      }
    }

    public ulong UsedSpaceKB
    {
      get
      {
        // Mirrors FreeSpaceKB, zeroing the used figure instead.
        if (StaleMemory)
        {
          _usedSpace = 0;
          try
          {
            CommLibrary.GetDiskSpaceKb(out _freeSpace, out _usedSpace);
            StaleMemory = false;
          }
          catch (Exception ex)
          {
              Logger.Exception(ex);
          }
        }
        return _usedSpace;
      }
    }

    /// <summary>
    /// forces refresh of certain printer properties
    /// </summary>
    public void Refresh()
    {
      // Only disk space is marked stale; cassette and battery caches are left as they are.
      StaleMemory = true;
    }

    /// <summary>
    /// Catalogue searched by SKU in InsertedCassette.
    /// </summary>
    protected PrinterPapers<DZConsumable> Cassettes { get; set; }

    /// <summary>
    /// Fetched once; while the fetch keeps failing the sentinel remains and each access retries.
    /// The image, template and update library getters follow the same rule.
    /// </summary>
    protected string JobFileLibrary
    {
      get
      {
        if (_jobFileLibrary == VALUENOTSET)
        {
          try
          {
            _jobFileLibrary = CommLibrary.GetJobFileLibraryPath();
          }
          catch (PrinterException ex)
          {
              Logger.Exception(ex);
          }
        }
        return _jobFileLibrary;
      }
    }

    protected string ImageLibrary
    {
      get
      {
        if (_imageLibrary == VALUENOTSET)
        {
          try
          {
            _imageLibrary = CommLibrary.GetImageLibraryPath();
          }
          catch (PrinterException ex)
          {
              Logger.Exception(ex);
          }
        }

        return _imageLibrary;
      }
    }

    protected string TemplateLibrary
    {
      get
      {
        if (_templateLibrary == VALUENOTSET)
        {
          try
          {
            _templateLibrary = CommLibrary.GetTemplateLibraryPath();
          }
          catch (PrinterException ex)
          {
              Logger.Exception(ex);
          }
        }

        return _templateLibrary;
      }
    }

    protected string UpdateLibrary
    {
      get
      {
        if (_updateLibrary == VALUENOTSET)
        {
          try
          {
            _updateLibrary = CommLibrary.GetUpdateLibraryPath();
          }
          catch (PrinterException ex)
          {
              Logger.Exception(ex);
          }
        }

        return _updateLibrary;
      }
    }

    /// <summary>
    /// A new array is built on every read; arrays are fixed-size, so Add or Remove through the
    /// IList throws NotSupportedException.
    /// </summary>
    public IList<string> SupportTemplateTypes
    {
      get
      {
        return new string[]
        {
          "Patch Panel",
          "Asset Tracking",
          "Materials Management",
          "Arc Flash",
          "Safety"
        };
      }
    }

    /// <summary>
    /// No completion event is offered; the property is always null.
    /// </summary>
    public LegacyPrinterLoadFileCompletedEvent LoadFileCompleted => null;

    /// <summary>
    /// On a foreground thread, treated as the UI thread, the name is read directly. On a background
    /// thread the read is queued on the application dispatcher and the caller blocks on an
    /// AutoResetEvent until the queued action has run.
    /// </summary>
    public string GetCurrentPrinterNameUIThread()
    {
      string printerName = string.Empty;
      if (!Thread.CurrentThread.IsBackground)
      {
        printerName = PrinterService.CurrentPrinter.PrinterName;
      }
      else
      {
        using (var reset = new AutoResetEvent(false))
        {
          Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                  printerName = PrinterService.CurrentPrinter.PrinterName;
                  reset.Set();
                }));

          // Waiting here guarantees the captured printerName has been assigned before it is
          // returned, and the event is disposed only after the signal arrives.
          reset.WaitOne();
        }
      }

      return printerName;
    }

    /// <summary>
    /// Maps a file type to its lazily fetched library folder; any other value leaves the empty
    /// path.
    /// </summary>
    private string GetCorrectPath(EPrinterFileType eType)
    {
      string correctPath = "";
      switch (eType)
      {
        case EPrinterFileType.Image:
          correctPath = ImageLibrary;
          break;

        case EPrinterFileType.JobFile:
          correctPath = JobFileLibrary;
          break;

        case EPrinterFileType.Template:
          correctPath = TemplateLibrary;
          break;

        case EPrinterFileType.Update:
          correctPath = UpdateLibrary;
          break;
      }

      return correctPath;
    }

    /// <summary>
    /// Picks the separator the path already uses: a path containing a backslash gets a backslash,
    /// while "/data/jobs" or an empty path gets "/". A null path throws NullReferenceException.
    /// </summary>
    private string GetPathSeparator(string path)
    {
      string pathSeparator = "\\";
      if (!path.Contains(pathSeparator))
        pathSeparator = "/";
      return pathSeparator;
    }

    public void Disconnect()
    {

    }

    /// <summary>
    /// An XTL printer needs no connecting: its communication library talks to it directly, and no
    /// file transfer progress is reported.
    /// </summary>
    public void Connect(RhinoComLibraryProgressChangedHandler comProgressChangeHandler)
    {
    }

    public string LastPrinterException => string.Empty;
  }
}
