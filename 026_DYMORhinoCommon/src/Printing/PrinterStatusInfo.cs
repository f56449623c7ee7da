/*
 * Holds one printer status entry: a title, a description, a consumable, a critical flag and a
 * sheet-printer flag. All values are set once through the constructor and exposed read-only, and
 * the parameterless constructor leaves them null or false. It implements INotifyPropertyChanged so
 * PrinterStatusCollection can forward its changes.
 */
using DYMO.DLS.Runtime;
using System;
using System.ComponentModel;

namespace DYMO.Rhino.Common.Printing
{
    /// <summary>
    /// Printer Status Information
    /// </summary>
    public class PrinterStatusInfo : INotifyPropertyChanged
    {
        #region Fields
        private string _statusTitle;

        private string _statusDesc;

        /// <summary>
        /// The consumable tied to this status; it may be null, as with the parameterless
        /// constructor.
        /// </summary>
        private IConsumable _availableSKU;

        /// <summary>
        /// Marks whether the status is critical; only the constructor sets it.
        /// </summary>
        private bool _isCritical;

        /// <summary>
        /// Marks whether the status belongs to a sheet printer; only the constructor sets it.
        /// </summary>
        private bool _isSheetPrinter;
        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterStatusInfo" /> class.
        /// </summary>
        public PrinterStatusInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterStatusInfo" /> class.
        /// </summary>
        /// <param name="statusTitle"></param>
        /// <param name="statusDesc"></param>
        /// <param name="availableSKU"></param>
        /// <param name="isCritical"></param>
        /// <param name="isSheetPrinter"></param>
        public PrinterStatusInfo(string statusTitle, string statusDesc, IConsumable availableSKU, bool isCritical, bool isSheetPrinter)
        {
            // Stores the arguments as given, with no null checks, so a null title or description
            // reaches the read-only properties unchanged.
            this._statusTitle = statusTitle;
            this._statusDesc = statusDesc;
            this._availableSKU = availableSKU;
            this._isCritical = isCritical;
            this._isSheetPrinter = isSheetPrinter;
        }

        #region Properties
        /// <summary>
        /// Gets the title of the <see cref="PrinterStatusInfo"/>
        /// </summary>
        public string StatusTitle
        {
            get { return this._statusTitle; }
        }

        /// <summary>
        /// Gets the description of the <see cref="PrinterStatusInfo"/>.
        /// </summary>
        public string StatusDesc
        {
            get { return this._statusDesc; }
        }

        /// <summary>
        /// Gets the available SKU object of  <see cref="PrinterStatusInfo"/>.
        /// </summary>
        public IConsumable AvailableSKU
        {
            get { return this._availableSKU; }
        }

        /// <summary>
        /// Gets the critical flag for <see cref="PrinterStatusInfo"/>.
        /// </summary>
        public bool IsCritical
        {
            get { return this._isCritical; }
        }

        /// <summary>
        /// Gets the sheet printing status.
        /// </summary>
        public bool IsSheetPrinter
        {
            get { return this._isSheetPrinter; }
        }
        #endregion Properties

        #region INotifyPropertyChanged Members
        /// <summary>
        /// PropertyChangedEventHandler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// OnPropertyChanged method
        /// </summary>
        /// <param name="propertyName">property name</param>
        private void OnPropertyChanged(String propertyName)
        {
            // Checks for subscribers first, so raising a change with no listener attached does not
            // throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
