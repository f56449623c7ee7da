using System;
using DYMO.Common;

namespace DYMO.Rhino.Common.Enums
{
    /// <summary>
    /// Possible status of a printer
    /// </summary>
    [Flags]
    public enum EOfficePrinterStatus
    {
        /// <summary>
        /// Status OK
        /// </summary>
        OK=0x0000,
        /// <summary>
        /// Error in communication
        /// </summary>
        Error=0x0001,
        /// <summary>
        /// Degraded state
        /// </summary>
        Degraded=0x0002,
        /// <summary>
        /// Unkowns state
        /// </summary>
        Unknown=0x0004,
        /// <summary>
        /// May go offline within the next week
        /// </summary>
        PredFail=0x0008,
        /// <summary>
        /// WAMI Agent is starting
        /// </summary>
        Starting=0x0010,
        /// <summary>
        /// WAMI Agent is stopping
        /// </summary>
        Stopping=0x0020,
        /// <summary>
        /// in service
        /// </summary>
        Service=0x0040,
        /// <summary>
        /// Possible performance problems due to recent changes in
        /// system configuration
        /// </summary>
        Stressed=0x0080,
        /// <summary>
        /// Non recoverable error
        /// </summary>
        NonRecover=0x0100,
        /// <summary>
        /// The WAMI Agent has not been contacted for a while
        /// </summary>
        NoContact=0x0200,
        /// <summary>
        /// Lost communication with the WAMI Agent for a long time
        /// </summary>
        LostComm=0x0400
    }

  
    
 
}
