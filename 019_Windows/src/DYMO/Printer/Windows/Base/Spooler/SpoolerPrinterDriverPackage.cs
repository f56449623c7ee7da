/*
 * Static entry points that upload, check, install and delete printer driver packages by INF path.
 * Every method turns COMException and Win32Exception into false, and on failure storagePath is set
 * to empty, so callers only need to branch on the result. Upload and Check call the same helper
 * and differ only in the flag they pass.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DYMO.Printer.Windows.Base.SpoolerApi;

namespace DYMO.Printer.Windows.Base.Spooler;

public static class SpoolerPrinterDriverPackage
{
    public static bool Upload(string infPath, out string storagePath)
    {
        try
        {
            return SpoolerHelper.UploadPrinterDriverPackage(infPath, false, out storagePath);
        }
        catch (COMException)
        {
            storagePath = string.Empty;
            return false;
        }
        catch (Win32Exception)
        {
            storagePath = string.Empty;
            return false;
        }
    }

    public static bool Check(string infPath, out string storagePath)
    {
        try
        {
            return SpoolerHelper.UploadPrinterDriverPackage(infPath, true, out storagePath);
        }
        catch (COMException)
        {
            storagePath = string.Empty;
            return false;
        }
        catch (Win32Exception)
        {
            storagePath = string.Empty;
            return false;
        }
    }

    public static bool Install(string infPath, string driverName, bool smartUpdate)
    {
        try
        {
            return SpoolerHelper.InstallPrinterDriverFromPackage(infPath, driverName, smartUpdate);
        }
        catch (COMException)
        {
            return false;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    public static bool Delete(string infPath)
    {
        // Only an INF path that begins with the system directory, compared case-insensitively, is
        // passed on; any other path returns false without contacting the spooler. For example,
        // with a system directory of C:\Windows\system32, a path under
        // C:\Windows\System32\DriverStore qualifies.
        if (!infPath.StartsWith(Environment.SystemDirectory, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        try
        {
            return SpoolerHelper.DeletePrinterDriverPackage(infPath);
        }
        catch (COMException)
        {
            return false;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }
    
}
