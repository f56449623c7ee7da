// Stand-in for the Burn engine's side (WixToolset.BootstrapperApplicationApi): what a bootstrapper
// application may ask of its engine.
using System;

namespace WixToolset.BootstrapperApplicationApi
{
    /// <summary>The engine as the bootstrapper application sees it.</summary>
    public interface IEngine
    {
        bool ContainsVariable(string name);

        string GetVariableString(string name);

        long GetVariableNumeric(string name);

        void SetVariableString(string name, string value, bool formatted);

        void Log(LogLevel level, string message);

        /// <summary>Starts detect; the engine answers with the OnDetect… events.</summary>
        void Detect();

        /// <summary>Starts plan for the action; the engine answers with the OnPlan… events.</summary>
        void Plan(LaunchAction action);

        /// <summary>Starts apply of the last plan; the engine answers with the OnCache…, OnExecute…, OnProgress and OnApplyComplete events.</summary>
        void Apply(IntPtr hwndParent);

        /// <summary>Ends the engine with the given status.</summary>
        void Quit(int exitCode);
    }

    /// <summary>How the bundle was started.</summary>
    public interface IBootstrapperCommand
    {
        LaunchAction Action { get; }
    }
}
