/*
 * Backs the dialog page that imports label data from a file on disk. The Browse command asks the
 * user for a file through the interaction service and hands it to LoadFile, which passes it to
 * ImportDataFromFileModel and records whether it could be read. The model holds the data source,
 * the table names and the current DataTable, and every PropertyChanged it raises is re-raised here
 * under the same name. SelectedTable asks the model to switch tables. HasError together with the
 * model's DataTable decides through CanExecute whether the import action is enabled, while
 * Initialize and UnInitialize only toggle IsVisible.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Models;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Main.ViewModels
{
    public class ImportDataFromFileViewModel : BaseViewModel, IImportDataViewModel, IDialogContent
    {
        /// <summary>
        /// Open-file filter in the description|patterns form that file dialogs take: a single entry
        /// that shows csv, txt, xls and xlsx files together.
        /// </summary>
        private const string FILE_FILTER = "Data files (*.csv;*.txt;*.xls;*.xlsx)|*.csv;*.txt;*.xls;*.xlsx";

        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();

        private string _fileName;
        private string _selectedTable;
        private bool _keepLink;
        private bool _isVisible;
        private bool _hasError;
        private DelegateCommand _browseCommand;

        public ImportDataFromFileViewModel() : this(new ImportDataFromFileModel())
        {
        }

        internal ImportDataFromFileViewModel(ImportDataFromFileModel model)
        {
            Model = model;
            // Forwarding the model's notices is what refreshes the pass-through properties below
            // (DataTable, TableNames, UseFirstRowAsHeaders). None of them raises a change of its
            // own here.
            Model.PropertyChanged += (s, e) => OnPropertyChanged(e.PropertyName);
        }

        public ImportDataFromFileModel Model { get; }

        public string Title => ImportDataLoc.FromFile;

        public string ActionName => ImportDataLoc.ImportAction;

        public string CancelName => ImportDataLoc.Cancel;

        public string LearnMoreLink => null;

        public bool CanExecute()
        {
            // Import is offered only when the last load or table switch succeeded and the model
            // holds a table, so a fresh page with no file yields false.
            return !_hasError && Model.DataTable != null;
        }

        public bool IsVisible
        {
            get => _isVisible;
            private set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public string FileName
        {
            get => _fileName;
            private set
            {
                _fileName = value;
                OnPropertyChanged(nameof(FileName));
            }
        }

        public bool HasError
        {
            get => _hasError;
            private set
            {
                _hasError = value;
                OnPropertyChanged(nameof(HasError));
            }
        }

        public List<string> TableNames => Model.TableNames;

        public string SelectedTable
        {
            get => _selectedTable;
            set
            {
                _selectedTable = value;
                // Before any file is loaded there is no data source to switch, so the value is
                // only stored. A null selection also leaves the model untouched.
                if (value != null && Model.DataSource != null)
                {
                    Model.ChangeTable(value);
                    HasError = Model.DataTable == null;
                }

                OnPropertyChanged(nameof(SelectedTable));
            }
        }

        public DataTable DataTable => Model.DataTable;

        public bool UseFirstRowAsHeaders
        {
            get => Model.UseFirstRowAsHeaders;
            set => Model.UseFirstRowAsHeaders = value;
        }

        public bool KeepLink
        {
            get => _keepLink;
            set
            {
                _keepLink = value;
                OnPropertyChanged(nameof(KeepLink));
            }
        }

        public ICommand BrowseCommand => _browseCommand ?? (_browseCommand = new DelegateCommand(Browse));

        /// <summary>
        /// Reads the file; false (with the model's message set) when it cannot be read.
        /// </summary>
        public bool LoadFile(string fileName)
        {
            FileName = fileName;
            // The default column name is handed to the model before it reads the file. With no
            // current label type it is null.
            Model.DefaultColumnName = _labelTypeService.Value.CurrentLabelType?.DefaultColumnName;
            HasError = !Model.SetDataFile(fileName);
            if (!HasError)
            {
                // Only a successful load moves the folder the next Browse opens in. GetFullPath
                // first makes a relative name absolute, so a bare file name still yields its
                // directory.
                Model.LastBrowsedFolder = Path.GetDirectoryName(Path.GetFullPath(fileName));
                // Writing the field instead of SelectedTable skips the setter's ChangeTable call,
                // since the table the model just loaded is already current; the notice is raised
                // by hand below.
                _selectedTable = Model.DataSource.TableName;
                OnPropertyChanged(nameof(SelectedTable));
            }

            return !HasError;
        }

        private void Browse()
        {
            string fileName;
            // A cancelled dialog returns false and leaves the current file and table as they were.
            if (_interactionService.Value.OpenFileDialog(string.Empty, string.Empty, FILE_FILTER, Model.LastBrowsedFolder, out fileName))
            {
                LoadFile(fileName);
            }
        }

        public void ChangeVisibility()
        {
            IsVisible = !IsVisible;
        }

        public void Initialize()
        {
            IsVisible = true;
        }

        public void UnInitialize()
        {
            IsVisible = false;
        }
    }
}
