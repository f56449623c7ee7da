/*
 * Contract for a strategy that exposes a queue of cached print jobs and a check of their cassette
 * compatibility.
 */
using System.Collections.Generic;
using DYMO.Rhino.Common.Printing;

namespace DYMO.Rhino.Services.PrinterServiceStrategies
{
    public interface ISupportsPrintJobCache
    {
        bool CheckPrintJobCassetteCompatibility();
        Queue<PrintJobCache> PrintJobCacheQueue { get; }
    }
}
