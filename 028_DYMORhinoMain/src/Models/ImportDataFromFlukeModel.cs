/*
 * Signs in to a remote service through a client and lets the user browse the returned personas,
 * their projects and a project's cable ids. The username, the remember-me flag and, when
 * remembered, the password persist in application settings. LogIn fills Personas and selects the
 * first one, and LoadProjects works from SelectedPersona, so browsing needs a successful login.
 * Sign-in failures become localized LoginError text instead of exceptions, except cancellation,
 * which reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Fluke;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.MVVM.Models;

namespace DYMO.Rhino.Main.Models
{
    public class ImportDataFromFlukeModel : BaseModel
    {
        private readonly Lazy<IApplicationSettings> _settings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        private readonly FlukeClient _client;

        private List<FlukePersona> _personas = new List<FlukePersona>();
        private FlukePersona _selectedPersona;
        private string _loginError;
        private bool _isLoggedIn;

        public ImportDataFromFlukeModel() : this(new FlukeClient())
        {
        }

        /// <summary>
        /// Takes the client to use; the public constructor supplies a new one.
        /// </summary>
        internal ImportDataFromFlukeModel(FlukeClient client)
        {
            _client = client;
        }

        private IApplicationSettings Settings => _settings.Value;

        public string Username
        {
            // Read and written straight through settings, with no change notification.
            get => Settings.GetStringValue(SettingsKeys.IMPORT_DATA_FROM_FLUKE_USERNAME);
            set => Settings.SetStringValue(SettingsKeys.IMPORT_DATA_FROM_FLUKE_USERNAME, value);
        }

        public bool RememberMe
        {
            get => Settings.GetBoolValue(SettingsKeys.IMPORT_DATA_FROM_FLUKE_REMEMBER_ME);
            set
            {
                Settings.SetBoolValue(SettingsKeys.IMPORT_DATA_FROM_FLUKE_REMEMBER_ME, value);
                // Switching remember-me off erases the stored password at once; switching it on
                // stores nothing until the next successful login.
                if (!value)
                {
                    Settings.SetStringValue(SettingsKeys.IMPORT_DATA_FROM_FLUKE_PASSWORD, string.Empty);
                }
            }
        }

        /// <summary>
        /// Empty while remember-me is off, whatever is stored.
        /// </summary>
        public string SavedPassword => RememberMe ? Settings.GetStringValue(SettingsKeys.IMPORT_DATA_FROM_FLUKE_PASSWORD) : string.Empty;

        public bool IsLoggedIn
        {
            get => _isLoggedIn;
            private set
            {
                _isLoggedIn = value;
                OnPropertyChanged(nameof(IsLoggedIn));
            }
        }

        public string LoginError
        {
            get => _loginError;
            private set
            {
                _loginError = value;
                OnPropertyChanged(nameof(LoginError));
            }
        }

        public List<FlukePersona> Personas
        {
            get => _personas;
            private set
            {
                _personas = value;
                OnPropertyChanged(nameof(Personas));
            }
        }

        public FlukePersona SelectedPersona
        {
            get => _selectedPersona;
            set
            {
                _selectedPersona = value;
                OnPropertyChanged(nameof(SelectedPersona));
            }
        }

        public async Task<bool> LogIn(string username, string password, CancellationToken cancellationToken)
        {
            // Cleared first so an earlier error does not linger over a new attempt.
            LoginError = null;
            try
            {
                var personas = await _client.SignInAsync(username, password, cancellationToken);
                // The username is saved only after the sign-in call succeeds, and the password
                // only if remember-me is on at that moment.
                Username = username;
                if (RememberMe)
                {
                    Settings.SetStringValue(SettingsKeys.IMPORT_DATA_FROM_FLUKE_PASSWORD, password);
                }

                // Each persona is wrapped with a reference back to this model.
                Personas = personas.Select(p => new FlukePersona(this, p)).ToList();
                // Null when the service returns no personas.
                SelectedPersona = Personas.FirstOrDefault();
                IsLoggedIn = true;
            }
            catch (FlukeAuthenticationException)
            {
                // Wrong credentials get their own message; any other failure is reported as the
                // service being unavailable.
                LoginError = ImportDataLoc.IncorrectUsernameOrPassword;
                IsLoggedIn = false;
            }
            catch (Exception ex) when (!(ex is OperationCanceledException))
            {
                LoginError = ImportDataLoc.FlukeServiceUnavailableErrorText;
                IsLoggedIn = false;
            }

            return IsLoggedIn;
        }

        public void LogOut()
        {
            // The stored username and password are kept; only the session and persona state are
            // cleared.
            _client.SignOut();
            Personas = new List<FlukePersona>();
            SelectedPersona = null;
            IsLoggedIn = false;
        }

        /// <summary>
        /// The projects of the selected organization, or the sub-projects of parent.
        /// </summary>
        internal async Task<IEnumerable<FlukeProject>> LoadProjects(FlukeProject parent, CancellationToken cancellationToken)
        {
            if (SelectedPersona == null)
            {
                // Without a selected persona there is nothing to query.
                return Enumerable.Empty<FlukeProject>();
            }

            // A null parent asks for the persona's top-level projects.
            var projects = await _client.GetProjectsAsync(SelectedPersona.BasePersona, parent?.BaseProject, cancellationToken);
            return projects.Select(p => new FlukeProject(this, p)).ToList();
        }

        public Task<DataTable> ReadCableIds(FlukeProject project, CancellationToken cancellationToken)
        {
            // The project must not be null, because its BaseProject is read before the client is
            // called; the client's task is returned without awaiting.
            return _client.GetCableIdsAsync(project.BaseProject, cancellationToken);
        }
    }
}
