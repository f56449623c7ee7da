/*
 * Collects printer status entries and forwards each entry's PropertyChanged through the single
 * CollectionItemChanged event, so a listener can watch every entry without subscribing to each
 * one. Entries are hooked when inserted and unhooked when removed, and the sender passed on is the
 * entry that changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DYMO.Rhino.Common.Printing
{
    /// <summary>
    /// Collection of Printer Status Information
    /// </summary>
    public class PrinterStatusCollection : ObservableCollection<PrinterStatusInfo>
    {
        #region Handlers
        /// <summary>
        /// Delegate for InfoItemChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        public delegate void InfoItemChangedHandler(object sender, PropertyChangedEventArgs e);


        /// <summary>
        /// Event fires when an item of the collection has changed.
        /// </summary>
        public event InfoItemChangedHandler CollectionItemChanged;

        /// <summary>
        /// Assigned only by the enumerable constructor and used there to attach the copied entries. Delegate
        /// removal matches by target and method, so it equals the handler InsertItem attached.
        /// </summary>
        private PropertyChangedEventHandler _innerChangeHandler;
        #endregion

        /// <summary>
        /// Intializes a new instance of <see cref="PrinterStatusCollection"/> class.
        /// </summary>
        public PrinterStatusCollection() : base()
        {
        }

        /// <summary>
        /// Intializes a new instance of <see cref="PrinterStatusCollection"/> class.
        /// </summary>
        /// <param name="objects">Enumeration of objects of type <see cref="PrinterStatusInfo"/>.</param>
        public PrinterStatusCollection(IEnumerable<PrinterStatusInfo> objects) : base(objects)
        {
            // Gives the copied entries a delegate to attach; with the parameterless constructor this field
            // stays null.
            _innerChangeHandler = new PropertyChangedEventHandler(item_PropertyChanged);
            foreach (PrinterStatusInfo item in this)
                item.PropertyChanged += _innerChangeHandler;
        }

        /// <summary>
        /// Inserts an item in the collection.
        /// </summary>
        /// <param name="index">Specified index.</param>
        /// <param name="item">Item to be added</param>
        protected override void InsertItem(int index, PrinterStatusInfo item)
        {
            // Runs for Add and Insert alike, and the handler is attached before the base insert
            // raises CollectionChanged. Inserting the same entry twice subscribes it twice.
            item.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
            base.InsertItem(index, item);
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (PrinterStatusInfo item in this)
                item.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
            base.ClearItems();
        }

        /// <summary>
        /// Removes an item at the specified index.
        /// </summary>
        /// <param name="index">Specified index at which the item is to be removed.</param>
        protected override void RemoveItem(int index)
        {
            //unregister for item notification
            this[index].PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
            // The handler is detached before the base removal, while this[index] still refers to
            // the entry being removed.
            base.RemoveItem(index);
        }
        /// <summary>
        /// Item property notification handler
        /// </summary>
        /// <param name="sender">The item that changed</param>
        /// <param name="e">Property changed event arguments</param>
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Checks for subscribers first, so item changes with no listener are simply dropped.
            if (CollectionItemChanged != null)
                //fire the event to the object that has subscribed to the collection change event
                CollectionItemChanged(sender, e);
        }
    }
}
