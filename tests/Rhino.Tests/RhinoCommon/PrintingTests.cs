/*
 * Tests PrinterStatusHelper, which turns raw printer status items into status entries and decides
 * whether the print button is enabled. RecordingService stands in for each service the helper
 * reaches through the service locator. It records property sets, so the tests can read
 * IsPrintButtonEnabled back. The constructor registers the printer, SKU and label type services
 * and gives the printer service a current printer that is itself a recording proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Printing;
using DYMO.Rhino.Common.Resources.Localization;
using Xunit;

namespace Rhino.Tests.RhinoCommon
{
    /// <summary>
    /// Hands the service locator recording stand-ins of the services the status helper reads and sets.
    /// </summary>
    public class RecordingService : DispatchProxy
    {
        /// <summary>
        /// Property values, keyed by the property name without its get_ or set_ prefix.
        /// </summary>
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        /// <summary>
        /// Setters store their value, and a getter returns the stored value when there is one. Any
        /// other call returns the default of its return type: a zeroed value type, or null for
        /// reference types and void.
        /// </summary>
        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.Name.StartsWith("set_"))
            {
                Values[targetMethod.Name.Substring(4)] = args[0];
                return null;
            }
            if (targetMethod.Name.StartsWith("get_") && Values.TryGetValue(targetMethod.Name.Substring(4), out object value))
            {
                return value;
            }
            // typeof(void) counts as a value type, so it is excluded before Activator is called.
            return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
        }

        public static T Register<T>() where T : class
        {
            // Creates a proxy that implements T and registers it with the locator, so code asking
            // for T gets this proxy.
            T service = Create<T, RecordingService>();
            ServiceLocator.Instance.RegisterInstance(service);
            return service;
        }
    }

    public class PrinterStatusHelperTests
    {
        private readonly IPrinterService _printerService = RecordingService.Register<IPrinterService>();

        /// <summary>
        /// Throws KeyNotFoundException if the helper never set the property, so each test also
        /// proves the helper wrote it.
        /// </summary>
        private bool PrintButtonEnabled => (bool)((RecordingService)(object)_printerService).Values["IsPrintButtonEnabled"];

        public PrinterStatusHelperTests()
        {
            RecordingService.Register<ISKUService>();
            RecordingService.Register<ILabelTypeService>();
            _printerService.CurrentPrinter = DispatchProxy.Create<IGenericPrinter<IConsumable>, RecordingService>();
        }

        [Fact]
        public void StatusItems_BecomeStatusEntries_AndTheLastDecidesThePrintButton()
        {
            var items = new List<PrinterStatusItem>
            {
                new PrinterStatusItem(EPrintStatusItem.CassetteDoorStatus, ECassetteDoorStatus.Open),
                new PrinterStatusItem(EPrintStatusItem.CutterStatus, ECutterStatus.Jam),
            };

            // false means every status is turned into an entry, not only the cassette ones.
            PrinterStatusCollection result = new PrinterStatusHelper().GetPrinterStatusCollection(new PrinterStatusCollection(), false, null, items, null);

            // Each item becomes one entry in the same order, and the door item shows as the lid
            // status.
            Assert.Equal(new[] { PrintOptionsLoc.LidStatusTitle, PrintOptionsLoc.CutterJamTitle }, result.Select(s => s.StatusTitle));
            // The cutter jam is the last item and still leaves printing enabled.
            Assert.True(PrintButtonEnabled);
        }

        [Fact]
        public void CassetteOnlyCheck_SkipsOtherIssues_ButEndOfTapeAlwaysStopsPrinting()
        {
            var items = new List<PrinterStatusItem>
            {
                new PrinterStatusItem(EPrintStatusItem.CassetteDoorStatus, ECassetteDoorStatus.Open),
                new PrinterStatusItem(EPrintStatusItem.LabelStatus, ELabelStatus.EndOfLabel),
            };

            // true limits the check to cassette issues, so the open door yields no entry.
            PrinterStatusCollection result = new PrinterStatusHelper().GetPrinterStatusCollection(new PrinterStatusCollection(), true, null, items, null);

            PrinterStatusInfo only = Assert.Single(result);
            // End of label still yields an entry, marked critical, and it disables the print
            // button.
            Assert.Equal(PrintOptionsLoc.EndTapTitle, only.StatusTitle);
            Assert.True(only.IsCritical);
            Assert.False(PrintButtonEnabled);
        }

        [Fact]
        public void UnreadableCartridgeMemory_IsReportedOnce()
        {
            var items = new List<PrinterStatusItem>
            {
                new PrinterStatusItem(EPrintStatusItem.CartridgeMemoryStatus, ECassetteMemoryStatus.Error),
                new PrinterStatusItem(EPrintStatusItem.CartridgeMemoryStatus, ECassetteMemoryStatus.Error),
            };

            PrinterStatusCollection result = new PrinterStatusHelper().GetPrinterStatusCollection(new PrinterStatusCollection(), false, null, items, null);

            // The two identical memory errors produce a single entry.
            Assert.Equal(PrintOptionsLoc.CartridgeNotReadableTitle, Assert.Single(result).StatusTitle);
        }
    }
}
