/*
 * Turns culture tags into installer languages and picks the dialog's initial choice. The default
 * is an exact match to the current UI culture, then one sharing its two-letter language, then the
 * first entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using DYMO.ID.Installer.Bootstrapper.MVVM;

namespace DYMO.ID.Installer.Bootstrapper.ViewModels
{
    /// <summary>
    /// Represents an installer language.
    /// </summary>
    public struct InstallLanguage
    {
        public string Tag { get; set; }
        public string NativeName { get; set; }
        public int Lcid { get; set; }
    }

    /// <summary>
    /// View model for the language selection dialog.
    /// </summary>
    public class LanguageSelectionViewModel : BaseViewModel
    {
        private InstallLanguage _selectedLanguage;

        public LanguageSelectionViewModel(string[] languageTags, Action okAction)
        {
            var languages = new List<InstallLanguage>();
            languages.AddRange(languageTags.Select(tag =>
            {
                // GetCultureInfo throws for a tag it does not recognize, so one bad tag stops
                // construction.
                var culture = CultureInfo.GetCultureInfo(tag);
                return new InstallLanguage { Tag = tag, NativeName = culture.NativeName, Lcid = culture.LCID };
            }));
            Languages = languages.AsReadOnly();

            var uiCulture = CultureInfo.CurrentUICulture;
            var match = Languages.FirstOrDefault(language => language.Tag == uiCulture.Name);
            // InstallLanguage is a struct, so FirstOrDefault yields a default value with a null
            // Tag when nothing matches; a null Tag therefore means no match.
            if (match.Tag == null)
            {
                match = Languages.FirstOrDefault(language =>
                    CultureInfo.GetCultureInfo(language.Tag).TwoLetterISOLanguageName == uiCulture.TwoLetterISOLanguageName);
            }

            // With tags en-US and fr-FR and UI culture fr-CA, no exact match exists, so fr-FR wins
            // on "fr". An empty tag list makes Languages[0] throw.
            SelectedLanguage = match.Tag == null ? Languages[0] : match;
            OkCommand = new RelayCommand(okAction, null);
        }

        public IReadOnlyList<InstallLanguage> Languages { get; }

        public InstallLanguage SelectedLanguage
        {
            get => _selectedLanguage;
            set => SetField(ref _selectedLanguage, value);
        }

        public ICommand OkCommand { get; }
    }
}
