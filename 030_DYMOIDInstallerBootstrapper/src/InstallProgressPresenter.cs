/*
 * Shows one progress window for the install and updates it. The window is created lazily on the UI
 * dispatcher. While planning, the bootstrapper resets and then marks pending work. EnsureVisible
 * builds the window once, records its handle for the engine, and shows or hides it depending on
 * whether any pending work was marked. Later calls switch the status text and push percentages
 * through the window's own dispatcher. Until the window exists, those calls do nothing because of
 * the null-conditional access.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using DYMO.ID.Installer.Bootstrapper.Dialogs;
using DYMO.ID.Installer.Bootstrapper.ViewModels;

namespace DYMO.ID.Installer.Bootstrapper;

internal sealed class InstallProgressPresenter
{
    private readonly ImageSource? _windowIcon;
    private ProgressWindow? _window;
    private ProgressViewModel? _viewModel;
    /// <summary>
    /// Set while planning whenever a package other than the main MSI will change. When it is false,
    /// the window stays hidden and ShowPreparing does nothing.
    /// </summary>
    private bool _hasPendingWork;

    public InstallProgressPresenter(ImageSource? windowIcon)
    {
        _windowIcon = windowIcon;
    }

    public nint WindowHandle { get; private set; }

    public void ResetPendingWork()
    {
        _hasPendingWork = false;
    }

    public void MarkPendingWork()
    {
        _hasPendingWork = true;
    }

    public void EnsureVisible(System.Windows.Threading.Dispatcher uiDispatcher, ProgressTexts texts)
    {
        uiDispatcher.Invoke(() =>
        {
            if (_window is null)
            {
                _viewModel = new ProgressViewModel(texts);
                var window = new ProgressWindow
                {
                    Icon = _windowIcon,

                };

                window.DataContext = _viewModel;
                _window = window;
                _window.Show();

                // The handle is read after Show so that the underlying Win32 window already
                // exists. The bootstrapper passes it to Engine.Apply as the parent window.
                WindowHandle = new WindowInteropHelper(_window).Handle;
            }

            if (_hasPendingWork)
            {
                _window.Show();
                _window.Activate();
            }
            else
            {
                // The window is hidden rather than closed, so it and its handle stay alive for the
                // whole apply.
                _window.Hide();
            }
        });
    }

    public void ShowPreparing()
    {
        if (!_hasPendingWork)
        {
            return;
        }

        _window?.Dispatcher.Invoke(() =>
        {
            _window.Show();
            if (_viewModel != null) _viewModel.StatusText = _viewModel.Texts.PreparingInstallation;
        });
    }

    public void ShowExecutingMsi()
    {
        _window?.Dispatcher.Invoke(() =>
        {
            _window.Show();
            // The overall bar is turned off while the main MSI executes, because that package is
            // planned with its own full UI.
            if (_viewModel != null) _viewModel.IsOverallProgressVisible = false;
            if (_viewModel != null) _viewModel.StatusText = _viewModel.Texts.ProcessingWindowsInstaller;
        });
    }

    public void UpdateProgress(int percentage)
    {
        _window?.Dispatcher.Invoke(() =>
        {
            if (_viewModel != null) _viewModel.Progress = percentage;
        });
    }
}
