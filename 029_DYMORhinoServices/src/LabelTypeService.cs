/*
 * Keeps the list of label types that suit the current printer and cassette, plus the one selected
 * label type. On construction it subscribes a single refresh routine to printer, consumable,
 * cassette-selection and job-file-loaded events. It then filters the full set of label types,
 * which the service locator supplies once, against the current printer and cassette. Setting the
 * selection logs the change, may prompt to save work, may switch to a printer the type does not
 * exclude, and publishes a label-type-changed event. Lookups by editor, display name, metadata
 * name and file extensions, and a file-dialog filter, all work over the full set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using DYMO.Common;
using DYMO.CrossPlatform.Common.Exceptions;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceInterfaces;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Services.Properties;

namespace DYMO.Rhino.Services
{
    [DYMOServiceExport(typeof(ILabelTypeService))]
    public class LabelTypeService : ILabelTypeService
    {
        /// <summary>
        /// Backing field of CurrentLabelType; null until a non-null type is assigned, since the
        /// setter ignores null.
        /// </summary>
        private ILabelType _labelType;
        /// <summary>
        /// Tokens returned by the Subscribe calls in the constructor, one per event.
        /// </summary>
        private object _printerChangedEventTicket;
        private object _consumableChangedEventTicket;
        private object _appSelectionCassetteChangedEventTicket;
        private object _jobFileLoadedEventTicket;
        /// <summary>
        /// Every dependency is held as a Lazy so both public constructors can feed the one private
        /// constructor; reads go through the private properties below.
        /// </summary>
        private readonly Lazy<IDYMOLogging> _logger;
        private readonly Lazy<IDYMOEventService> _eventAggregator;
        private readonly Lazy<IJobFileService> _jobFileService;
        private readonly Lazy<IPrinterService> _printerService;
        private readonly Lazy<ISKUService> _consumableService;
        /// <summary>
        /// Built on the first read of JobFileExtensions and never rebuilt afterwards.
        /// </summary>
        private List<String> _jobFileExtensions;     //Holds file extension names for job files
        /// <summary>
        /// Asks the service locator for each dependency and passes them on to the injecting
        /// constructor.
        /// </summary>
        public LabelTypeService()
            : this(ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>(),
                ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>(),
                ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>(),
                ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>(),
                ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>())
        {
        }

        /// <summary>
        /// Wraps already-built dependencies in Lazy values that just return them, so nothing is
        /// created late.
        /// </summary>
        public LabelTypeService(IDYMOLogging logger, IDYMOEventService aggregator, IJobFileService jobFileService,
            IPrinterService printerService, ISKUService consumableService)
            : this(new Lazy<IDYMOLogging>(() => logger),
                new Lazy<IDYMOEventService>(() => aggregator),
                new Lazy<IJobFileService>(() => jobFileService),
                new Lazy<IPrinterService>(() => printerService),
                new Lazy<ISKUService>(() => consumableService))
        {
        }

        /// <summary>
        /// The full set of label types, created through the service locator on first access to
        /// AllLabelTypes and reused from then on.
        /// </summary>
        private readonly Lazy<ObservableCollection<ILabelType>> _allLabelTypes =
            new Lazy<ObservableCollection<ILabelType>>(() =>
                new ObservableCollection<ILabelType>(ServiceLocator.Instance.CreateMany<ILabelType>().Select(x => x.Value)));

        /// <summary>
        /// Filtered subset of AllLabelTypes, rebuilt in place by SetAvailableTypes so bound views
        /// get Clear and Add notifications on the same collection instance.
        /// </summary>
        public ObservableCollection<ILabelType> AvailableLabelTypes { get; } = new ObservableCollection<ILabelType>();

        /// <summary>
        /// The fields must be assigned before subscribing, because EventAggregator reads
        /// _eventAggregator; an unassigned field would throw here.
        /// </summary>
        private LabelTypeService(Lazy<IDYMOLogging> logger, Lazy<IDYMOEventService> eventAggregator,
            Lazy<IJobFileService> jobFileService, Lazy<IPrinterService> printerService,
            Lazy<ISKUService> consumableService)
        {
            _logger = logger;
            _eventAggregator = eventAggregator;
            _jobFileService = jobFileService;
            _printerService = printerService;
            _consumableService = consumableService;
            // Each event routes to a SetAvailableTypes overload that ignores its argument and
            // reruns the full filter.
            _printerChangedEventTicket =
                EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(SetAvailableTypes);
            _consumableChangedEventTicket =
                EventAggregator.GetEvent<ConsumableChangedEvent>().Subscribe(SetAvailableTypes);
            _appSelectionCassetteChangedEventTicket =
                EventAggregator.GetEvent<AppSelectionCassetteChangedEvent>().Subscribe(SetAvailableTypes);
            _jobFileLoadedEventTicket =
                EventAggregator.GetEvent<JobFileLoadedEvent>().Subscribe(SetAvailableTypes);
            // Cached so the CurrentLabelType setter can publish; the initial filter run that
            // follows fills AvailableLabelTypes before any event arrives.
            LabelTypeChangedEvent = EventAggregator.GetEvent<LabelTypeChangedEvent>();

            //Sets the current set of available label types
            SetAvailableTypes();
        }

        //PROPERTIES
        private IDYMOLogging Logger => _logger.Value;
        private IPrinterService PrinterService => _printerService.Value;
        private IDYMOEventService EventAggregator => _eventAggregator.Value;

        private ISKUService CassetteService => _consumableService.Value;

        private IJobFileService JobFileService => _jobFileService.Value;

        public ObservableCollection<ILabelType> AllLabelTypes => _allLabelTypes.Value;
        private LabelTypeChangedEvent LabelTypeChangedEvent { get; }

        //METHODS
        /// <summary>
        /// Sets available label types
        /// </summary>
        /// <param name="printer">selected printer</param>
        private void SetAvailableTypes(IGenericPrinter<IConsumable> printer)
        {
            SetAvailableTypes();
        }

        /// <summary>
        /// Sets available label types
        /// </summary>
        /// <param name="cassette">selected cassette</param>
        private void SetAvailableTypes(IConsumable cassette)
        {
            SetAvailableTypes();
        }

        /// <summary>
        /// Its bool argument is ignored; like the other overloads it only reruns the filter.
        /// </summary>
        private void SetAvailableTypes(bool loaded)
        {
            SetAvailableTypes();
        }

        private void SetAvailableTypes()
        {
            // If either service is missing, AvailableLabelTypes is left exactly as it was.
            if ((CassetteService == null) || (PrinterService == null))
            {
                return;
            }

            IGenericPrinter<IConsumable> printer = PrinterService.CurrentPrinter;
            IConsumable cassette = CassetteService.CurrentSKU;
            // With no printer or no cassette, no type is available; the list is emptied, but
            // CurrentLabelType keeps its value.
            if ((printer == null) || (cassette == null))
            {
                AvailableLabelTypes.Clear();
                return;
            }

            // Saved so the selection can be re-applied below if it survives the new filter.
            ILabelType currentType = CurrentLabelType;
            AvailableLabelTypes.Clear();
            foreach (ILabelType type in AllLabelTypes)
            {
                // A type is kept only when all four checks hold: its layout shares a value with
                // the cassette's layout type, the printer accepts the cassette's SKU, the type
                // does not exclude the cassette's label ID, and it does not exclude the printer's
                // driver name. The SKU check does not depend on the type, so if it fails the list
                // ends up empty.
                if ((type.LabelLayout.ValueInCommon(cassette.LabelLayoutType)) &&
                    (printer.CompatibleConsumables.IsSKUCompatible(cassette.SKU)) &&
                    (!(type.ExcludedSKUs.Contains(cassette.LabelID))) &&
                    (!(type.ExcludedPrinters.Contains(printer.DriverName))))
                {
                    AvailableLabelTypes.Add(type);
                }
            }

            //Try to set label type to the correct one (to keep this selection)
            if (AvailableLabelTypes.Contains(currentType) && !(currentType.Equals(CurrentLabelType)))
            {
                // Assigning through the setter means logging, a possible save prompt, the printer
                // check and the change event all run again.
                CurrentLabelType = currentType;
            }
        }

        /// <summary>
        /// Constructs a filter string for loading files
        /// </summary>
        public string FileDialogFilter
        {
            get
            {
                // Builds a dialog filter in the "description|patterns" form; for extensions ".a"
                // and ".b" it gives the JobFiles text plus " (*.a;*.b)|*.a;*.b". "*" is prefixed
                // directly, so extensions must already carry their dot.
                string strResult = Properties.Resources.JobFiles;
                string strFileType = "(";
                string strExtensions = "";
                foreach (string strExtension in JobFileExtensions)
                {
                    string tempExtension = "*" + strExtension;
                    strFileType += tempExtension + ";";
                    string sExtSep = ";";
                    // Leaving out the separator before the first pattern avoids a leading
                    // semicolon; the display part instead trims its trailing one after the loop.
                    if (string.IsNullOrEmpty(strExtensions))
                    {
                        sExtSep = "";
                    }

                    strExtensions += sExtSep + tempExtension;
                }

                strFileType = strFileType.TrimEnd(';');
                strFileType += ")";
                strResult += " " + strFileType + "|" + strExtensions;
                return strResult;
            }
        }

        /// <summary>
        /// One entry per label type, in AllLabelTypes order with duplicates kept; callers get the
        /// cached list itself, so any change they make persists.
        /// </summary>
        public List<string> JobFileExtensions
        {
            get
            {
                if (_jobFileExtensions == null)
                {                
                    _jobFileExtensions = new List<string>();
                    foreach (ILabelType type in AllLabelTypes)
                    {
                        _jobFileExtensions.Add(type.FileExtension);
                    }
                } 

                return _jobFileExtensions;
            }
        }

        /// <summary>
        /// Label type setting
        /// </summary>
        public ILabelType CurrentLabelType
        {
            get => _labelType;
            set
            {
                // Null is ignored without logging or publishing.
                if (value == null)
                {
                    return;
                }

                // Assigning the instance already selected skips logging and prompting, but still
                // runs the printer check and publishes the event.
                if (value != _labelType)
                {
                    string message = "LabelType changed to: " + value.DisplayName;
                    
                    Logger.Info(message);
                    // While a job file is loading no prompt is shown; otherwise the prompt's
                    // result is not checked, so the change goes ahead either way.
                    if (!JobFileService.IsJobFileLoading())
                    {
                        //Prompt user to save work, then set data
                        JobFileService.PromptUserToSaveWork(false);
                    }
                }

                _labelType = value;
                // If the new type excludes the current printer's driver, picks the first printer
                // whose supported layouts include every flag of the type's layout and that the
                // type does not exclude; if none matches, the printer stays.
                if (PrinterService.CurrentPrinter != null && _labelType.ExcludedPrinters.Contains(PrinterService.CurrentPrinter.DriverName))
                {
                    //Needed at this point in the cycle to choose a "better" printer
                    var betterPrinter = PrinterService.Printers.FirstOrDefault(p => p.CompatibleConsumables.LabelLayoutTypesSupported.HasFlag(_labelType.LabelLayout) && !_labelType.ExcludedPrinters.Contains(p.DriverName));
                    if (betterPrinter != null)
                    {
                        PrinterService.CurrentPrinter = betterPrinter;
                    }
                }
                // Published with the new value on every non-null assignment.
                LabelTypeChangedEvent.Publish(value);
            }
        }

        //Set's current label type
        public void SetLabelType(ILabelType type, bool save)
        {
            // && binds tighter than ||, so this returns on null, or, when save is set, when no job
            // file is loading and the save prompt returns false.
            if (type == null || save && !JobFileService.IsJobFileLoading() && !JobFileService.PromptUserToSaveWork(true))
            {
                return;
            }
            if (save)
            {
                // With save set, the dirty count is updated both before and after the assignment.
                JobFileService.UpdateDirtyFlagCount();
            }
            CurrentLabelType = type;
            if (save)
            {
                // The new label, as its editor and undo stack start it, counts as unchanged.
                JobFileService.UpdateDirtyFlagCount();
            }
        }

        public ToolBoxItems GetToolBoxItemList
        {
            get
            {
                // With no label type selected, this returns the zero ToolBoxItems value.
                return _labelType?.ToolBoxItemList ?? 0;
            }
        }

        /// <summary>
        /// Sets the selected label type
        /// </summary>
        /// <param name="editor">DLS editor name</param>
        /// <returns>selected label type</returns>
        public ILabelType GetLabelTypeFromString(String editor)
        {
            // Requires exactly one type with this editor (ordinal, case-sensitive); zero or
            // several matches return null.
            List<ILabelType> filteredTypes = (from type in AllLabelTypes where (type.Editor == editor) select type).ToList();

            if (filteredTypes.Count != 1)
            {
                return null;
            }

            return filteredTypes.First();
        }

        /// <summary>
        /// Gets the label type based on label type display name
        /// </summary>
        /// <param name="displayName">Display name</param>
        /// <returns>Selected label type</returns>
        public ILabelType GetLabelTypeFromDisplayName(String displayName)
        {
            // Same rule as the editor lookup: a unique display-name match, otherwise null.
            List<ILabelType> types =
                (from type in AllLabelTypes where (type.DisplayName == displayName) select type).ToList();

            if (types.Count != 1)
            {
                return null;
            }

            return types.First();
        }

        /// <summary>
        /// Gets the label type based on metadata name
        /// </summary>
        /// <param name="metadataName">Metadata name</param>
        /// <returns>Selected label type</returns>
        public ILabelType GetLabelTypeFromMetadataName(String metadataName)
        {
            // A unique metadata-name match, otherwise null.
            List<ILabelType> types =
                (from type in AllLabelTypes where (type.MetadataName == metadataName) select type).ToList();

            if (types.Count != 1)
            {
                return null;
            }

            return types.First();
        }

        /// <summary>
        /// Gets the label type based on file extension
        /// </summary>
        /// <param name="jobFileExtension">file extension</param>
        /// <returns>Selected label type</returns>
        public ILabelType GetLabelTypeFromJobFileExtension(String jobFileExtension)
        {
            ILabelType type;
            // Unlike the name lookups, this returns the first case-insensitive, current-culture
            // match even when several types share the extension; null if none.
            if ((type = AllLabelTypes.FirstOrDefault((t) => (t.FileExtension.Equals(jobFileExtension, StringComparison.CurrentCultureIgnoreCase)))) != null)
            {
                return type;
            }
            return null;
        }

        /// <summary>
        /// Gets the label type based on template file extension
        /// </summary>
        /// <param name="templateFileExtension">template file extension</param>
        /// <returns>Selected label type</returns>
        public ILabelType GetLabelTypeFromTemplateFileExtension(String templateFileExtension)
        {
            ILabelType type;
            // Same search as the job-file lookup, but against TemplateExtension.
            if ((type = AllLabelTypes.FirstOrDefault((t) => (t.TemplateExtension.Equals(templateFileExtension, StringComparison.CurrentCultureIgnoreCase)))) != null)
            {
                return type;
            }
            return null;
        }
        
    }
}
