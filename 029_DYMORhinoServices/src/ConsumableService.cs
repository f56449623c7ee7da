/*
 * Tracks which label consumable is selected, which consumables the current printer and label type
 * allow, which cassette is physically inserted, and a short list of recently used consumables that
 * is saved in application settings. Printer, label type, cassette, print and save handlers refresh
 * these values. The CurrentSKU setter is the central step: it runs the active strategy's before
 * and after hooks, resolves the matching DZ consumable and recomputes the margin. The available
 * list is rebuilt lazily through the chosen strategy, so SetAvailableSkus or SetCurrentStrategy
 * must run before anything reads it.
 */
using DYMO.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.JobFile;
using DYMO.Rhino.Common.Labels.LabelFactories;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Services.ConsumableServiceStrategies;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace DYMO.Rhino.Services
{
    [DYMOServiceExport(typeof(ISKUService))]
    public partial class ConsumableService : ISKUService, IDYMOService
    {
        /// <summary>
        /// Upper bound on RecentSKUs; UpdateRecentCassettes drops the oldest entry at index 0 once
        /// this many are held.
        /// </summary>
        private const int MaxRecentCassettes = 6;

        #region Fields

        private IDZConsumable _dzSku;
        private IConsumable _currentSku;
        private IConsumableServiceStrategy _currentStrategy;
        private readonly Lazy<IDYMOEventService> _eventAggregator;
        private object _printerChangedEventTicket;
        private object _labelPrintedEventTicket;
        private object _jobFileSavedEventTicket;
        private object _labelTypeChangedEventTicket;
        private object _insertedCassetteChangedEventTicket;
        private readonly Lazy<List<IConsumableServiceStrategy>> _strategies;
        /// <summary>
        /// Replaced by SetAvailableSkus rather than cleared, so the list is only built on the first
        /// read after each printer, label type or strategy change.
        /// </summary>
        private Lazy<ObservableCollection<IConsumable>> _availableSkus;
        /// <summary>
        /// Created on first read of RecentSKUs; the oldest entry is at index 0 and the newest at
        /// the end.
        /// </summary>
        private ObservableCollection<IConsumable> _recentSkus;
        #endregion

        #region Properties
        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        private readonly Lazy<IPrinterService> _printerService;
        private IPrinterService PrinterService
        {
            get { return _printerService.Value; }
        }

        private readonly Lazy<ILabelTypeService> _labelTypeService;
        private ILabelTypeService LabelTypeService
        {
            get { return _labelTypeService.Value; }
        }

        private readonly Lazy<IApplicationSettings> _applicationSettings;
        private IApplicationSettings SettingsService
        {
            get { return _applicationSettings.Value; }
        }

        private List<IConsumableServiceStrategy> Strategies
        {
            get { return _strategies.Value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Order matters: the available list is rebuilt first, then the inserted cassette is read
        /// again. The current SKU falls back to the printer's default only when the new printer
        /// rejects it. The final margin call also covers the case where the SKU did not change,
        /// because the setter only recomputes the margin on a real change.
        /// </summary>
        private void HandlePrinterChanged(IGenericPrinter<IConsumable> printer)
        {
            SetAvailableSkus();
            SetCassetteInPrinter();
            if ((CurrentSKU != null) && (!printer.CompatibleConsumables.IsSKUCompatible(CurrentSKU.SKU)))
            {
                CurrentSKU = printer.DefaultConsumable;
            }
            SetCurrentMargin();
        }

        private void HandleJobFileSaved(JobFile jf)
        {
            UpdateRecentCassettes();
        }

        private void HandleLabelPrinted(IGenericPrinter<IConsumable> printer)
        {
            UpdateRecentCassettes();
        }

        private void HandleLabelTypeChanged(ILabelType type)
        {
            SetAvailableSkus();                        
        }

        private void HandleInsertedCassetteChanged(DZConsumable cassette)
        {
            CassetteInPrinter = cassette;
        }

        /// <summary>
        /// Moves the current SKU to the end and persists the list. Example: with [A,B,C,D,E,F] and
        /// current C, C is removed and appended, giving [A,B,D,E,F,C]. With current G, A is dropped
        /// at the cap of 6, giving [B,C,D,E,F,G].
        /// </summary>
        private void UpdateRecentCassettes()
        {
            if (CurrentSKU == null)
            {
                return;
            }
            if (RecentSKUs.Contains(CurrentSKU))
            {
                RecentSKUs.Remove(CurrentSKU);
            }

            if (RecentSKUs.Count >= MaxRecentCassettes)
            {
                RecentSKUs.RemoveAt(0);
            }            
            RecentSKUs.Add(CurrentSKU);

            // Only SKU strings are stored; LoadRecentSkus maps them back to consumables.
            StringCollection skus = new StringCollection();
            foreach (IConsumable item in RecentSKUs)
            {
                skus.Add(item.SKU);
            }

            SettingsService.SetValue(SettingsKeys.RECENTLY_USED_CASSETTES, skus);
        }

        #endregion

        public void Ininitialize()
        {
            SetSavedSku();
        }

        #region ISKUService implementation

        /// <summary>
        /// Resolves the event service and every registered strategy from the service locator, then
        /// hands them to the chained constructor.
        /// </summary>
        public ConsumableService()
           : this(ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>(),
                ServiceLocator.Instance.CreateMany<IConsumableServiceStrategy>())
        {}

        // backwards compatibility
        public ConsumableService(IDYMOLogging logger, IDYMOEventService aggregator)
            : this(new Lazy<IDYMOEventService>(() => aggregator), 
            new List<Lazy<IConsumableServiceStrategy>>() { 
            new Lazy<IConsumableServiceStrategy>(() => new StandardStrategy(logger, aggregator))
                })
        {}
        public ConsumableList<IConsumable> AllSKUs { get; private set; }

        public ObservableCollection<IConsumable> AvailableSKUs
        {
            get
            {
                System.Linq.Enumerable.OrderBy(_availableSkus.Value, p => p.LabelID);
                // The first read after SetAvailableSkus runs the lazy factory, so the contents
                // reflect the label type, printer and strategy current at that moment.
                return _availableSkus.Value;
            }
        }

        public ObservableCollection<IConsumable> RecentSKUs
        {
            get { return _recentSkus ?? (_recentSkus = new ObservableCollection<IConsumable>()); }
        }

        public ObservableCollection<ISheetConsumable> AllSheet { get; private set; }

        #region AvailableSkus

        /// <summary>
        /// Only swaps in a new lazy factory; nothing is queried until AvailableSKUs or SetSavedSku
        /// reads the value.
        /// </summary>
        private void SetAvailableSkus()
        {
            _availableSkus = new Lazy<ObservableCollection<IConsumable>>(() => GetAvailableSKUsForEditor(LabelTypeService.CurrentLabelType, PrinterService.CurrentPrinter));
        }

        #endregion
     

        public IDZConsumable RelatedDZSKU
        {
            get { return _dzSku; }
            set
            {
                if (_dzSku != value)
                {
                    _dzSku = value;                    
                }
            }
        }

        public IConsumable CurrentSKU
        {
            get
            {                
                return _currentSku;
            }
            // The Standard strategy is selected on first use. PreCassetteChanged and
            // PostCassetteChanged run on every assignment, even when the value is unchanged, and
            // the post hook receives SetCurrentMargin so it can recompute the margin itself.
            set
            {
                if (_currentStrategy == null)
                {
                    SetCurrentStrategy(EConsumableStrategyType.Standard);
                }

                _currentStrategy?.PreCassetteChanged(value);

                if (_currentSku != value)
                {
                    _currentSku = value;

                    // A DZ consumable is its own related SKU. Otherwise the first DZ entry in
                    // AllSKUs with the same LabelID is used, or null when there is none or the
                    // value is null.
                    if (value is IDZConsumable)
                    {
                        RelatedDZSKU = _currentSku as IDZConsumable;                        
                    }
                    else
                    {
                        IDZConsumable tmp = _currentSku == null ? null : AllSKUs.OfType<IDZConsumable>().FirstOrDefault(sku => sku.LabelID == _currentSku.LabelID);
                        RelatedDZSKU = tmp;
                    }

                    SetCurrentMargin();
                }
                                                                              
                _currentStrategy?.PostCassetteChanged(value, SetCurrentMargin);
            }
        }

        private Thickness _currentMargin;
        public Thickness CurrentMargin
        {
            get { return _currentMargin; }
        }       

        #region GetAvailableSkusForEditor

        public ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, IGenericPrinter<IConsumable> printer)
        {
            return GetAvailableSKUsForEditor(type, printer, true);
        }

        /// <summary>
        /// Three cases: with no printer every known SKU is returned; with no label type, the
        /// printer's compatible consumables are returned; with both, the choice is delegated to the
        /// current strategy, or to the Standard strategy when useCurrentStrategy is false. First
        /// throws if no Standard strategy is registered.
        /// </summary>
        public ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, IGenericPrinter<IConsumable> printer, bool useCurrentStrategy)
        {
            ObservableCollection<IConsumable> tmp = new ObservableCollection<IConsumable>();
            if (printer == null)
            {
                foreach (IConsumable sku in AllSKUs)
                {
                    tmp.Add(sku);
                }                                
            }
            else if (type == null)
            {                
                foreach (IConsumable sku in printer.CompatibleConsumables)
                {
                    tmp.Add(sku);
                }
            }
            else
            {
                tmp = useCurrentStrategy ? 
                    _currentStrategy.GetAvailableSKUsForEditor(type, printer) : 
                    Strategies.First(p => p.StrategyType == EConsumableStrategyType.Standard).GetAvailableSKUsForEditor(type, printer);
            }
            return tmp;
        }

        public ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, ELabelLayoutType layoutType, IGenericPrinter<IConsumable> printer)
        {
            // Entries without InternalPaperInfo are always dropped. With a null type nothing else
            // filters. Otherwise the SKU's layout must be among the layoutType flags and its
            // LabelID must not be excluded. The printer driver check does not depend on the SKU,
            // so an excluded printer yields an empty list.
            IEnumerable<IConsumable> tmp = printer.CompatibleConsumables.Cast<IConsumable>().Where(sku => sku.InternalPaperInfo != null &&
                (type == null || layoutType.HasFlag(sku.LabelLayoutType)) &&
                (type == null || !type.ExcludedSKUs.Contains(sku.LabelID)) &&
                (type == null || !type.ExcludedPrinters.Contains(printer.DriverName)));

            ObservableCollection<IConsumable> result = new ObservableCollection<IConsumable>();            
            foreach(IConsumable sku in tmp)
            {
                result.Add(sku);
            }

            return result;
        }

        #endregion

        #region CurrentMargin 

        public void SetCurrentStrategy(EConsumableStrategyType strategyType)
        {            
            // Yields null when no registered strategy has this type; the available list is then
            // rebuilt so the next read goes through the new strategy.
            _currentStrategy = Strategies.FirstOrDefault(strategy => strategy.StrategyType == strategyType);
            SetAvailableSkus();
        }

        private void SetCurrentMargin()
        {
            // Stays zero when there is no current SKU; otherwise the margin comes from the related
            // DZ SKU, not from CurrentSKU itself.
            _currentMargin = new Thickness(0d);
            if ((CurrentSKU != null) && (PrinterService != null))
            {
                _currentMargin = LabelFactoryHelper.GetCurrentMargin(RelatedDZSKU);
            }
        }

        #endregion

        #region CassetteInPrinter

        public IDZConsumable CassetteInPrinter { get; private set; }

        private void SetCassetteInPrinter()
        {
            // Cleared first so that a printer without a communication library leaves no stale
            // cassette behind.
            CassetteInPrinter = null;
            var printerService = PrinterService.CurrentPrinter as IPrinterCommunication;
            if (printerService != null && printerService.CommunicationLibrary != null)
            {
                CassetteInPrinter = printerService.CommunicationLibrary.InsertedCassette;
            }
        }

        #endregion

        private void LoadAllSkus()
        {
            AllSKUs = new ConsumableList<IConsumable>(new[] { "DYMO XTL 500", "DYMO XTL 300", "DYMO LabelWriter 4XL",
                "RHINO 6000"
            });
        }

        private void LoadRecentSkus()
        {
            // A saved SKU string is matched first against SKU and then against LabelID; entries
            // that match neither are skipped silently.
            StringCollection savedSkus = SettingsService.GetValue(SettingsKeys.RECENTLY_USED_CASSETTES) as StringCollection;

            if (savedSkus == null)
            {
                return;
            }

            foreach (var skuItem in savedSkus)
            {
                IConsumable skuTmp = AllSKUs.FirstOrDefault(p => p.SKU == skuItem) ??
                                                  AllSKUs.FirstOrDefault(p => p.LabelID == skuItem);

                if (skuTmp != null)
                {
                    RecentSKUs.Add(skuTmp);
                }
            }
        }

        /// <summary>
        /// Only acts when nothing is selected yet.
        /// </summary>
        private void SetSavedSku()
        {
            if (CurrentSKU == null)
            {
                string savedSku = (string)SettingsService.GetValue(SettingsKeys.INI_CASSETTE_SELECTION);

                // With no saved selection, the first available cassette is taken. The cast yields
                // null if that entry is not a DZ consumable. When no cassette exists, First throws
                // and the catch leaves CurrentSKU unchanged.
                if (string.IsNullOrEmpty(savedSku))
                {
                    if (_availableSkus.Value.Count > 0)
                    {
                        try
                        {
                            CurrentSKU = _availableSkus.Value.First((s) => s.ConsumableType == EConsumableType.Cassette) as IDZConsumable;
                        }
                        catch (InvalidOperationException) { }
                    }
                    else
                    {
                        CurrentSKU = null;
                        return;
                    }
                }
                else if (LabelTypeService != null)
                {
                    // The saved value is compared with LabelID, not SKU.
                    IConsumable skuTmp = _availableSkus.Value.FirstOrDefault(p => p.LabelID == savedSku);

                    // When the saved label is not offered for this printer, AllSKUs is rebuilt
                    // from a fixed array of names and its first cassette is chosen instead of the
                    // saved one.
                    if (skuTmp == null) //not associated with selected printer
                    {
                        LoadAllSkus();
                        skuTmp = AllSKUs.FirstOrDefault(s => s.ConsumableType == EConsumableType.Cassette) as IDZConsumable;
                    }

                    if (skuTmp != null)
                    {
                        CurrentSKU = skuTmp;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the catalogue is missing or empty or when nothing is selected;
        /// otherwise the lookup is keyed on the current SKU's LabelID.
        /// </summary>
        public List<T> GetLinkedComsumableListWithCurrentCassette<T>() where T : IConsumable
        {
            if (AllSKUs == null || AllSKUs.Count <= 0)
            {
                return null;
            }

            if (CurrentSKU == null)
            {
                return null;
            }

            return AllSKUs.GetLinkedComsumableListWithCurrentCassette<T>(CurrentSKU.LabelID);
        }

        /// <summary>
        /// Returns null rather than an empty list when the catalogue is missing or empty.
        /// </summary>
        public IConsumableList<T> GetComsumableListbyDriverName<T>(string driverName) where T : IConsumable
        {
            if (AllSKUs == null || AllSKUs.Count <= 0)
            {
                return null;
            }

            return AllSKUs.GetComsumableListbyDriverName<T>(driverName);
        }
        #endregion
    }    
}
