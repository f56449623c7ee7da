// Stand-in for the maker's cross-platform library (DYMO.CrossPlatform.Common): static log helper.
using System;
using System.Diagnostics;

namespace DYMO.CrossPlatform.Common
{
    /// <summary>Writes to the program's trace log (the listeners the logging service opens).</summary>
    public static class DYMOLog
    {
        public static void Error(Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }
}
