// Stand-in for the Burn engine's side (WixToolset.BootstrapperApplicationApi): the values its callers use.
namespace WixToolset.BootstrapperApplicationApi
{
    /// <summary>Level of a message written to the engine's log.</summary>
    public enum LogLevel
    {
        Standard,
        Error,
    }

    /// <summary>What the bundle was started to do.</summary>
    public enum LaunchAction
    {
        Install,
        Modify,
        Uninstall,
    }

    /// <summary>State of a package found on the machine by detect.</summary>
    public enum PackageState
    {
        Unknown,
        Absent,
        Present,
        Obsolete,
    }

    /// <summary>State a package is asked to reach by plan.</summary>
    public enum RequestState
    {
        None,
        Absent,
        Present,
        ForcePresent,
    }

    /// <summary>How much of its own UI an MSI package shows while it runs.</summary>
    public enum INSTALLUILEVEL
    {
        Default,
        None,
        Full,
    }
}
