using System;
using System.Reflection;
using DYMO.Printing.Windows;
using Xunit;

namespace Rhino.Tests.WindowsPrinting
{
    // The factory picks the printer class from the queue's driver name; the category comes from the
    // spooler (Windows only), the model choice within a category is tested here.
    public class PrinterFactoryTests
    {
        private static string Model(string method, string driverName)
        {
            var factory = typeof(DymoPrinting).Assembly.GetType("DYMO.Printing.Windows.DymoPrinterFactory", throwOnError: true);
            var choose = factory.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static);
            return choose.Invoke(null, new object[] { "Queue 1", driverName })?.GetType().Name;
        }

        [Theory]
        [InlineData("DYMO LabelManager Wireless PnP", "LabelManagerWirelessPnpPrinter")] // wireless before plain PnP
        [InlineData("DYMO LabelManager PnP", "LabelManagerPnpPrinter")]
        [InlineData("DYMO LabelManager 420P", "LabelManager420PPrinter")]
        [InlineData("DYMO LabelWriter 450 DUO Tape", "LabelManager450DuoPrinter")]      // the DUO's tape side, not the 450D
        [InlineData("DYMO LabelManager 450D", "LabelManager450dPrinter")]
        [InlineData("DYMO LabelManager 500TS", "LabelManager500TsPrinter")]
        [InlineData("DYMO MobileLabeler", "LabelManagerPrinter")]
        [InlineData("DYMO LabelManager 160", "LabelManagerPrinter")]                    // unknown model: the general class
        public void LabelManagerModelsAreToldApartByName(string driverName, string expected)
        {
            Assert.Equal(expected, Model("NewLabelManagerDevice", driverName));
        }

        [Theory]
        [InlineData("DYMO XTL 300", "Xtl300Printer")]
        [InlineData("DYMO XTL 500", "Xtl500Printer")]
        [InlineData("DYMO XTL 400", null)]                                               // no such model
        public void XtlModelsAreToldApartByName(string driverName, string expected)
        {
            Assert.Equal(expected, Model("NewXtlDevice", driverName));
        }
    }
}
