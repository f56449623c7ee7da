/*
 * Backs the dialog page that imports a table from projects reached through a login held by
 * ImportDataFromFlukeModel. Initialize fills the credentials from the model's saved values. LogIn
 * signs in and, on success, loads the projects, wraps each in a LazyLoadingFlukeProject that is
 * given this view model, and sorts them. ReadSelectedProject then fills DataTable from the
 * selected project, and that table is what the parent dialog checks before importing. LogOut
 * clears the projects, the selection and the table, and model notices are re-raised under their
 * own names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.Rhino.Main.Models;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Main.ViewModels
{
    public class ImportDataFromFlukeViewModel : BaseViewModel, IImportDataViewModel
    {
        private readonly ImportDataFromFlukeModel _model;
        /// <summary>
        /// Starts as an empty sequence rather than null, so bindings see no projects before login;
        /// LogOut returns it to the same state.
        /// </summary>
        private IEnumerable<LazyLoadingFlukeProject> _projects = Enumerable.Empty<LazyLoadingFlukeProject>();
        private LazyLoadingFlukeProject _selectedProject;
        private DataTable _dataTable;
        private bool _isVisible;
        private string _password;
        private DelegateCommand _logInCommand;
        private DelegateCommand _logOutCommand;

        public ImportDataFromFlukeViewModel() : this(new ImportDataFromFlukeModel())
        {
        }

        internal ImportDataFromFlukeViewModel(ImportDataFromFlukeModel model)
        {
            _model = model;
            // IsLoggedIn and LoginError have no backing fields here, so forwarding the model's
            // notices is what updates them after LogIn or LogOut.
            _model.PropertyChanged += (s, e) => OnPropertyChanged(e.PropertyName);
        }

        public string Title => ImportDataLoc.FromLinkWareLive;

        public ImportDataFromFlukeModel Model => _model;

        public bool IsVisible
        {
            get => _isVisible;
            private set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public string Username { get; set; }

        public string Password
        {
            get => _password;
            set => _password = value;
        }

        public bool IsLoggedIn => _model.IsLoggedIn;

        public string LoginError => _model.LoginError;

        public IEnumerable<LazyLoadingFlukeProject> Projects
        {
            get => _projects;
            private set
            {
                _projects = value;
                OnPropertyChanged(nameof(Projects));
            }
        }

        public LazyLoadingFlukeProject SelectedProject
        {
            get => _selectedProject;
            set
            {
                _selectedProject = value;
                OnPropertyChanged(nameof(SelectedProject));
            }
        }

        /// <summary>The cable IDs read for the selected project: the data to import.</summary>
        public DataTable DataTable
        {
            get => _dataTable;
            private set
            {
                _dataTable = value;
                OnPropertyChanged(nameof(DataTable));
            }
        }

        /// <summary>
        /// The async lambda returns to the command at its first await, so the login and the project
        /// load run without blocking the caller.
        /// </summary>
        public ICommand LogInCommand => _logInCommand ?? (_logInCommand = new DelegateCommand(async () => await LogIn()));

        public ICommand LogOutCommand => _logOutCommand ?? (_logOutCommand = new DelegateCommand(LogOut));

        public void ChangeVisibility()
        {
            IsVisible = !IsVisible;
        }

        public void Initialize()
        {
            Username = _model.Username;
            // Credentials are re-read from the model each time the page is shown, so text typed
            // into Username or Password but never used to log in is replaced.
            Password = _model.SavedPassword;
            IsVisible = true;
        }

        public void UnInitialize()
        {
            IsVisible = false;
        }

        public async Task LogIn()
        {
            if (await _model.LogIn(Username, Password, CancellationToken.None))
            {
                // Projects are loaded only after a successful login. A failed one leaves the
                // project list as it was.
                var projects = await _model.LoadProjects(null, CancellationToken.None);
                Projects = SortProjects(projects.Select(p => new LazyLoadingFlukeProject(this, p)));
            }
        }

        public void LogOut()
        {
            _model.LogOut();
            Projects = Enumerable.Empty<LazyLoadingFlukeProject>();
            SelectedProject = null;
            // Clearing DataTable makes the parent dialog's CanExecute false for this page until a
            // project is read again.
            DataTable = null;
        }

        public async Task ReadSelectedProject()
        {
            // With no selection, or a wrapper without a project, nothing happens and the previous
            // DataTable stays.
            if (SelectedProject?.Project != null)
            {
                DataTable = await _model.ReadCableIds(SelectedProject.Project, CancellationToken.None);
            }
        }

        /// <summary>Projects by name, then by last change.</summary>
        public IEnumerable<LazyLoadingFlukeProject> SortProjects(IEnumerable<LazyLoadingFlukeProject> projects)
        {
            // Names compare in the current culture ignoring case, so "Site A" and "site a" tie and
            // the one with the later UpdatedAt comes first. ToList fixes the order once, so
            // bindings do not re-run the sort on each enumeration.
            return projects.OrderBy(p => p.Name, StringComparer.CurrentCultureIgnoreCase).ThenByDescending(p => p.UpdatedAt).ToList();
        }
    }
}
