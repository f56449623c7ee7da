/*
 * Polls WMI once a second until no Win32_PrintJob remains whose Name starts with the printer name
 * and a comma, letting callers wait for earlier jobs to finish. Cancellation is checked before
 * each wait, and the delay itself can also be cancelled.
 */
using System;
using System.Management;
using System.Threading;
using System.Threading.Tasks;

namespace DYMO.Rhino.Services.HelpService
{
    internal static class PrintQueueMonitor
    {
        private static bool HasActiveJobs(string printerName)
        {
            using (ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_PrintJob WHERE Name LIKE '" + EscapeWqlLike(printerName) + ",%'"))
            {
                using (ManagementObjectCollection oReturnCollection = query.Get())
                {
                    return oReturnCollection.Count > 0;
                }
            }
        }

        private static string EscapeWqlLike(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // Backslash and quote are escaped for the WQL string literal; the characters [, % and
            // _ are bracketed so LIKE matches them literally.
            return value
                .Replace("\\", "\\\\")
                .Replace("'", "\\'")
                .Replace("[", "[[]")
                .Replace("%", "[%]")
                .Replace("_", "[_]");
        }

        internal static async Task WaitTillPreviousJobsFinished(string printerName, CancellationToken cancellationToken)
        {
            // The WMI query runs synchronously each loop; the method returns at once if no job is
            // queued.
            while (HasActiveJobs(printerName))
            {
                cancellationToken.ThrowIfCancellationRequested();
                await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
            }
        }

    }
}
