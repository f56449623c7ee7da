/*
 * An observable list of printer descriptors with a selected entry. It can report the distinct
 * models among its items in the order they first appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Printers
{
    public class PrinterDescriptors : ObservableCollection<IPrinterDescriptor>
    {
        public PrinterDescriptors() : base()
        {
        }

        public PrinterDescriptors(List<IPrinterDescriptor> list) : base(list)
        {
        }

        public PrinterDescriptors(IEnumerable<IPrinterDescriptor> enumerable) : base(enumerable)
        {
        }

        #region Properties

        public IPrinterDescriptor SelectedPrinter { get; set; }

        #endregion Properties
        #region Methods

        /// <summary>
        /// Example: models "A", "B", "A" yield ["A", "B"]. Equality is exact string comparison, and
        /// a null model is kept once.
        /// </summary>
        public List<string> FindAvailableModels()
        {
            List<string> availableModels = new List<string>();

            foreach (IPrinterDescriptor descriptor in this)
            {
                if (!availableModels.Contains(descriptor.Model))
                    availableModels.Add(descriptor.Model);
            }

            return availableModels;
        }

        #endregion Methods
    }
}
