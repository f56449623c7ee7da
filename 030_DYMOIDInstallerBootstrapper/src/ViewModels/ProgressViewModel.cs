/*
 * Holds what the install or repair progress window binds to: fixed texts, a status line, a
 * progress number and whether overall progress is shown.
 */
using DYMO.ID.Installer.Bootstrapper.MVVM;

namespace DYMO.ID.Installer.Bootstrapper.ViewModels
{
    /// <summary>
    /// View model for the modern Install / Repair flow.
    /// </summary>
    internal class ProgressViewModel : BaseViewModel
    {
        private string _statusText;
        private int _progress;
        private bool _isOverallProgressVisible;

        public ProgressViewModel(ProgressTexts texts)
        {
            Texts = texts;
            // Backing fields are set directly, so the status starts as the preparing text without
            // going through SetField.
            _statusText = texts.PreparingInstallation;
            _isOverallProgressVisible = true;
        }

        public ProgressTexts Texts { get; }

        /// <summary>
        /// Read straight from Texts, which is fixed at construction.
        /// </summary>
        public string WindowTitle => Texts.WindowTitle;

        public string StatusText
        {
            get => _statusText;
            set => SetField(ref _statusText, value);
        }

        public int Progress
        {
            get => _progress;
            set => SetField(ref _progress, value);
        }

        public bool IsOverallProgressVisible
        {
            get => _isOverallProgressVisible;
            set => SetField(ref _isOverallProgressVisible, value);
        }
    }
}
