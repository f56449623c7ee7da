/*
 * Picks a group style for a grouped printer list: a group holding more than one item gets
 * MultiItemStyle, any other group gets SingleItemStyle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DYMO.Rhino.Main.Selectors
{
    public class PrinterSelectionGroupStyleSelector : StyleSelector
    {
        public Style MultiItemStyle { get; set; }

        public Style SingleItemStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is CollectionViewGroup viewGroup)
            {
                // A group with one item, or none, takes the single style; for example, an
                // ItemCount of 2 gives MultiItemStyle.
                if (viewGroup.ItemCount > 1)
                {
                    return MultiItemStyle;
                }
                else
                {
                    return SingleItemStyle;
                }
            }
            return base.SelectStyle(item, container);
        }
    }
}
