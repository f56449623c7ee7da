using System;
using System.ComponentModel;
using System.Threading.Tasks;
using DYMO.Printer.Windows.Base.SpoolerApi;
using SpoolerHelper = DYMO.Printer.Windows.Base.SpoolerApi.SpoolerHelper;

namespace DYMO.Printer.Windows.Base.Spooler;

[System.Diagnostics.DebuggerDisplay("{Name}")]
public class SpoolerPrinterDriver
{
    private readonly string _printerDriverName;
    private readonly string? _infPath;

    public SpoolerPrinterDriver(string printerDriverName, string? infPath = null)
    {
        _printerDriverName = printerDriverName;
        _infPath = infPath;
    }

    public string Name => _printerDriverName;

    public bool? IsUsed()
    {
        try
        {
            return SpoolerHelper.IsPrinterDriverUsed(_printerDriverName);
        }
        catch (Win32Exception)
        {
            return null;
        }
    }

    // If the deletion fails, for example when the printer service was still busy , it will make up to 5 attempts to delete.
    // It may happen after restart the printer service. the delay before deletion can help to avoid this.
    public bool Delete()
    {
        for (int i = 1; i <= 5; i++)
        {
            try
            {
                SpoolerHelper.DeletePrinterDriver(_printerDriverName);
                return true;
            }
            catch (Win32Exception)
            {
            }

            System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(500));
        }

        return false;
    }

    public bool Uninstall()
    {
        if (_infPath == null)
        {
            return false;
        }

        try
        {
            return SpoolerHelper.DeletePrinterDriverPackage(_infPath);
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    public async Task<bool> DeleteAsync()
    {
        // If the deletion fails, for example when the printer service was still busy , it will make up to 5 attempts to delete.
        // It may happen after restart the printer service. the delay before deletion can help to avoid this.
        for (int attempt = 1; attempt <= 5; attempt++)
        {
            try
            {
                SpoolerHelper.DeletePrinterDriver(_printerDriverName);
                return true;
            }
            catch (Win32Exception)
            {
            }

            await Task.Delay(TimeSpan.FromMilliseconds(500));
        }

        return false;
    }

}
