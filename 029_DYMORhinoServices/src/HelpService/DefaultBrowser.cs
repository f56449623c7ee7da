/*
 * Opens a URI in the executable that Windows associates with the https open verb, starting that
 * program directly instead of through the shell. GetExecutable calls the association API twice:
 * first with a null buffer to learn the needed length, then with a buffer of that size.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace DYMO.Rhino.Services.HelpService
{
    internal static class DefaultBrowser
    {
        const uint AssocFNone = 0;
        const uint AssocStrExecutable = 2;

        [DllImport("shlwapi.dll", EntryPoint = "AssocQueryStringW", CharSet = CharSet.Unicode)]
        static extern int AssocQueryStringW(
            uint flags,
            uint str,
            string association,
            string extra,
            StringBuilder output,
            ref uint outputLength);

        static string GetExecutable()
        {
            uint outputLength = 0;
            // This first call only fills outputLength; its return value is ignored.
            AssocQueryStringW(
                AssocFNone,
                AssocStrExecutable,
                "https",
                "open",
                null,
                ref outputLength);

            var output = new StringBuilder((int)outputLength);
            int hr = AssocQueryStringW(
                AssocFNone,
                AssocStrExecutable,
                "https",
                "open",
                output,
                ref outputLength);

            // A nonzero result from the second call becomes a Win32Exception carrying that code.
            if (hr != 0)
                throw new Win32Exception(hr);

            return output.ToString();
        }

        public static void Open(Uri uri)
        {
            string exePath = GetExecutable();
            var psi = new ProcessStartInfo
            {
                FileName = exePath,              // full path to .exe
                Arguments = uri.AbsoluteUri,
                UseShellExecute = false          // run directly, not via Shell
            };
            // The process is started and its handle disposed at once; the method does not wait for
            // the browser.
            using (Process.Start(psi)) { }
        }
    }
}
