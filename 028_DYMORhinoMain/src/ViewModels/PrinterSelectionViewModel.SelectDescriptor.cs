/*
 * Among the descriptors of type T in a mixed list that have a printer, makes current a connected
 * one, else an installed one, else the first, and returns false with the selection untouched when
 * none qualify.
 */
using System.Collections;
using System.Linq;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Main.ViewModels
{
    public partial class PrinterSelectionViewModel
    {
        private bool TrySelectDescriptor<T>(IList list) where T : class, IPrinterDescriptor
        {
            var candidates = list.OfType<T>().Where(d => d.Printer != null).ToList();
            var descriptor = candidates.FirstOrDefault(d => d.IsConnected) ?? candidates.FirstOrDefault(d => d.IsInstalled) ?? candidates.FirstOrDefault();
            if (descriptor == null)
            {
                return false;
            }

            CurrentPrinterDescriptor = descriptor;
            return true;
        }
    }
}
