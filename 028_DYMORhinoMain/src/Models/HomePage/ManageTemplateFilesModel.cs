/*
 * Backs a template-management screen: it lists the label-type template packs installed on the PC
 * and shows, per label type, which of their templates the connected printer holds. The printer's
 * template files are read into a set of GUIDs. That read runs on the base class's background
 * worker when the comm-enabled printer requires locking, and directly otherwise. UpdatePrAdapter
 * and UpdateStatus intersect a pack's templates with that set, so they reflect the printer only
 * after a read. Transfers, printer changes and template memory-change events all re-read the
 * printer, rebuild the view for the last label type requested and raise "ExecuteupdateStatus" so
 * listeners refresh the counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Rhino.Main.ViewModels.HomePage;
using DYMO.WPFCommon.Controls.FilterControl;

namespace DYMO.Rhino.Main.Models.HomePage
{
    public class ManageTemplateFilesModel : ManageFilesBaseModel
    {
        /// <summary>
        /// Compared by exact, case-sensitive string equality against pack and metadata names. It
        /// keeps this pack out of the tiles and sends its printer view to the filter-data adapter
        /// instead of a collection view.
        /// </summary>
        private const string PATCH_PANEL = "Patch Panel";

        /// <summary>
        /// Resolved on first use of UpdateService, not at construction.
        /// </summary>
        private readonly Lazy<IUpdateService> _updateService = ServiceLocator.Instance.CreateServiceFromInterface<IUpdateService>();

        private ObservableCollection<TemplateWrapper> _labelTemplateView;
        /// <summary>
        /// Replaced as a whole by each ReadPrinterTemplates call, never changed in place; it is
        /// empty before the first read, so counts start at zero.
        /// </summary>
        private HashSet<Guid> _printerTemplates = new HashSet<Guid>();
        private IFilterData _prppAdapter;
        /// <summary>
        /// One view per label type, each assigned only by its own case in UpdatePrAdapter.
        /// </summary>
        private ICollectionView _prassettAdapter;
        private ICollectionView _prmeterialAdapter;
        private ICollectionView _prArcAdapter;
        private ICollectionView _prRtkAdapter;
        /// <summary>
        /// Formatted by UpdateStatus from the two counts below.
        /// </summary>
        private string _statusofTemplatesInPrinter;
        /// <summary>
        /// Last name passed to UpdatePrAdapter, stored even when the lookup there fails; while it
        /// is null, the refresh paths skip rebuilding a view.
        /// </summary>
        private string _currentLabelTypeName;

        public ManageTemplateFilesModel()
        {
            // Registered for the model's lifetime, so template file changes on the printer trigger
            // a re-read.
            EventAggregator.GetEvent<PrinterMemoryChangedEvent>().Subscribe(HandlePrinterMemoryChanged, EDYMOEventType.UIRelated);
        }

        private IUpdateService UpdateService => _updateService.Value;

        public ObservableCollection<TemplateWrapper> LabelTemplateView
        {
            get => _labelTemplateView;
            set
            {
                _labelTemplateView = value;
                OnPropertyChanged(nameof(LabelTemplateView));
            }
        }

        public List<ITemplatePack> PCTemplatePacks => TemplateService.TemplatePacks;

        public IFilterData PCppAdapter { get; set; }

        public IFilterData PRppAdapter
        {
            get => _prppAdapter;
            private set { _prppAdapter = value; OnPropertyChanged(nameof(PRppAdapter)); }
        }

        public ICollectionView PRassettAdapter
        {
            get => _prassettAdapter;
            private set { _prassettAdapter = value; OnPropertyChanged(nameof(PRassettAdapter)); }
        }

        public ICollectionView PRmeterialAdapter
        {
            get => _prmeterialAdapter;
            private set { _prmeterialAdapter = value; OnPropertyChanged(nameof(PRmeterialAdapter)); }
        }

        public ICollectionView PRArcAdapter
        {
            get => _prArcAdapter;
            private set { _prArcAdapter = value; OnPropertyChanged(nameof(PRArcAdapter)); }
        }

        public ICollectionView PRRTKAdapter
        {
            get => _prRtkAdapter;
            private set { _prRtkAdapter = value; OnPropertyChanged(nameof(PRRTKAdapter)); }
        }

        /// <summary>
        /// Template count of the pack last given to UpdateStatus; it is held as a double although
        /// only whole counts are assigned.
        /// </summary>
        public double totlaPCTemplateNumber { get; private set; }

        /// <summary>
        /// Written in two places with different meanings: ReadPrinterTemplates stores the number of
        /// template GUIDs on the printer across all label types, UpdateStatus only the chosen
        /// pack's share, so its value depends on which ran last.
        /// </summary>
        public double printerTemplateNumber { get; private set; }

        public string StatusofTemplatesInPrinter
        {
            get => _statusofTemplatesInPrinter;
            private set { _statusofTemplatesInPrinter = value; OnPropertyChanged(nameof(StatusofTemplatesInPrinter)); }
        }

        public void Initialize()
        {
            // The DisableTemplate overlay is shown only while the current printer is disconnected.
            DisableTemplate = IsCurrentPrinterConnected ? Visibility.Collapsed : Visibility.Visible;
            // Printers that require locking are read on the background worker, whose completion
            // handler rebuilds the view; otherwise the read is synchronous and the caller rebuilds
            // the view itself.
            if (PrinterHasCommLib && CommEnabledPrinter.IsRequiredToLock)
            {
                // A read already running is left alone, since RunWorkerAsync on a busy
                // BackgroundWorker throws InvalidOperationException.
                if (!bgWorker.IsBusy)
                {
                    bgWorker.RunWorkerAsync();
                }
            }
            else
            {
                ReadPrinterTemplates();
            }
        }

        /// <summary>Shows the wait cursor while the printer's templates are still being read.</summary>
        public void UpdateCursor()
        {
            // Setting OverrideCursor to null hands cursor choice back to the individual elements.
            Mouse.OverrideCursor = bgWorker.IsBusy ? Cursors.Wait : null;
        }

        public bool CheckForSoftwareUpdates()
        {
            return UpdateService.CheckForSoftwareUpdates(false);
        }

        public Version GetAvailableTemplateVersion(string labelTypeName)
        {
            return UpdateService.GetAvailableTemplateVersion(labelTypeName);
        }

        public bool IsTemplateCompatible(LabelTemplate template)
        {
            return PrinterService.IsTemplateCompatible(template);
        }

        /// <summary>
        /// Fills the tiles: first call (false) starts the list with every pack but the patch
        /// panel's (which the view model adds with its filter), the second (true) announces it.
        /// </summary>
        public void UpdateWrappers(bool completed)
        {
            if (completed)
            {
                // Only notifies; the collection is not rebuilt, so anything added to it since the
                // first call is kept.
                OnPropertyChanged(nameof(LabelTemplateView));
                return;
            }

            var wrappers = new ObservableCollection<TemplateWrapper>();
            foreach (var pack in PCTemplatePacks.Where(p => p.LabelType != PATCH_PANEL))
            {
                var labelType = LabelTypeOf(pack.LabelType);
                // Packs whose label type is not registered in LabelTypeService get no tile.
                if (labelType == null)
                {
                    continue;
                }

                wrappers.Add(new TemplateWrapper
                {
                    TemplatePack = pack,
                    DateTemplatePath = string.Empty,
                    displayName = pack.LabelType,
                    ResourcedisplayName = labelType.DisplayName,
                    TemplateIcone = labelType.EditorIcon
                });
            }

            // Written to the field, bypassing the setter, so bindings see the new list only when
            // UpdateWrappers(true) raises the notification.
            _labelTemplateView = wrappers;
        }

        /// <summary>The templates of the label type that are on the printer, for its list.</summary>
        public void UpdatePrAdapter(string labelTypeName)
        {
            // Stored before validation, so later refreshes retry this label type even if it is
            // unknown now.
            _currentLabelTypeName = labelTypeName;
            var labelType = LabelTypeOf(labelTypeName);
            var pack = PCTemplatePacks.FirstOrDefault(p => p.LabelType == labelTypeName);
            // An unregistered label type or a missing pack leaves every existing view unchanged.
            if (labelType == null || pack == null)
            {
                return;
            }

            // The new pack copies the installed pack's metadata but keeps only templates whose
            // GUID is on the printer, leaving the installed pack unaltered; e.g. 10 installed
            // templates with 3 of their GUIDs found on the printer give a view of 3.
            var onPrinter = new TemplatePack
            {
                Version = pack.Version,
                LabelType = pack.LabelType,
                TemplateType = pack.TemplateType,
                DisplayType = pack.DisplayType,
                ResourceManager = pack.ResourceManager,
                Templates = new ObservableCollection<LabelTemplate>(pack.Templates.Where(t => _printerTemplates.Contains(t.GUID)))
            };

            // Names outside these five cases build nothing.
            switch (labelTypeName)
            {
                case PATCH_PANEL:
                    // Gives null when the label type has no patch-panel adapter.
                    PRppAdapter = labelType.PatchPanelTemplateAdapter?.createIFilterData(onPrinter);
                    break;
                case "Asset Tracking":
                    PRassettAdapter = TemplatesView(labelType, onPrinter);
                    break;
                case "Materials Management":
                    PRmeterialAdapter = TemplatesView(labelType, onPrinter);
                    break;
                case "Arc Flash":
                    PRArcAdapter = TemplatesView(labelType, onPrinter);
                    break;
                case "Safety":
                    PRRTKAdapter = TemplatesView(labelType, onPrinter);
                    break;
            }
        }

        private ICollectionView TemplatesView(ILabelType labelType, TemplatePack pack)
        {
            // The current consumable is passed only if it is an IDZConsumable; otherwise the as
            // cast passes null. The result is null when the label type has no template adapter.
            return labelType.TemplateAdapter?.getITemplateAdapter(pack, ConsumableService.CurrentSKU as IDZConsumable);
        }

        /// <summary>How many of the pack's templates the printer holds.</summary>
        public void UpdateStatus(string labelTypeName)
        {
            // An unknown label type counts as 0 of 0.
            var pack = PCTemplatePacks.FirstOrDefault(p => p.LabelType == labelTypeName);
            totlaPCTemplateNumber = pack?.Templates.Count ?? 0;
            // Counts the pack's templates whose GUID is on the printer; e.g. 4 of 12 on the
            // printer gives format arguments (4, 12), printer count first.
            printerTemplateNumber = pack?.Templates.Count(t => _printerTemplates.Contains(t.GUID)) ?? 0;
            StatusofTemplatesInPrinter = string.Format(ManageFilesViewLoc.PrintTemplateStatusComment, printerTemplateNumber, totlaPCTemplateNumber);
        }

        /// <summary>Copies the templates onto the printer, or deletes them there.</summary>
        public void transferTemplate(List<LabelTemplate> templates, string labelTypeName, bool delete)
        {
            var labelType = LabelTypeOf(labelTypeName);
            // Nothing is sent when the label type is unknown or the printer has no comm library,
            // and in that case the views are not refreshed either.
            if (labelType == null || !PrinterHasCommLib)
            {
                return;
            }

            foreach (var template in templates)
            {
                // The printer file name is the GUID's default text plus the label type's
                // extension; ReadPrinterTemplates reverses this by stripping the extension and
                // parsing the GUID.
                string fileName = template.GUID + labelType.TemplateExtension;
                if (delete)
                {
                    CommEnabledPrinter.CommunicationLibrary.DeleteFile(EPrinterFileType.Template, fileName);
                }
                else
                {
                    PutTemplateFile(fileName);
                }
            }

            // The printer is read once after all files are sent or deleted, synchronously even for
            // printers that lock, then the view and status are rebuilt.
            ReadPrinterTemplates();
            UpdatePrAdapter(labelTypeName);
            OnPropertyChanged("ExecuteupdateStatus");
        }

        private ILabelType LabelTypeOf(string labelTypeName)
        {
            // Returns the first label type whose MetadataName equals the name exactly, or null
            // when none does.
            return LabelTypeService.AllLabelTypes.FirstOrDefault(t => t.MetadataName == labelTypeName);
        }

        /// <summary>The GUIDs of the template files on the printer.</summary>
        private void ReadPrinterTemplates()
        {
            // Built fresh, so a disconnected printer or a missing comm library yields an empty set
            // and zero counts.
            var guids = new HashSet<Guid>();
            if (PrinterHasCommLib && CommEnabledPrinter.CommunicationLibrary != null && CurrentPrinter.IsConnected)
            {
                foreach (var file in CommEnabledPrinter.CommunicationLibrary.TemplateFiles)
                {
                    Guid guid;
                    // Files whose name without extension is not a GUID are ignored.
                    if (Guid.TryParse(Path.GetFileNameWithoutExtension(file.FileNameNoPath), out guid))
                    {
                        guids.Add(guid);
                    }
                }
            }

            // Assigned only after the loop, so a reader sees either the old set or the complete
            // new one, never a half-filled set.
            _printerTemplates = guids;
            printerTemplateNumber = guids.Count;
        }

        protected override void HandlePrinterChanged(IGenericPrinter<IConsumable> printer)
        {
            base.HandlePrinterChanged(printer);
            // When the read goes to the background worker, the UpdatePrAdapter call below still
            // sees the previous set; the worker's completion handler rebuilds the view again once
            // the read finishes.
            Initialize();
            if (_currentLabelTypeName != null)
            {
                UpdatePrAdapter(_currentLabelTypeName);
            }
        }

        /// <summary>Templates put onto the printer or deleted there, by this screen or a restore: read the printer again.</summary>
        private void HandlePrinterMemoryChanged(EPrinterFileType fileType)
        {
            // Only template files matter here; other file types are ignored.
            if (fileType != EPrinterFileType.Template)
            {
                return;
            }

            Initialize();
            if (_currentLabelTypeName != null)
            {
                UpdatePrAdapter(_currentLabelTypeName);
            }

            OnPropertyChanged("ExecuteupdateStatus");
        }

        public override void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread and only refreshes the GUID set and count; rebuilding the
            // view waits for the completion handler.
            ReadPrinterTemplates();
        }

        public override void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown while reading arrives here in e.Error; it is logged, and the
            // view is still rebuilt from whatever set is current.
            if (e.Error != null)
            {
                Logger.Exception(e.Error);
            }

            // The worker is no longer busy when this handler runs, so the wait cursor is cleared.
            UpdateCursor();
            if (_currentLabelTypeName != null)
            {
                UpdatePrAdapter(_currentLabelTypeName);
            }

            OnPropertyChanged("ExecuteupdateStatus");
        }
    }
}
