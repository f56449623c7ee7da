/*
 * Picks a style for each printer row in a ListView. A row gets SingleItemStyle only when its
 * printer is a dummy and no other entry in the list's ItemsSource shares its model. Every other
 * row gets MultiItemStyle.
 */
using System.Windows;
using System.Windows.Controls;
using DYMO.Rhino.Common.Printers;

namespace DYMO.Rhino.Main.Selectors
{
    public class PrinterSelectionItemStyleSelector : StyleSelector
    {
        public Style MultiItemStyle { get; set; }

        public Style SingleItemStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Rows are styled here only when their container belongs to a ListView, because the
            // model count reads that ListView's ItemsSource.
            if (ItemsControl.ItemsControlFromItemContainer(container) is ListView listview)
            {
                XTLPrinterDescriptor xtlPrinterDescriptor = item as XTLPrinterDescriptor;
                if (this.MoreThanOne(xtlPrinterDescriptor.Model, listview))
                {
                    return MultiItemStyle;
                }
                else
                {
                    if (xtlPrinterDescriptor.Printer.IsDummy)
                    {
                        return SingleItemStyle;
                    }
                    return MultiItemStyle;
                }
            }
            return base.SelectStyle(item, container);
        }

        private bool MoreThanOne(string model, ListView listview)
        {
            int count = 0;
            foreach (var item in listview.ItemsSource)
            {
                if (((item as XTLPrinterDescriptor).Model).Equals(model))
                {
                    count++;
                    // The scan stops at the second match because only "more than one" matters; for
                    // example, with models A, B, A and a search for A, it stops at the third entry
                    // with a count of 2.
                    if (count > 1)
                    {
                        break;
                    }
                }
            }
            return (count > 1) ? true : false;
        }
    }
}
