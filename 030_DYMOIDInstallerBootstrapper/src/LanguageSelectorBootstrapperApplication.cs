/*
 * Drives a WiX managed bootstrapper. It selects the MSI for the machine's native architecture,
 * asks for a language on fresh installs, and shows its own progress window. Run resolves the
 * package, starts detection and then pumps the WPF dispatcher. The engine callbacks then chain
 * detect, plan and apply, and QuitAndStopPump ends both the engine and the pump. When an installed
 * product is installed or modified again, the main MSI is forced present so it runs with its full
 * UI. After a successful apply, a second detect, plan and apply pass runs with _followUpUninstall
 * set, and the bundle uninstalls itself if the MSI is then absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WixToolset.BootstrapperApplicationApi;

namespace DYMO.ID.Installer.Bootstrapper;

public class LanguageSelectorBootstrapperApplication : BootstrapperApplication
{
    private IBootstrapperCommand _command = null!;
    private Dispatcher _uiDispatcher = null!;
    /// <summary>
    /// Read from WixBundleInstalled when detection completes, and only the value 1 counts as
    /// installed.
    /// </summary>
    private bool _alreadyInstalled;
    /// <summary>
    /// Set when planning forced the main MSI present. A successful apply then starts the follow-up
    /// detect.
    /// </summary>
    private bool _forcedMaintenanceUi;
    /// <summary>
    /// True for the second pass after a forced run. That pass skips the prompt and the forcing, and
    /// decides between a bundle uninstall and a plain exit.
    /// </summary>
    private bool _followUpUninstall;
    private PackageState _msiState = PackageState.Unknown;
    private string _msiPackageId = string.Empty;
    /// <summary>
    /// Holds mapped package IDs that do not match this machine. They are requested as None in
    /// install and modify plans.
    /// </summary>
    private HashSet<string> _unselectedMsiPackageIds = new();
    private InstallProgressPresenter _progressPresenter = null!;
    private LanguagePrompter _languagePrompter = null!;
    private System.Windows.Media.ImageSource? _windowIcon;

    protected override void OnCreate(CreateEventArgs args)
    {
        base.OnCreate(args);
        _command = args.Command;
    }

    protected override void Run()
    {
        // Captured on the thread that will pump messages, so callbacks can marshal UI work onto it
        // and shut it down.
        _uiDispatcher = Dispatcher.CurrentDispatcher;

        if (!ResolveMsiPackage())
        {
            return;
        }

        _windowIcon = WindowIconLoader.Load(Engine);
        _progressPresenter = new InstallProgressPresenter(_windowIcon);
        _languagePrompter = new LanguagePrompter(Engine, _windowIcon);

        Engine.Detect();
        // Blocks here pumping messages until QuitAndStopPump calls InvokeShutdown.
        Dispatcher.Run();
    }

    private bool ResolveMsiPackage()
    {
        // A package map lets one bundle carry several architectures. Without a map, a single
        // package must match EXPECTED_NATIVE_MACHINE exactly.
        if (Engine.ContainsVariable("MSI_PACKAGE_MAP"))
        {
            if (!ResolveFromPackageMap("MSI_PACKAGE_MAP"))
            {
                return false;
            }
        }
        else if (!ResolveFromSinglePackage())
        {
            return false;
        }

        Engine.Log(LogLevel.Standard, $"Selected MSI package '{_msiPackageId}'.");
        return true;
    }

    private bool ResolveFromSinglePackage()
    {
        if (!Engine.RequireVariable("EXPECTED_NATIVE_MACHINE"))
        {
            QuitAndStopPump(status: -1);
            return false;
        }

        var expectedNativeMachine = Engine.GetVariableNumeric("EXPECTED_NATIVE_MACHINE");
        var actualNativeMachine = Engine.GetVariableNumeric("NativeMachine");

        if (actualNativeMachine != expectedNativeMachine)
        {
            FailWithMessage(
                logMessage: $"Native architecture mismatch: bundle expects {expectedNativeMachine}, machine reports {actualNativeMachine}.",
                userMessage: UiStrings.ArchitectureMismatchMessage);
            return false;
        }

        if (!Engine.RequireVariable("MSI_PACKAGE_ID"))
        {
            QuitAndStopPump(status: -1);
            return false;
        }

        _msiPackageId = Engine.GetVariableString("MSI_PACKAGE_ID");
        return true;
    }

    private bool ResolveFromPackageMap(string variableName)
    {
        var map = new Dictionary<long, string>();
        // Entries take the form machine=packageId and are separated by semicolons, so '1=A;2=B'
        // maps 1 to A. A non-numeric machine, an empty ID, an extra '=' or a repeated machine
        // number stops setup with -1.
        foreach (var entry in Engine.GetVariableString(variableName).Split(
                     ';',
                     StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = entry.Split('=');
            if (parts.Length != 2 || !long.TryParse(parts[0], out var machine) || parts[1].Length == 0 || !map.TryAdd(machine,
                    parts[1]))
            {
                Engine.Log(LogLevel.Error, $"Malformed '{variableName}' entry '{entry}'.");
                QuitAndStopPump(status: -1);
                return false;
            }
        }

        var nativeMachine = Engine.GetVariableNumeric("NativeMachine");
        if (!map.TryGetValue(nativeMachine, out var packageId))
        {
            FailWithMessage(
                logMessage:
                    $"No MSI package in this bundle for native machine {nativeMachine} " +
                    $"(bundle supports: {string.Join(", ", map.Keys)}).",
                userMessage: UiStrings.ArchitectureMismatchMessage);
            return false;
        }

        _msiPackageId = packageId;
        // Every other mapped ID becomes unselected, so OnPlanPackageBegin can keep those packages
        // out of the plan.
        _unselectedMsiPackageIds = new HashSet<string>(map.Values.Where(id => id != packageId));
        return true;
    }

    /// <summary>
    /// Logs any exception with the handler's name before rethrowing it, so the failure is recorded
    /// in the engine log.
    /// </summary>
    private void SafeHandle(Action handler, string handlerName)
    {
        try
        {
            handler();
        }
        catch (Exception ex)
        {
            Engine.Log(LogLevel.Error, $"Unhandled exception in {handlerName}: {ex}");
            throw;
        }
    }

    protected override void OnPlanMsiPackage(PlanMsiPackageEventArgs args)
    {
        // Full UI level lets Windows Installer show its own dialogs while the MSI executes.
        args.UiLevel = INSTALLUILEVEL.Full;
        base.OnPlanMsiPackage(args);
    }

    protected override void OnDetectPackageComplete(DetectPackageCompleteEventArgs args)
    {
        base.OnDetectPackageComplete(args);

        // Keeps the detected state of the selected MSI only, and ignores the states of all other
        // packages.
        if (args.PackageId == _msiPackageId)
        {
            _msiState = args.State;
        }
    }

    protected override void OnDetectComplete(DetectCompleteEventArgs args)
    {
        SafeHandle(() =>
        {
            if (args.Status < 0)
            {
                QuitAndStopPump(args.Status);
                return;
            }

            // Second pass after a forced run. If the MSI is now absent, the whole bundle is
            // uninstalled; otherwise setup ends with status 0.
            if (_followUpUninstall)
            {
                if (_msiState == PackageState.Absent)
                {
                    _progressPresenter.ResetPendingWork();
                    Engine.Plan(LaunchAction.Uninstall);
                }
                else
                {
                    QuitAndStopPump(status: 0);
                }
                return;
            }

            if (_msiState == PackageState.Obsolete)
            {
                FailWithMessage(
                    logMessage: "A newer version of the product is already installed (package state Obsolete) - nothing will be planned.",
                    userMessage: UiStrings.GenuineDowngradeMessage);
                return;
            }

            _alreadyInstalled = Engine.GetVariableNumeric("WixBundleInstalled") == 1;

            // The prompt appears only for an Install action when the bundle is not installed.
            // Invoke runs Prompt on the UI thread and returns its bool. Cancelling quits with
            // status 0 rather than an error.
            if (_command.Action == LaunchAction.Install && !_alreadyInstalled &&
                !_uiDispatcher.Invoke(_languagePrompter.Prompt))
            {
                QuitAndStopPump(status: 0);
                return;
            }

            // The pending flag is cleared before each plan, so it reflects only the packages
            // planned this time.
            _progressPresenter.ResetPendingWork();
            Engine.Plan(_command.Action);
        }, nameof(OnDetectComplete));

        base.OnDetectComplete(args);
    }

    protected override void OnPlanPackageBegin(PlanPackageBeginEventArgs args)
    {
        base.OnPlanPackageBegin(args);

        // Packages for other architectures are skipped on install or modify. During uninstall and
        // the follow-up pass they keep the engine's request.
        if (_unselectedMsiPackageIds.Contains(args.PackageId)
            && !_followUpUninstall
            && _command.Action != LaunchAction.Uninstall)
        {
            args.State = RequestState.None;
            return;
        }

        if (_followUpUninstall)
        {
            return;
        }

        var isInstallOrModify = _command.Action is LaunchAction.Install or LaunchAction.Modify;

        if (!isInstallOrModify || !_alreadyInstalled || args.PackageId != _msiPackageId)
        {
            return;
        }

        // Forcing an already installed MSI present makes it execute again with its full UI.
        args.State = RequestState.ForcePresent;

        _forcedMaintenanceUi = true;
    }

    protected override void OnPlanPackageComplete(PlanPackageCompleteEventArgs args)
    {
        base.OnPlanPackageComplete(args);

        // Only packages other than the main MSI count as pending work. For example, another
        // package requested Present makes the progress window visible.
        if (args.PackageId != _msiPackageId && args.Requested != RequestState.None)
        {
            _progressPresenter.MarkPendingWork();
        }
    }

    protected override void OnPlanComplete(PlanCompleteEventArgs args)
    {
        SafeHandle(() =>
        {
            if (args.Status >= 0)
            {
                // The texts follow the tag recovered from TRANSFORMS, and fall back to the first
                // table entry when no tag matches.
                var texts = UiStrings.GetProgressTexts(_languagePrompter.GetSelectedLanguageTag());
                _progressPresenter.EnsureVisible(_uiDispatcher, texts);
                // EnsureVisible must run first, because it creates the window whose handle becomes
                // the parent for apply.
                Engine.Apply(_progressPresenter.WindowHandle);
            }
            else
            {
                QuitAndStopPump(args.Status);
            }
        }, nameof(OnPlanComplete));

        base.OnPlanComplete(args);
    }

    protected override void OnCacheAcquireBegin(CacheAcquireBeginEventArgs args)
    {
        SafeHandle(() =>
        {
            _progressPresenter.ShowPreparing();
        }, nameof(OnCacheAcquireBegin));

        base.OnCacheAcquireBegin(args);
    }

    protected override void OnExecutePackageBegin(ExecutePackageBeginEventArgs args)
    {
        SafeHandle(() =>
        {
            // Packages that will not execute leave the status text unchanged.
            if (!args.ShouldExecute)
            {
                return;
            }

            if (args.PackageId == _msiPackageId)
            {
                _progressPresenter.ShowExecutingMsi();
            }
        }, nameof(OnExecutePackageBegin));

        base.OnExecutePackageBegin(args);
    }

    protected override void OnProgress(ProgressEventArgs args)
    {
        SafeHandle(() =>
        {
            _progressPresenter.UpdateProgress(args.OverallPercentage);
        }, nameof(OnProgress));

        base.OnProgress(args);
    }

    protected override void OnApplyComplete(ApplyCompleteEventArgs args)
    {
        SafeHandle(() =>
        {
            // Only the first successful forced apply starts another detect. The follow-up apply,
            // or any failure, ends setup with its status.
            if (args.Status >= 0 && _forcedMaintenanceUi && !_followUpUninstall)
            {
                _followUpUninstall = true;
                Engine.Detect();
            }
            else
            {
                QuitAndStopPump(args.Status);
            }
        }, nameof(OnApplyComplete));

        base.OnApplyComplete(args);
    }

    /// <summary>
    /// Logs the error, shows it in a blocking message box, and then quits with status -1.
    /// </summary>
    private void FailWithMessage(string logMessage, string userMessage)
    {
        Engine.Log(LogLevel.Error, logMessage);
        System.Windows.MessageBox.Show(
            userMessage,
            UiStrings.MessageBoxTitle,
            MessageBoxButton.OK,
            MessageBoxImage.Error);
        QuitAndStopPump(status: -1);
    }

    /// <summary>
    /// Quitting the engine alone would leave Dispatcher.Run blocking in Run, so the pump is shut
    /// down as well.
    /// </summary>
    private void QuitAndStopPump(int status)
    {
        Engine.Quit(status);
        _uiDispatcher.InvokeShutdown();
    }
}
