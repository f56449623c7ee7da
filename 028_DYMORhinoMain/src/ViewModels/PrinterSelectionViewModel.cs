/*
 * Presents the printer list from a PrinterSelectionModel obtained through the service locator and
 * turns tree view gestures into printer selection. Model change notifications are relayed as
 * refreshes of CVS and CurrentPrinterDescriptor, and a CurrentPrinter change also raises
 * PrinterChanged. Descriptors are shown grouped and sorted through CVS. Clicking or pressing Enter
 * on a group chooses a descriptor from it by type preference, while clicking a leaf selects its
 * own descriptor. Hovering over a group for one second expands it when its first printer is real,
 * and double-clicking keeps groups led by dummy printers collapsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.Loc;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.ThreadingHelp;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Printers;
using DYMO.Rhino.Main.Models;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Main.ViewModels
{
    [DYMOExport(typeof(PrinterSelectionViewModel))]
    public partial class PrinterSelectionViewModel : BaseRhinoViewModel
    {
        public event EventHandler PrinterChanged;

        private PrinterSelectionModel _model;

        public PrinterSelectionViewModel()
        {
            // The Model setter initialises the model and hooks its change events, so assigning it
            // here wires all notifications for this instance.
            Model = ServiceLocator.Instance.CreateType<PrinterSelectionModel>();
        }

        private PrinterSelectionModel Model
        {
            get => _model;
            set
            {
                // Each assignment initialises the model and adds another handler; only the
                // constructor assigns it, so one handler is attached.
                _model = value;
                _model.Initialize();
                _model.PropertyChanged += (o, a) =>
                            {
                                // A new descriptor list invalidates both the grouped view and the
                                // selected descriptor, so both bindings are told to refresh; the
                                // handler then returns at the CurrentPrinter check.
                                if (a.PropertyName == "PrinterDescriptors")
                                {
                                    OnPropertyChanged("CVS");
                                    OnPropertyChanged("CurrentPrinterDescriptor");
                                }

                                if (a.PropertyName != "CurrentPrinter")
                                {
                                    return;
                                }

                                // A printer change refreshes the selection binding first and then
                                // raises PrinterChanged for listeners outside this view model.
                                OnPropertyChanged("CurrentPrinterDescriptor");
                                
                                if (PrinterChanged != null)
                                {
                                    PrinterChanged(this, EventArgs.Empty);
                                }
                            };
            }
        }

        public PrinterDescriptors PrinterDescriptors => this.Model.PrinterDescriptors;

        public CollectionViewSource CVS
        {
            // Builds a fresh view source on every read, grouped by the descriptors' Model property
            // and ordered by PrinterIndex ascending; raising a CVS change therefore rebuilds the
            // grouping over the current list.
            get
            {
                var cvs = new CollectionViewSource
                {
                    Source = this.PrinterDescriptors,
                    GroupDescriptions = { new PropertyGroupDescription("Model") }
                };
                cvs.SortDescriptions.Add(new SortDescription("PrinterIndex", ListSortDirection.Ascending));

                return cvs;
            }
        }

        public IPrinterDescriptor CurrentPrinterDescriptor
        {
            get => Model.CurrentPrinterDescriptor;
            set
            {
                // The wait cursor is shown only while the model applies the new selection and is
                // restored when the using block ends.
                using (new WaitCursor())
                {
                    Model.CurrentPrinterDescriptor = value;
                }
            }
        }

        public void UsePreviewMode(
            IGenericPrinter<IConsumable> previewType,
            ILabelTypeWrapper labelType)
        {
            Model.UsePreviewMode(previewType, labelType);
        }

        public EFilterPrinterType FilterByPrinterType
        {
            get => Model.FilterByPrinterType;
            set => Model.FilterByPrinterType = value;
        }

        public string FilterBySKU
        {
            get => Model.FilterBySKU;
            set => Model.FilterBySKU = value;
        }

        #region command bindings
        public ICommand OpenOnKeyPressDownCommand
        {
            get { return _openOnKeyPressDownCommand ?? (_openOnKeyPressDownCommand = new DelegateCommand<object>(this.ExpanderToOpen)); }
        }

        private DelegateCommand<object> _openOnKeyPressDownCommand;

        /// <summary>
        /// Opens only an Expander that is still collapsed; any other parameter is ignored.
        /// </summary>
        private void ExpanderToOpen(object param)
        {
            var expander = param as Expander;
            if (expander != null && !expander.IsExpanded)
            {
                expander.IsExpanded = true;
            }
        }

        public ICommand SelectPrinterMouseDownClickCommand
        {
            get { return _selectPrinterMouseDownClickCommand ?? (_selectPrinterMouseDownClickCommand = new DelegateCommand<object>(this.SelectPrinterMouseDownClick)); }
        }

        private DelegateCommand<object> _selectPrinterMouseDownClickCommand;

        /// <summary>
        /// A click on a group header picks a descriptor from that group's items by type preference.
        /// </summary>
        private void SelectPrinterMouseDownClick(object param)
        {
            var groupLevelItem = param as CollectionViewGroup;
            if (groupLevelItem != null)
            {
                TrySelectAnyDescriptor(groupLevelItem.Items);
            }
        }

        public ICommand ExpanderMouseEnterCommand
        {
            get { return _expanderMouseEnterCommand ?? (_expanderMouseEnterCommand = new DelegateCommand<object>(this.ExpanderMouseEnter)); }
        }

        private DelegateCommand<object> _expanderMouseEnterCommand;
        /// <summary>
        /// Set by mouse leave and cleared by mouse enter; read when the hover timer fires to decide
        /// whether to expand.
        /// </summary>
        private bool _isExpMouseOut;
        private Timer _waitImiTimer;


        /// <summary>
        /// Any pending hover timer is replaced, and a one-shot timer fires once after 1000 ms
        /// (period Infinite), carrying the hovered item as its state.
        /// </summary>
        private void ExpanderMouseEnter(object param)
        {
            _isExpMouseOut = false;
            _waitImiTimer?.Dispose();
            _waitImiTimer = new Timer(OnExpMOverTimerLapse, param, 1000, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread. If the pointer has not left since the hover began, the
        /// expansion is posted to the UI dispatcher, because a TreeViewItem can only be changed on
        /// the UI thread.
        /// </summary>
        private void OnExpMOverTimerLapse(object parameter)
        {
            _waitImiTimer.Dispose();
            if (!_isExpMouseOut)
            {
                //Calling the UI thread using BeginInvoke. 
                Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    PrinterExpandControl(parameter);
                }), null);
            }
        }

        private void PrinterExpandControl(object parameter)
        {
            // Expects a TreeViewItem; a null or childless item leaves nothing to expand.
            var treeViewItem = (TreeViewItem)parameter;
            if (treeViewItem == null || treeViewItem.Items.Count == 0)
            {
                return;
            }
            // Only groups whose first item is an XTL or roll descriptor backed by a real printer
            // auto-expand; dummy printers and Rhino descriptors leave the group unchanged.
            if (treeViewItem.Items[0] is XTLPrinterDescriptor xTLPrinterDescriptor
                                    && !xTLPrinterDescriptor.Printer.IsDummy)
            {
                treeViewItem.IsExpanded = true;
            }
            if (treeViewItem.Items[0] is RollPrinterDescriptor rollPrinterDescriptor
                                    && !rollPrinterDescriptor.Printer.IsDummy)
            {
                treeViewItem.IsExpanded = true;
            }
        }

        public ICommand ExpanderMouseLeaveCommand
        {
            get { return _expanderMouseLeaveCommand ?? (_expanderMouseLeaveCommand = new DelegateCommand<object>(this.ExpanderMouseLeave)); }
        }

        private DelegateCommand<object> _expanderMouseLeaveCommand;

        private void ExpanderMouseLeave(object param)
        {
            _isExpMouseOut = true;
        }

        public ICommand MouseClickCommand
        {
            get { return _mouseClickCommand ?? (_mouseClickCommand = new DelegateCommand<object>(this.MouseClick)); }
        }

        private DelegateCommand<object> _mouseClickCommand;

        // choose one of the known printers if possible in the following order: 
        // 1. printer, 2. roll printer, 3. Rhino printer
        private void TrySelectAnyDescriptor(IList list)
        {
            // Each attempt ends the chain when it returns true. For example, a group holding both
            // a roll and a Rhino descriptor tries the roll descriptor first.
            if (TrySelectDescriptor<XTLPrinterDescriptor>(list)) return;
            if (TrySelectDescriptor<RollPrinterDescriptor>(list)) return;

            TrySelectDescriptor<RhinoPrinterDescriptor>(list);
        }

        private void MouseClick(object param)
        {
            var treeViewItem = param as TreeViewItem;
            if (treeViewItem == null) return;

            // Items with children are groups and get the preferred-type choice. Leaves carry their
            // descriptor in Header, and the as-cast gives null for any other header.
            if (treeViewItem.Items.Count > 0)  // parent group items
            {
                TrySelectAnyDescriptor(treeViewItem.Items);
            }
            else    // child items
            {
                CurrentPrinterDescriptor = treeViewItem.Header as IPrinterDescriptor;
            }
        }

        public ICommand SelectPrinterEnterKeyCommand
        {
            get { return _selectPrinterEnterKeyCommand ?? (_selectPrinterEnterKeyCommand = new DelegateCommand<object>(this.SelectPrinterEnterKey)); }
        }

        private DelegateCommand<object> _selectPrinterEnterKeyCommand;

        private void SelectPrinterEnterKey(object param)
        {
            // Enter acts on the tree's selected item only when that item is a group.
            var tree = param as TreeView;
            if (tree != null)
            {
                var groupLevelItem = tree.SelectedItem as CollectionViewGroup;
                if (groupLevelItem != null)
                {
                    TrySelectAnyDescriptor(groupLevelItem.Items);
                }
            }
        }

        public ICommand MouseDoubleClickCommand
        {
            get { return _mouseDoubleClickCommand ?? (_mouseDoubleClickCommand = new DelegateCommand<object>(this.MouseDoubleClick)); }
        }

        private DelegateCommand<object> _mouseDoubleClickCommand;

        private void MouseDoubleClick(object param)
        {
            var treeViewItem = (TreeViewItem)param;
            // Keeps a group collapsed when its first item is an XTL descriptor for a dummy printer
            // and its own header is not an XTL descriptor, that is, a group row rather than a
            // printer row.
            if (treeViewItem.Items.Count > 0 && treeViewItem.Items[0] is XTLPrinterDescriptor
                    && !(treeViewItem.Header is XTLPrinterDescriptor)
                    && ((XTLPrinterDescriptor)treeViewItem.Items[0]).Printer.IsDummy)
            {
                treeViewItem.IsExpanded = false;
            }
            // Applies the same rule to groups led by a roll descriptor on a dummy printer.
            if (treeViewItem.Items.Count > 0 && treeViewItem.Items[0] is RollPrinterDescriptor
                    && !(treeViewItem.Header is RollPrinterDescriptor)
                    && ((RollPrinterDescriptor)treeViewItem.Items[0]).Printer.IsDummy)
            {
                treeViewItem.IsExpanded = false;
            }
        }
        #endregion command bindings
    }
}
