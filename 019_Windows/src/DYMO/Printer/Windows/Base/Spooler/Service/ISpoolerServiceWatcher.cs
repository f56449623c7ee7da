namespace DYMO.Printer.Windows.Base.Spooler.Service;

/// <summary>
/// Watches the print spooler service: <see cref="WaiterTask"/> ends with true once the running
/// service leaves the running state, with false when it was not running to begin with.
/// </summary>
public interface ISpoolerServiceWatcher : IDisposable
{
    Task<bool> WaiterTask { get; }
}
