/*
 * Reads values out of spooler change-notification records: GetString turns a record's buffer into
 * a string, and two readers reinterpret the record's first DWORD as printer attribute or printer
 * status flags. DebugPrint walks the entries of a PRINTER_NOTIFY_INFO block, branching first on
 * notification type and then on printer field. All readers take the record by ref, so the native
 * struct is not copied. Each reader assumes the record really carries the shape it reads, because
 * NotifyData is a union whose string and number views overlap.
 */
using System;
using System.Runtime.InteropServices;
using DYMO.Printer.Windows.Base.SpoolerApi;
using Windows.Win32.Graphics.Printing;

namespace DYMO.Printer.Windows.Base.Spooler.Monitoring;

internal static class PrinterNotifyHelper
{
    public static void DebugPrint(ref PRINTER_NOTIFY_INFO info)
    {
        // Only the first info.Count entries of aData are visited; Count is the number of records
        // the spooler filled in.
        for (int i = 0; i < info.Count; i++)
        {
            // Type decides whether Field names a printer field or a job field, so the inner switch
            // on PrinterNotifyField is only meaningful under the printer case.
            switch ((NotifyType)info.aData[i].Type)
            {
                case NotifyType.Printer:
                    switch ((PrinterNotifyField)info.aData[i].Field)
                    {
                        case PrinterNotifyField.ServerName:
                            break;
                        case PrinterNotifyField.PrinterName:
                            break;
                        case PrinterNotifyField.ShareName:
                            break;
                        case PrinterNotifyField.PortName:
                            break;
                        case PrinterNotifyField.DriverName:
                            break;
                        case PrinterNotifyField.Comment:
                            break;
                        case PrinterNotifyField.Location:
                            break;
                        case PrinterNotifyField.DevMode:
                            break;
                        case PrinterNotifyField.SeparatorFile:
                            break;
                        case PrinterNotifyField.PrintProcessor:
                            break;
                        case PrinterNotifyField.Parameters:
                            break;
                        case PrinterNotifyField.DataType:
                            break;
                        case PrinterNotifyField.SecurityDescriptor:
                            break;
                        case PrinterNotifyField.Attributes:
                            break;
                        case PrinterNotifyField.Priority:
                            break;
                        case PrinterNotifyField.DefaultPriority:
                            break;
                        case PrinterNotifyField.StartTime:
                            break;
                        case PrinterNotifyField.UntilTime:
                            break;
                        case PrinterNotifyField.Status:
                            break;
                    }

                    break;
                
                case NotifyType.Job:
                    break;
            }
        }
    }
    
    public static unsafe string GetString(ref PRINTER_NOTIFY_INFO_DATA printerNotifyInfoData)
    {
        // For string fields the union holds pBuf and its byte count cbBuf. Casting the bytes to
        // UTF-16 chars halves the length, so a cbBuf of 12 gives 6 chars, and a trailing odd byte
        // is dropped.
        var span = MemoryMarshal.Cast<byte, char>(new Span<byte>(printerNotifyInfoData.NotifyData.Data.pBuf,
            (int)printerNotifyInfoData.NotifyData.Data.cbBuf));
        // cbBuf includes the terminating null, so the last char is removed: the six chars
        // "LABEL\0" become "LABEL". A cbBuf below 2 leaves no char to drop, the slice length
        // becomes -1, and Slice throws ArgumentOutOfRangeException.
        span = span.Slice(0, span.Length - 1);
        return new string(span);
    }

    public static unsafe PrinterAttribute GetPrinterAttribute(ref PRINTER_NOTIFY_INFO_DATA printerNotifyInfoData)
    {
        // For attribute fields the union carries numbers instead of a buffer, so only adwData[0]
        // is read and cast; the second DWORD is ignored.
        return (PrinterAttribute)printerNotifyInfoData.NotifyData.adwData[0];
    }

    public static unsafe PrinterStatus GetPrinterStatus(ref PRINTER_NOTIFY_INFO_DATA printerNotifyInfoData)
    {
        // Status fields use the same numeric view, and the first DWORD is reinterpreted as
        // PrinterStatus flags.
        return (PrinterStatus)printerNotifyInfoData.NotifyData.adwData[0];
    }
}
