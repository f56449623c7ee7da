/*
 * Asks the PrintTicket provider for the PrintCapabilities document of a printer for a given
 * PrintTicket and returns it as UTF-8 text. Any failing step returns an empty string. The ticket
 * goes in through a stream over an HGLOBAL copy of its bytes. The capabilities come out in a
 * second memory stream, which is rewound and read in 4096-byte chunks.
 */
using Windows.Win32;
using System.Runtime.InteropServices;
using System.Text;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Printing.PrintTicket;
using Windows.Win32.System.Com;

namespace DYMO.Printer.Windows.Base.PrintTicketApi;

public static class PrintCapabilitiesHelper
{
    public static unsafe string Get(string printerName, string printTicketXml)
    {
        var opened = PInvoke.PTOpenProvider(printerName, 1, out var hProvider);
        if (opened.Failed)
            return string.Empty;

        using (hProvider)
        {
            var bytes = new UTF8Encoding(false).GetBytes(printTicketXml);
            var pBuf = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, pBuf, bytes.Length); // pPrintTicket block does not need to be HGLOBAL allocated, but I couldn't write there the plain PrintTicket document. I'd rather want to have a read-only memory stream that contains it.

            var createStreamResult =
                PInvoke.CreateStreamOnHGlobal((HGLOBAL)pBuf, true, out var pPrintTicket);
            if (createStreamResult.Failed)
                return string.Empty;

            // A null HGLOBAL lets the stream allocate and grow its own memory for the provider to
            // write into.
            var createStreamResult2 =
                PInvoke.CreateStreamOnHGlobal(HGLOBAL.Null, true, out var pPrintCapabilities);
            if (createStreamResult2.Failed)
                return string.Empty;

            // The error message is released here when the call fails, and by the finally block
            // when it succeeds.
            var caps = PInvoke.PTGetPrintCapabilities(hProvider, pPrintTicket, pPrintCapabilities, out var errorMessage);
            if (caps.Failed)
            {
                errorMessage.Dispose();
                return string.Empty;
            }
            try
            {
                // Writing leaves the stream position at the end of the data, so the stream is
                // rewound before reading.
                pPrintCapabilities.Seek(0, System.IO.SeekOrigin.Begin, null);

                var buffer = new byte[4096];
                using var memoryStream = new System.IO.MemoryStream();
                uint bytesRead = 0;

                // Reading stops at the first read that returns zero bytes. For example, 9000 bytes
                // arrive as 4096, 4096, 808 and then 0.
                do
                {
                    bytesRead = 0;
                    unsafe
                    {
                        fixed (byte* pBuffer = buffer)
                        {
                            var read = pPrintCapabilities.Read(pBuffer, (uint)buffer.Length, &bytesRead);
                            if (read.Failed)
                                return string.Empty;
                        }
                    }
                    if (bytesRead > 0)
                        memoryStream.Write(buffer, 0, (int)bytesRead);
                }
                while (bytesRead > 0);

                var caps2 = Encoding.UTF8.GetString(memoryStream.ToArray());
                return caps2;
            }
            finally
            {
                errorMessage.Dispose();
            }
        }
    }
}
