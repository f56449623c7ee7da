/*
 * Wraps one printer queue identified by name and forwards each query or action to SpoolerHelper.
 * Most public methods first check that a printer with exactly this name is installed, and they
 * turn Win32Exception into a fallback value so callers get results instead of exceptions. For the
 * bool? queries, a missing printer gives null. A Win32Exception gives false in most of them but
 * null in IsPrinterPnpDeviceConnected. GetMonitorName is the one method that calls through without
 * either guard.
 */
using DYMO.Printer.Windows.Base.ConfigurationManagerApi;
using DYMO.Printer.Windows.Base.SpoolerApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading;
using Windows.Win32.Graphics.Printing;

namespace DYMO.Printer.Windows.Base.Spooler;

[System.Diagnostics.DebuggerDisplay("{Name}")]
public class SpoolerPrinter
{
    private readonly string _printerName;

    public SpoolerPrinter(string printerName)
    {
        _printerName = printerName;
    }

    public string Name => _printerName;

    public IEnumerable<string> EnumPrinterJobs()
    {
        try
        {
            if (!IsValidPrinter())
            {
                return [];
            }

            return SpoolerHelper.EnumJobs(_printerName).Select(x =>
            {
                // Each job becomes a line such as "Queue : 7:  Printing", built from the printer
                // name, the job id and the status cast to JobStatus.
                return $"{x.pPrinterName.ToString()} : {x.JobId.ToString()}:  {(JobStatus)x.Status}";
            });
        }
        catch (Win32Exception)
        {
            return [];
        }
    }

    public bool PurgePrinter(bool waitOnFinish = false)
    {
        try
        {
            if (!IsValidPrinter())
            {
                return false;
            }

            // The purge is issued before any waiting, so if the wait later times out, the queue
            // has still been purged even though false is reported.
            SpoolerHelper.PurgePrinter(_printerName);

            if (waitOnFinish)
            {
                // Polls the job list every 500 ms for at most two minutes. If the queue never
                // becomes empty, a TimeoutException is thrown and caught below, giving false.
                WaitUntilQueueIsEmpty(TimeSpan.FromMinutes(2), TimeSpan.FromMilliseconds(500));
            }

            return true;
        }
        catch (Win32Exception)
        {
            return false;
        }
        catch (TimeoutException)
        {
            return false;
        }
    }

    public bool? IsPrinterShared()
    {
        try
        {
            // A missing printer gives null; a spooler error gives false.
            return IsValidPrinter() ? SpoolerHelper.IsPrinterShared(_printerName) : null;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    public bool? HasWorkOfflineAttribute()
    {
        try
        {
            return IsValidPrinter() ? SpoolerHelper.HasWorkOfflineAttribute(_printerName) : null;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    public bool SetWorkOfflineAttribute(bool on)
    {
        try
        {
            // The && short-circuits, so the attribute is only changed when the printer exists;
            // otherwise the result is false.
            return IsValidPrinter() && SpoolerHelper.SetWorkOfflineAttribute(_printerName, on);
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    public bool? IsConnected()
    {
        try
        {
            return IsValidPrinter() ? SpoolerHelper.IsConnected(_printerName) : null;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    public bool? IsConnectedLegacy()
    {
        try
        {
            return IsValidPrinter() ? SpoolerHelper.IsConnectedLegacy(_printerName) : null;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    public bool? IsLocal()
    {
        try
        {
            return IsValidPrinter() ? SpoolerHelper.IsPrinterLocal(_printerName) : null;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    public bool? IsRemote()
    {
        try
        {
            return IsValidPrinter() ? SpoolerHelper.IsPrinterRemote(_printerName) : null;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    public bool? IsPrinterPnpDeviceConnected()
    {
        try
        {
            // Here a spooler error also gives null, so null cannot tell a missing printer from a
            // failed query.
            return IsValidPrinter() ? SpoolerHelper.IsPrinterPnpDeviceConnected(_printerName) : null;
        }
        catch (Win32Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// The Windows 8 platform mark makes the platform analyzer warn callers that target earlier
    /// systems.
    /// </summary>
    [SupportedOSPlatform("windows8.0")]
    public CfgMgrDeviceInstanceNotifier TryGetDeviceNotifier()
    {
        try
        {
            return IsValidPrinter() ? SpoolerHelper.TryGetDeviceNotifier(_printerName) : null;
        }
        catch (Win32Exception)
        {
            return null;
        }
    }

    public bool RemovePrinterShares()
    {
        try
        {
            return IsValidPrinter() && SpoolerHelper.RemovePrinterShare(_printerName);
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    public bool DeletePrinter()
    {
        try
        {
            if (!IsValidPrinter())
            {
                return false;
            }

            SpoolerHelper.DeletePrinter(_printerName);
            return true;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }
    
    public SpoolerPrinterDriver? GetPrinterDriver()
    {
        try
        {
            if (!IsValidPrinter())
            {
                return null;
            }
            
            // The driver name and INF path come from a single lookup; the INF path is what allows
            // Uninstall on the returned driver to act.
            var (driverName, driverInf) = SpoolerHelper.GetPrinterDriverInfo(_printerName);
            return new SpoolerPrinterDriver(driverName, driverInf);
        }
        catch (Win32Exception)
        {
            return null;
        }
    }

    public string? GetPrinterDriverName()
    {
        try
        {
            return IsValidPrinter() ? SpoolerHelper.GetPrinterDriverName(_printerName) : null;
        }
        catch (Win32Exception)
        {
            return null;
        }
    }

    public SpoolerPort[]? GetPort()
    {
        try
        {
            if (!IsValidPrinter())
            {
                return null;
            }
            
            // The port field can list several ports separated by semicolons: "USB001;USB002"
            // yields two SpoolerPort objects, and an empty string yields one port with an empty
            // name.
            return SpoolerHelper.GetPortName(_printerName).Split(';')
                .Select(x => new SpoolerPort(x)).ToArray();
        }
        catch (Win32Exception)
        {
            return null;
        }
    }

    public string? GetMonitorName()
    {
        // There is no existence check or catch here, so whatever SpoolerHelper returns or throws
        // reaches the caller directly.
        return SpoolerHelper.GetMonitorName(_printerName);
    }

    private bool IsValidPrinter()
    {
        // Matches exactly and case-sensitively against names from a level-4 enumeration, so each
        // guarded call pays for a full enumeration. After the queue is renamed, this object
        // behaves as if the printer were missing.
        return SpoolerHelper.EnumeratePrinters4().Any(x => x.pPrinterName.ToString() == _printerName);
    }

    public IEnumerable<PaperInfo> GetPaperInfo()
    {
        try
        {
            return IsValidPrinter() ? SpoolerHelper.GetPaperInfo(_printerName) : [];
        }
        catch (Win32Exception)
        {
            return [];
        }
    }

    private void WaitUntilQueueIsEmpty(TimeSpan timeout, TimeSpan pollInterval)
    {
        // The deadline uses UTC, so daylight-saving shifts do not change the wait. The queue is
        // checked before the first sleep, so an already empty queue returns at once.
        var deadline = DateTime.UtcNow + timeout;
        while (DateTime.UtcNow < deadline)
        {
            if (!SpoolerHelper.EnumJobs(_printerName).Any())
            {
                return;
            }

            Thread.Sleep(pollInterval);
        }

        throw new TimeoutException("Print queue did not become empty within the timeout.");
    }
}
