/*
 * Common base for printer entries in selection lists. It wraps an IGenericPrinter and exposes the
 * model, header lines and name. Each value prefers an explicitly set override and otherwise falls
 * back to the wrapped printer. Connection and installation state come from that printer, and the
 * status icon is loaded from pack resources. Subclasses provide the list icon and the sort index.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DYMO.Rhino.Common.Printers
{
    /// <summary>
    /// Defines the base class for classes that describe internal printers.
    /// </summary>
    /// <remarks>
    /// Internal printers are printes connected through the USB cable.
    /// </remarks>
    public abstract class BasePrinterDescriptor : IPrinterDescriptor, INotifyPropertyChanged
    {
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        protected IDYMOEventService EventAggregator => _eventAggregator.Value;

        #region Fields

        /// <summary>
        /// An empty string in these backing fields means no override is set, so the getters read
        /// from Printer instead. Setting a property to empty restores that fallback.
        /// </summary>
        private string _model = string.Empty;
        private string _status = string.Empty;
        private string _statusDesc = string.Empty;
        private string _printerName = string.Empty;

        const string STATUS_CONNECTED_ICON = "/Resources/Images/icon_USBconnectedPrinter.png";
        const string STATUS_DISCONNECTED_ICON = "/Resources/Images/StatusDisconnected.png";

        #endregion Fields

        /// <summary>
        /// Must run before any fallback getter is read, because those getters dereference Printer
        /// when their override is empty.
        /// </summary>
        protected virtual void Initialize(IGenericPrinter<IConsumable> printer)
        {
            Printer = printer;
        }

        #region Properties

        /// <summary>
        /// Get the printer
        /// </summary>
        public IGenericPrinter<IConsumable> Printer { get; set; }
        public string Model
        {
            get
            {
                // Example: with no model set, the printer's PrinterModel is returned; after Model
                // is set to a non-empty value, that value wins.
                return string.IsNullOrEmpty(_model) ? Printer.PrinterModel : _model;
            }
            set
            {
                _model = value;
            }
        }

        public virtual string PrinterHeaderFirstLine
        {
            get
            {
                // Without an override, an installed (non-dummy) printer shows its PrinterName, and
                // a dummy or missing one shows its DisplayName.
                return string.IsNullOrEmpty(_status) ? (IsInstalled ? Printer.PrinterName : Printer.DisplayName) : _status;
            }
            set
            {
                _status = value;
            }
        }

        public virtual string PrinterHeaderSecondLine
        {
            get
            {
                // Without an override, the second line repeats DisplayName for installed printers
                // and is blank otherwise.
                return string.IsNullOrEmpty(_statusDesc) ? (IsInstalled ? Printer.DisplayName : "") : _statusDesc;
            }
            set
            {
                _statusDesc = value;
            }
        }

        public string PrinterName
        {
            get
            {
                // The choice depends on whether the name override is set.
                // While it is empty, the printer's own name is returned.
                return string.IsNullOrEmpty(_printerName) ? Printer.PrinterName : _printerName;
            }
            set
            {
                _printerName = value;
            }
        }

        public BitmapImage PrinterImage { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// A null Printer counts as neither installed nor connected, so these two properties never
        /// throw.
        /// </summary>
        public bool IsInstalled => Printer != null && !Printer.IsDummy;

        public bool IsConnected => Printer != null && Printer.IsConnected;

        public ImageSource PrinterConnected
        {
            get
            {
                // A new image is created on every read. BeginInit and EndInit bracket the
                // UriSource assignment, which the image only accepts between them.
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = GetUriSource(IsConnected ? STATUS_CONNECTED_ICON : STATUS_DISCONNECTED_ICON);
                bitmap.EndInit();
                return bitmap;
            }
        }

        public Uri GetUriSource(string imagePath)
        {
            return new Uri("pack://application:,,,/WELLADEX;component" + imagePath);
        }

        public abstract BitmapImage PrinterIcon { get; }

        public abstract int PrinterIndex { get; }

        #endregion Properties

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }
}
