/*
 * Manages the job being edited: opening, saving, prompting to save, the linked data source and the
 * dirty flag. Opening validates and deserializes an XML job file, then LoadJobFile pushes its
 * cassette, label type, editor state, label, data table and mappings into the other services, with
 * _isLoading set and loading/loaded events around the work. Saving runs the other way:
 * CreateJobFile gathers that same state from the services into a JobFile, which is then
 * serialized. Unsaved work is detected by comparing the undo count reported through
 * UnDoCountChangedEvent with the count recorded at the last load, save or declined prompt.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.JobFile;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Common;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino.Main.Services
{
    [DYMOServiceExport(typeof(IJobFileService))]
    public class JobFileService : IJobFileService
    {
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<IEditorStateService> _editorStateService = ServiceLocator.Instance.CreateServiceFromInterface<IEditorStateService>();
        private readonly Lazy<ILabelService> _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>();
        private readonly Lazy<IDataService> _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
        private readonly Lazy<IDataMappingService> _dataMappingService = ServiceLocator.Instance.CreateServiceFromInterface<IDataMappingService>();
        private readonly Lazy<IApplicationSettings> _settings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();

        private bool _dirtyFlag;
        private bool _isLoading;
        /// <summary>
        /// _undoCount is the latest count from UnDoCountChangedEvent, and _savedUndoCount is that
        /// count at the last clean point; the job is dirty whenever the two differ.
        /// </summary>
        private int _undoCount;
        private int _savedUndoCount;
        private string _jobFileFullPath;
        private string _dataFileFullPath;
        private object _undoCountChangedEventTicket;

        public JobFileService()
        {
            // Subscribing here resolves the event service when the object is constructed, so
            // undo-count changes are tracked from the start.
            _undoCountChangedEventTicket = EventAggregator.GetEvent<UnDoCountChangedEvent>().Subscribe(HandleUndoCountChanged);
        }

        private IDYMOEventService EventAggregator => _eventAggregator.Value;
        private ILabelTypeService LabelTypeService => _labelTypeService.Value;
        private ISKUService ConsumableService => _consumableService.Value;
        private IPrinterService PrinterService => _printerService.Value;
        private IEditorStateService EditorStateService => _editorStateService.Value;
        private ILabelService LabelService => _labelService.Value;
        private IDataService DataService => _dataService.Value;
        private IDataMappingService DataMappingService => _dataMappingService.Value;
        private IApplicationSettings Settings => _settings.Value;
        private IRhinoUserInteractionService InteractionService => _interactionService.Value;

        /// <summary>The job being edited, as the services hold it now (so a swap converts the label on screen).</summary>
        public JobFile CurrentJobFile => CreateJobFile();

        public EPrinterMismatchType JobFileOpenType { get; set; } = EPrinterMismatchType.Jobfile;

        public string CurrentColumnName { get; set; }

        public string CurrentCassette { get; set; }

        public DymoOleDataSource LinkSource { get; set; }

        /// <summary>
        /// A link needs both a source and a data-file path; BreakLink clears both together.
        /// </summary>
        public bool IsLinkFile => LinkSource != null && !string.IsNullOrEmpty(DataFileFullPath);

        public bool DirtyFlag
        {
            get => _dirtyFlag;
            set
            {
                // DirtyFlagChangedEvent is published only on a real change, so setting the same
                // value twice stays silent.
                if (_dirtyFlag == value)
                {
                    return;
                }

                _dirtyFlag = value;
                EventAggregator.GetEvent<DirtyFlagChangedEvent>().Publish(value);
            }
        }

        public string JobFileFullPath
        {
            get => _jobFileFullPath;
            set
            {
                // Unlike DirtyFlag, this publishes on every set, including the null set by an
                // ignorePath open.
                _jobFileFullPath = value;
                EventAggregator.GetEvent<JobFileNameChangedEvent>().Publish(value);
            }
        }

        public string DataFileFullPath
        {
            get => _dataFileFullPath;
            set
            {
                _dataFileFullPath = value;
                EventAggregator.GetEvent<DataFileNameChangedEvent>().Publish(value);
            }
        }

        public bool IsJobFileLoading()
        {
            return _isLoading;
        }

        public void UpdateDirtyFlagCount()
        {
            // Takes the current undo position as the clean one. For example, saving at 7 undo
            // steps and then reaching 8 makes the job dirty, and undoing back to 7 makes it clean
            // again.
            _savedUndoCount = _undoCount;
            DirtyFlag = false;
        }

        private void HandleUndoCountChanged(int count)
        {
            _undoCount = count;
            // Counts reported while a job loads are recorded but leave the flag alone; LoadJobFile
            // ends with UpdateDirtyFlagCount, which takes the count at that point as clean.
            if (!_isLoading)
            {
                DirtyFlag = _undoCount != _savedUndoCount;
            }
        }

        #region Open

        public void OpenJobFile()
        {
            // With isClosing false only Yes/No is offered, so this stops only when the user chose
            // to save and the save failed or the Save As dialog was cancelled.
            if (!PromptUserToSaveWork(false))
            {
                return;
            }

            string fileName;
            if (AskForFileToOpen(out fileName))
            {
                OpenJobFile(fileName);
            }
        }

        public void OpenJobFile(string filename)
        {
            OpenJobFile(filename, false);
        }

        /// <summary>
        /// Opens the job file. With ignorePath the job is loaded but stays untitled, so that
        /// saving asks for a new name.
        /// </summary>
        public void OpenJobFile(string filename, bool ignorePath)
        {
            // A missing or empty path is reported before any read is tried, and the current job is
            // left untouched.
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            {
                ShowError(string.Format(MiscLoc.InvalidFile, filename), MiscLoc.JobFileInvalidFormat);
                return;
            }

            JobFile jobFile = ReadJobFile(filename);
            if (jobFile == null)
            {
                ShowError(string.Format(MiscLoc.JobFileInvalidFormatMessage, Path.GetFileName(filename)), MiscLoc.JobFileInvalidFormat);
                return;
            }

            if (!LoadJobFile(jobFile))
            {
                return;
            }

            // With ignorePath the path becomes null, so SaveJobFile falls through to
            // SaveAsJobFile, and the last-used folder is not changed.
            JobFileFullPath = ignorePath ? null : filename;
            if (!ignorePath)
            {
                // The remembered folder is where the Open and Save As dialogs start next time.
                Settings.SetValue(SettingsKeys.LAST_SAVED_JOBFILE_FOLDER, Path.GetDirectoryName(Path.GetFullPath(filename)));
            }
        }

        /// <summary>
        /// Reads a job file; null when it is not one.
        /// </summary>
        internal static JobFile ReadJobFile(string filename)
        {
            // The file is validated first; deserialization failures raised as
            // InvalidOperationException also become null, while other exceptions propagate to the
            // caller.
            if (!JobFileValidation.IsValidJobFile(filename))
            {
                return null;
            }

            try
            {
                return XMLSerializationHelpers.Deserialize<JobFile>(filename);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        private bool LoadJobFile(JobFile jobFile)
        {
            // This call must come first because it also converts jobFile.EditorState to the label
            // type's state type, and the EditorName read, ReplaceEditorState and LabelFromJobFile
            // below then use the converted state.
            IConsumable sku = GetSKUAndMore(jobFile);
            ILabelType labelType = LabelTypeService.GetLabelTypeFromString(jobFile.EditorState.EditorName);
            if (labelType == null || sku == null)
            {
                ShowError(string.Format(MiscLoc.JobFileInvalidFormatMessage, jobFile.EditorState.EditorName), MiscLoc.JobFileInvalidFormat);
                return false;
            }

            // Both values are taken before SetLabelType changes the current label type, so the
            // events and the first-label-type branch see the state from before the load.
            bool changingEditors = LabelTypeService.CurrentLabelType != labelType;
            bool firstLabelType = LabelTypeService.CurrentLabelType == null;
            // Set before JobFileLoadingEvent so handlers and undo-count changes see a load in
            // progress. The finally block clears it even on an exception, but JobFileLoadedEvent
            // and the clean-count reset are then skipped.
            _isLoading = true;
            EventAggregator.GetEvent<JobFileLoadingEvent>().Publish(changingEditors);
            try
            {
                // The SKU is assigned both before and after SetPrinterForCassette, so the job's
                // cassette is the current SKU once that call returns.
                ConsumableService.CurrentSKU = sku;
                PrinterService.SetPrinterForCassette(sku);
                ConsumableService.CurrentSKU = sku;

                LabelTypeService.SetLabelType(labelType, false);
                if (firstLabelType)
                {
                    // as a tile starts the first label type: the home page's preview strategy hands over to the standard one
                    ConsumableService.SetCurrentStrategy(EConsumableStrategyType.Standard);
                    ConsumableService.CurrentSKU = sku;
                }

                // Taken from the SKU found by GetSKUAndMore, which may have a different consumable
                // type from the one saved in the job.
                CurrentCassette = sku.LabelID;
                EditorStateService.ReplaceEditorState(jobFile.EditorState, true);
                LabelService.CurrentLabel = LabelFromJobFile(jobFile);
                DataService.ReplaceDataTable(jobFile.DataTable.DataTable);
                DataMappingService.ReplaceDataMapping(jobFile.DataMappings);

                // Opening a job drops any link to an external data file, because the job brings
                // its own data table.
                BreakLink();
                EventAggregator.GetEvent<OpenedJobFileEvent>().Publish(jobFile);
            }
            finally
            {
                _isLoading = false;
            }

            EventAggregator.GetEvent<JobFileLoadedEvent>().Publish(changingEditors);
            UpdateDirtyFlagCount();
            return true;
        }

        /// <summary>
        /// Finds the job's cassette among all consumables and turns the job's editor state into
        /// the state type of its label type.
        /// </summary>
        public IConsumable GetSKUAndMore(JobFile job)
        {
            ILabelType labelType = LabelTypeService.GetLabelTypeFromString(job.EditorState?.EditorName);
            if (labelType != null)
            {
                // The state is replaced in the job itself, so the caller's JobFile is changed by
                // this call.
                job.EditorState = labelType.StateConverter(job.EditorState);
            }

            // SKUs are matched on LabelID. A match with the job's ConsumableType is preferred,
            // otherwise the first one with that LabelID is used, and the result is null when none
            // has that LabelID.
            var skus = ConsumableService.AllSKUs.Cast<IConsumable>().Where(c => c.LabelID == job.Cassette).ToList();
            return skus.FirstOrDefault(c => c.ConsumableType == job.ConsumableType) ?? skus.FirstOrDefault();
        }

        public Label LabelFromJobFile(JobFile jobFile)
        {
            var labelType = LabelTypeService.GetLabelTypeFromString(jobFile.EditorState.EditorName);
            // Auto-layout jobs store no label; one is generated from the editor state and the
            // job's consumable instead.
            if (jobFile.LabelLayout.AutoLayout && labelType?.LabelFactory is IAutoLayout autoLayout)
            {
                return autoLayout.GenerateLabel(jobFile.EditorState as AutoLayoutEditorState, GetSKUAndMore(jobFile) as IDZConsumable);
            }

            // Casting to Label gives both operands one type so ?? compiles; the die-cut label
            // wins, and the result is null when the layout holds neither label.
            return (Label)jobFile.LabelLayout.DieCutLabel ?? jobFile.LabelLayout.ContinuousLabel;
        }

        public void UpdateLabelAfterMapDataForPreview(Label label, JobFile jobFile)
        {
            var labelType = LabelTypeService.GetLabelTypeFromString(jobFile.EditorState.EditorName);
            // Only auto-layout jobs are adjusted; any other label is left as it is.
            if (jobFile.LabelLayout.AutoLayout && labelType?.LabelFactory is IAutoLayout autoLayout)
            {
                autoLayout.UpdateLabelAfterMapDataForPreview(label, jobFile.EditorState as AutoLayoutEditorState, GetSKUAndMore(jobFile) as IDZConsumable);
            }
        }

        #endregion

        #region Save

        public bool SaveJobFile()
        {
            // An untitled job has no path, so saving it asks for one.
            if (string.IsNullOrEmpty(JobFileFullPath))
            {
                return SaveAsJobFile();
            }

            return SaveTo(JobFileFullPath);
        }

        public bool SaveAsJobFile()
        {
            // The extension comes from the current label type and is empty when there is none,
            // which leaves the dialog pattern as just "*".
            string extension = LabelTypeService.CurrentLabelType?.FileExtension ?? string.Empty;
            // Suggests the untitled name, or the current file name without its extension.
            string name = string.IsNullOrEmpty(JobFileFullPath) ? MiscLoc.UntitledJobFile : Path.GetFileNameWithoutExtension(JobFileFullPath);
            string folder = Settings.GetStringValue(SettingsKeys.LAST_SAVED_JOBFILE_FOLDER);

            string fileName;
            if (!AskForFileToSave(name, extension, folder, out fileName))
            {
                return false;
            }

            // The path and folder change only after a successful write, so a failed Save As keeps
            // the old path.
            if (SaveTo(fileName))
            {
                JobFileFullPath = fileName;
                Settings.SetValue(SettingsKeys.LAST_SAVED_JOBFILE_FOLDER, Path.GetDirectoryName(Path.GetFullPath(fileName)));
                return true;
            }

            return false;
        }

        private bool SaveTo(string fileName)
        {
            JobFile jobFile = CreateJobFile();
            try
            {
                XMLSerializationHelpers.Serialize(fileName, jobFile);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                ShowError(MiscLoc.FileInUse, MiscLoc.SaveLabel);
                return false;
            }

            // Only after a successful write is the current undo count taken as clean and
            // JobFileSavedEvent published.
            UpdateDirtyFlagCount();
            EventAggregator.GetEvent<JobFileSavedEvent>().Publish(jobFile);
            return true;
        }

        /// <summary>
        /// The program's current job: the state every service holds now.
        /// </summary>
        private JobFile CreateJobFile()
        {
            IConsumable sku = ConsumableService.CurrentSKU;
            Label label = LabelService.CurrentLabel;
            var jobFile = new JobFile
            {
                Cassette = sku?.LabelID,
                ConsumableType = sku?.ConsumableType ?? default(EConsumableType),
                EditorState = EditorStateService.CurrentEditorState,
                LabelLayout = new LabelLayout(),
                DataMappings = DataMappingService.CurrentDataMapping ?? new DataMappingListCollection()
            };

            // For auto-layout label types only the flag is saved, and LabelFromJobFile regenerates
            // the label on open. Otherwise whichever label kind is current is stored, and a label
            // of neither kind leaves the layout empty.
            if (LabelTypeService.CurrentLabelType != null && LabelTypeService.CurrentLabelType.IsAutoLayout)
            {
                jobFile.LabelLayout.AutoLayout = true;
            }
            else if (label is DieCutLabel dieCut)
            {
                jobFile.LabelLayout.DieCutLabel = dieCut;
            }
            else if (label is ContinuousLabel continuous)
            {
                jobFile.LabelLayout.ContinuousLabel = continuous;
            }

            // DataTable stays unset when no data table is loaded.
            if (DataService.CurrentDataTable != null)
            {
                jobFile.DataTable = new LabelDataTable { DataTable = DataService.CurrentDataTable };
            }

            return jobFile;
        }

        /// <summary>
        /// Asks to save unsaved work. True when the caller may go on: nothing to save, saved, or
        /// the user chose not to save. When closing, the user may also cancel (false).
        /// </summary>
        public bool PromptUserToSaveWork(bool isClosing)
        {
            // Nothing to ask when there are no unsaved changes or a load is in progress.
            if (!DirtyFlag || _isLoading)
            {
                return true;
            }

            bool? answer = AskToSave(isClosing);
            // Cancel can only come back when closing, and it stops the caller.
            if (answer == null)
            {
                return false;
            }

            if (answer == true)
            {
                // Returns what the save returned, so a cancelled Save As dialog or a failed write
                // also stops the caller.
                return SaveJobFile();
            }

            // Answering No discards the changes as far as tracking goes: the current undo count
            // becomes clean, so the same edits won't prompt again.
            UpdateDirtyFlagCount();
            return true;
        }

        #endregion

        #region Link

        public void RefreshLink()
        {
            if (!IsLinkFile)
            {
                return;
            }

            // A missing linked file is reported and the current data is kept.
            if (!File.Exists(DataFileFullPath))
            {
                ShowError(string.Format(MiscLoc.LinkedFileNotFoundMessage, DataFileFullPath), MiscLoc.LinkFileError);
                return;
            }

            // A null table is reported as the file being in use, and the data is left unchanged.
            var table = LinkSource.GetSourceDataTable();
            if (table == null)
            {
                ShowError(MiscLoc.FileInUse, MiscLoc.LinkFileError);
                return;
            }

            DataService.ReplaceDataTable(table);
            EventAggregator.GetEvent<LinkSourceFileChangedEvent>().Publish(LinkSource);
        }

        public void BreakLink()
        {
            // Returns without events when nothing is linked; otherwise it publishes null to report
            // that the link is gone.
            if (LinkSource == null && DataFileFullPath == null)
            {
                return;
            }

            LinkSource = null;
            DataFileFullPath = null;
            EventAggregator.GetEvent<LinkSourceFileChangedEvent>().Publish(null);
        }

        #endregion

        #region Messages and dialogs

        private bool AskForFileToOpen(out string fileName)
        {
            // The dialog starts in the last job-file folder and uses the label type service's
            // filter.
            return InteractionService.OpenFileDialog(string.Empty, string.Empty, LabelTypeService.FileDialogFilter,
                Settings.GetStringValue(SettingsKeys.LAST_SAVED_JOBFILE_FOLDER), out fileName);
        }

        private bool AskForFileToSave(string name, string extension, string folder, out string fileName)
        {
            // Builds a "description|pattern" filter; with extension ".abc" this gives "<JobFiles
            // text> (*.abc)|*.abc".
            string filter = string.Format("{0} (*{1})|*{1}", MiscLoc.JobFiles, extension);
            return InteractionService.SaveFileDialog(name, extension, filter, folder, MiscLoc.SaveAs, out fileName);
        }

        private bool? AskToSave(bool isClosing)
        {
            var result = InteractionService.ShowQuestionMessage(MiscLoc.PromptMessageOnSave, MiscLoc.SaveLabel,
                isClosing ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo);
            // Cancel maps to null, Yes to true, and any other answer to false.
            if (result == MessageBoxResult.Cancel)
            {
                return null;
            }

            return result == MessageBoxResult.Yes;
        }

        private void ShowError(string message, string caption)
        {
            InteractionService.ShowErrorMessage(message, caption, MessageBoxButton.OK);
        }

        #endregion
    }
}
