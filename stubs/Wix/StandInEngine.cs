// Stand-in for the Burn engine (WixToolset.BootstrapperApplicationApi): a plain host loop that plays the
// engine's part for a small package list. It keeps the bundle's variables, runs detect -> plan -> apply on
// its own thread as the real engine does, raises the application's On… events, records the variables the
// application sets and ends with the status the application quits with. Nothing is installed: a package's
// state only changes in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace WixToolset.BootstrapperApplicationApi
{
    /// <summary>What executing a package ends in.</summary>
    public enum PackageOutcome
    {
        /// <summary>The package reaches the requested state.</summary>
        Requested,
        /// <summary>The package's own UI removes it (e.g. an MSI maintenance dialog's Remove).</summary>
        Remove,
        /// <summary>The user cancels in the package's own UI.</summary>
        Cancel,
    }

    /// <summary>A package of the bundle, as the stand-in engine knows it.</summary>
    public sealed class BundlePackage
    {
        public BundlePackage(string id, bool isMsi, PackageState state, PackageOutcome outcome = PackageOutcome.Requested)
        {
            Id = id;
            IsMsi = isMsi;
            State = state;
            Outcome = outcome;
        }

        public string Id { get; }
        public bool IsMsi { get; }
        public PackageState State { get; internal set; }
        public PackageOutcome Outcome { get; }
        public RequestState Requested { get; internal set; }
        public INSTALLUILEVEL UiLevel { get; internal set; }
        public bool Executes { get; internal set; }

        /// <summary>Reads "id:exe|msi:absent|present|obsolete[:requested|remove|cancel]".</summary>
        public static BundlePackage Parse(string spec)
        {
            var parts = spec.Split(':');
            if (parts.Length < 3 || parts.Length > 4 || parts[0].Length == 0)
            {
                throw new FormatException($"Package '{spec}' is not id:exe|msi:state[:outcome].");
            }

            return new BundlePackage(
                parts[0],
                string.Equals(parts[1], "msi", StringComparison.OrdinalIgnoreCase),
                Enum.Parse<PackageState>(parts[2], ignoreCase: true),
                parts.Length == 4 ? Enum.Parse<PackageOutcome>(parts[3], ignoreCase: true) : PackageOutcome.Requested);
        }
    }

    public sealed class StandInEngine : IEngine
    {
        /// <summary>HRESULT of ERROR_INSTALL_USEREXIT: the user cancelled.</summary>
        public const int UserExit = unchecked((int)0x80070642);
        private const int Failed = unchecked((int)0x80004005);

        private readonly object _lock = new object();
        private readonly Dictionary<string, string> _variables = new Dictionary<string, string>(StringComparer.Ordinal);
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private readonly List<BundlePackage> _packages;
        private BootstrapperApplication _application;
        private LaunchAction _plannedAction;

        public StandInEngine(LaunchAction action, IEnumerable<BundlePackage> packages)
        {
            Action = action;
            _packages = packages.ToList();
            _variables["NativeMachine"] = NativeMachine().ToString(CultureInfo.InvariantCulture);
            // This stub starts the value at 0 and changes it only after a successful apply. Burn
            // instead sets it to 1 when the bundle is already registered on the machine.
            _variables["WixBundleInstalled"] = "0";
        }

        public LaunchAction Action { get; }
        public IReadOnlyList<BundlePackage> Packages => _packages;
        public List<string> LogLines { get; } = new List<string>();

        /// <summary>The variables the application set, in the order set (a later value replaces an earlier one).</summary>
        public Dictionary<string, string> VariablesSetByApplication { get; } = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>The status the application quit with; null until it quits.</summary>
        public int? QuitStatus { get; private set; }

        /// <summary>Reads the command line: --action A, --package SPEC (repeatable), --variable NAME=VALUE (repeatable).</summary>
        public static StandInEngine FromCommandLine(IReadOnlyList<string> args)
        {
            var action = LaunchAction.Install;
            var packages = new List<BundlePackage>();
            var variables = new List<string>();
            for (var i = 0; i + 1 < args.Count; i += 2)
            {
                switch (args[i])
                {
                    case "--action": action = Enum.Parse<LaunchAction>(args[i + 1], ignoreCase: true); break;
                    case "--package": packages.Add(BundlePackage.Parse(args[i + 1])); break;
                    case "--variable": variables.Add(args[i + 1]); break;
                    default: throw new FormatException($"Unknown option '{args[i]}'.");
                }
            }

            var engine = new StandInEngine(action, packages);
            foreach (var variable in variables)
            {
                var split = variable.IndexOf('=');
                if (split <= 0)
                {
                    throw new FormatException($"Variable '{variable}' is not NAME=VALUE.");
                }

                engine.SetVariable(variable.Substring(0, split), variable.Substring(split + 1));
            }

            return engine;
        }

        /// <summary>Sets a bundle variable as the bundle's author or the command line would.</summary>
        public void SetVariable(string name, string value)
        {
            lock (_lock) _variables[name] = value;
        }

        /// <summary>
        /// Hosts the application: hands it the engine and the command, runs its UI on a thread of its own while detect,
        /// plan and apply run on the engine's thread, and returns the status it quit with.
        /// </summary>
        public int Run(BootstrapperApplication application)
        {
            _application = application;
            var engineThread = new Thread(() =>
            {
                foreach (var work in _work.GetConsumingEnumerable())
                {
                    work();
                }
            }) { IsBackground = true, Name = "Burn stand-in engine" };
            engineThread.Start();

            // The application's windows need a single-threaded apartment; its Main does not ask for one.
            var uiThread = new Thread(() =>
            {
                application.OnCreate(new CreateEventArgs(this, new BootstrapperCommand(Action)));
                application.Run();
            }) { Name = "Bootstrapper application" };
            if (OperatingSystem.IsWindows())
            {
                uiThread.SetApartmentState(ApartmentState.STA);
            }

            uiThread.Start();
            uiThread.Join();

            if (QuitStatus == null)
            {
                Log(LogLevel.Error, "The application returned without quitting.");
                Quit(Failed);
            }

            engineThread.Join();
            return QuitStatus.Value;
        }

        public bool ContainsVariable(string name)
        {
            lock (_lock) return _variables.ContainsKey(name);
        }

        public string GetVariableString(string name)
        {
            lock (_lock)
            {
                return _variables.TryGetValue(name, out var value)
                    ? value
                    : throw new KeyNotFoundException($"Variable '{name}' is not set.");
            }
        }

        public long GetVariableNumeric(string name)
        {
            return long.Parse(GetVariableString(name), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The formatted flag is ignored here, and the value is stored and read back as it was
        /// given. Burn marks a formatted value so that it is expanded when it is read.
        /// </summary>
        public void SetVariableString(string name, string value, bool formatted)
        {
            lock (_lock)
            {
                _variables[name] = value;
                VariablesSetByApplication[name] = value;
            }
        }

        public void Log(LogLevel level, string message)
        {
            var line = $"{level}: {message}";
            lock (_lock) LogLines.Add(line);
            // Burn writes these lines to the bundle's log file; this stub keeps them in LogLines
            // and echoes them to the console instead.
            Console.WriteLine(line);
        }

        public void Detect()
        {
            Post(RunDetect);
        }

        public void Plan(LaunchAction action)
        {
            Post(() => RunPlan(action));
        }

        /// <summary>
        /// The window handle is ignored here; Burn uses it as the parent window of the elevation
        /// prompt.
        /// </summary>
        public void Apply(IntPtr hwndParent)
        {
            Post(RunApply);
        }

        public void Quit(int exitCode)
        {
            lock (_lock)
            {
                if (QuitStatus != null)
                {
                    return;
                }

                QuitStatus = exitCode;
            }

            Log(LogLevel.Standard, $"Quit with status {exitCode}.");
            _work.CompleteAdding();
        }

        private void Post(Action work)
        {
            if (!_work.IsAddingCompleted)
            {
                _work.Add(work);
            }
        }

        private void RunDetect()
        {
            // Burn raises OnDetectBegin first and OnDetectPackageBegin before each package; this
            // stub raises only the per-package complete event and the final complete event.
            var status = 0;
            foreach (var package in _packages)
            {
                if (!Raise(nameof(BootstrapperApplication.OnDetectPackageComplete), () =>
                        _application.OnDetectPackageComplete(new DetectPackageCompleteEventArgs(package.Id, package.State))))
                {
                    status = Failed;
                    break;
                }
            }

            Raise(nameof(BootstrapperApplication.OnDetectComplete), () => _application.OnDetectComplete(new DetectCompleteEventArgs(status)));
        }

        private void RunPlan(LaunchAction action)
        {
            _plannedAction = action;
            var status = 0;
            foreach (var package in _packages)
            {
                var begin = new PlanPackageBeginEventArgs(package.Id,
                    action == LaunchAction.Uninstall ? RequestState.Absent : RequestState.Present);
                package.UiLevel = INSTALLUILEVEL.Default;
                var planned = Raise(nameof(BootstrapperApplication.OnPlanPackageBegin), () => _application.OnPlanPackageBegin(begin));
                if (planned && package.IsMsi && begin.State != RequestState.None)
                {
                    var msi = new PlanMsiPackageEventArgs(INSTALLUILEVEL.Default);
                    planned = Raise(nameof(BootstrapperApplication.OnPlanMsiPackage), () => _application.OnPlanMsiPackage(msi));
                    package.UiLevel = msi.UiLevel;
                }

                package.Requested = begin.State;
                package.Executes = begin.State switch
                {
                    RequestState.ForcePresent => true,
                    RequestState.Present => package.State != PackageState.Present,
                    RequestState.Absent => package.State == PackageState.Present,
                    _ => false,
                };
                planned = planned && Raise(nameof(BootstrapperApplication.OnPlanPackageComplete), () =>
                    _application.OnPlanPackageComplete(new PlanPackageCompleteEventArgs(package.Id, begin.State)));
                if (!planned)
                {
                    status = Failed;
                    break;
                }
            }

            Raise(nameof(BootstrapperApplication.OnPlanComplete), () => _application.OnPlanComplete(new PlanCompleteEventArgs(status)));
        }

        private void RunApply()
        {
            // Burn raises OnApplyBegin and rolls back on failure; here there is neither, so
            // packages executed before a failure keep their changed states.
            var status = 0;
            var order = _plannedAction == LaunchAction.Uninstall ? Enumerable.Reverse(_packages).ToList() : _packages;
            foreach (var package in order.Where(p => p.Executes && p.Requested != RequestState.Absent))
            {
                // Burn's OnCacheAcquireBegin names the package or container and payload being
                // acquired and can be cancelled. Here it is raised once per package that executes
                // toward a present state, with empty arguments.
                Raise(nameof(BootstrapperApplication.OnCacheAcquireBegin), () => _application.OnCacheAcquireBegin(new CacheAcquireBeginEventArgs()));
            }

            for (var i = 0; i < order.Count && status >= 0; i++)
            {
                var package = order[i];
                if (!Raise(nameof(BootstrapperApplication.OnExecutePackageBegin), () =>
                        _application.OnExecutePackageBegin(new ExecutePackageBeginEventArgs(package.Id, package.Executes))))
                {
                    status = Failed;
                    break;
                }

                if (package.Executes)
                {
                    switch (package.Outcome)
                    {
                        case PackageOutcome.Cancel:
                            status = UserExit;
                            continue;
                        case PackageOutcome.Remove:
                            package.State = PackageState.Absent;
                            break;
                        default:
                            package.State = package.Requested == RequestState.Absent ? PackageState.Absent : PackageState.Present;
                            break;
                    }
                }

                var overall = (i + 1) * 100 / order.Count;
                Raise(nameof(BootstrapperApplication.OnProgress), () => _application.OnProgress(new ProgressEventArgs(overall)));
            }

            if (status >= 0)
            {
                SetVariable("WixBundleInstalled", _plannedAction == LaunchAction.Uninstall ? "0" : "1");
            }

            Raise(nameof(BootstrapperApplication.OnApplyComplete), () => _application.OnApplyComplete(new ApplyCompleteEventArgs(status)));
        }

        /// <summary>Calls the application; an exception it throws is logged and fails the phase, as an error result would.</summary>
        private bool Raise(string eventName, Action raise)
        {
            try
            {
                raise();
                return true;
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, $"{eventName} failed: {ex.Message}");
                return false;
            }
        }

        /// <summary>IMAGE_FILE_MACHINE_* of this machine's processor.</summary>
        private static long NativeMachine()
        {
            return RuntimeInformation.OSArchitecture switch
            {
                Architecture.X86 => 0x014C,
                Architecture.Arm64 => 0xAA64,
                Architecture.Arm => 0x01C4,
                _ => 0x8664,
            };
        }

        private sealed class BootstrapperCommand : IBootstrapperCommand
        {
            public BootstrapperCommand(LaunchAction action)
            {
                Action = action;
            }

            public LaunchAction Action { get; }
        }
    }
}
