/*
 * Declares an update service that checks for software and printer updates and reports the newest
 * available printer and template versions.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using System;

namespace DYMO.Rhino.Common.Interfaces.Services
{
    public interface IUpdateService : IDYMOService
    {
        bool CheckForSoftwareUpdates(bool silent);

        bool CheckForPrinterUpdate(IGenericPrinter<DLS.Runtime.IConsumable> printer);

        Version GetAvailablePrinterVersion(IGenericPrinter<DLS.Runtime.IConsumable> printer);

        Version GetAvailableTemplateVersion(string labelTypeName);
    }
}
