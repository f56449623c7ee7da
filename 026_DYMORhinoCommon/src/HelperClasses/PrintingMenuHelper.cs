/*
 * Supplies a bindable list of printing groups, one PrintingMenuWrapper per EPrintingGroup value in
 * ascending order of underlying value. Each wrapper turns its group into localized text and a
 * printer picture loaded from pack URIs in this assembly's resources.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using DYMO.Rhino.Common.Enums;
using DYMO.Common;

namespace DYMO.Rhino.Common.HelperClasses
{
    public static class PrintingMenuHelper
    {
        public static ObservableCollection<PrintingMenuWrapper> CreatePrintingMenuList()
        {
            var list = new ObservableCollection<PrintingMenuWrapper>();
            foreach (var group in Enum.GetValues(typeof(EPrintingGroup)))
            {
                list.Add(new PrintingMenuWrapper((EPrintingGroup)group));
            }

            return list;
        }
    }

    public class PrintingMenuWrapper
    {
        /// <summary>
        /// These pack URIs resolve to images embedded in this assembly; imageOffice doubles as the
        /// picture for any group without its own entry.
        /// </summary>
        public const string imageXTL         = "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/XTL Printer.png";
        public const string image4XL         = "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/LW 4XL.png";
        public const string imageOffice      = "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/Desktop Printer.png";
        public const string imageRhino       = "pack://application:,,,/DYMO.Rhino.Common;component/Resources/Images/PrinterImages/Rhino.png";

        public EPrintingGroup Menu_Type { get; private set; }

        public PrintingMenuWrapper(EPrintingGroup type)
        {
            Menu_Type = type;
        }

        public string Localized_Menu_Type
        {
            get 
            {
                return Tools.GetLocalizedDescription(Menu_Type);
            }
        }

        /// <summary>
        /// A new BitmapImage is built on every read, and UriSource must be set between BeginInit
        /// and EndInit. The three named groups get their own image, while every other group falls
        /// through to imageOffice.
        /// </summary>
        public BitmapImage Localized_Menu_Image
        {
            get
            {
                BitmapImage source = new BitmapImage();
                source.BeginInit();

                if (Menu_Type == EPrintingGroup.XTLPrinters)
                    source.UriSource = new Uri(imageXTL);
                else if (Menu_Type == EPrintingGroup.LabelWriter4XL)
                    source.UriSource = new Uri(image4XL);
                else if (Menu_Type == EPrintingGroup.RhinoPrinter)
                    source.UriSource = new Uri(imageRhino);
                else
                    source.UriSource = new Uri(imageOffice);

                source.EndInit();

                return source;
            }
        }

        /// <summary>
        /// Returns the same text as Localized_Menu_Type, so a control that shows the wrapper
        /// without a template still displays the localized name.
        /// </summary>
        public override string ToString()
        {
            return Tools.GetLocalizedDescription(Menu_Type);
        }
    }
}
