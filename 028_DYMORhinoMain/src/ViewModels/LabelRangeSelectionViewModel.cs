/*
 * Turns a typed label range into a sorted list of row indexes for a dialog, and flags a range that
 * selects more rows than are available. Init stores the totals and file name and clears the error
 * state. Setting LabelSets and both text-box commands run the text through VerifyLabelRange, which
 * sets IsOutOfRange; that in turn updates the error icon and message bindings. SelectedRows is
 * rebuilt on every read: empty text selects every available row, otherwise the parsed range is
 * used.
 */
using DYMO.CrossPlatform.Common.TelemetryAndTracking;
using DYMO.CrossPlatform.Common.TelemetryAndTracking.TrackingEvents;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DYMO.CrossPlatform.Services.HelpAccessibilityURLService;
using LocalizationResources = DYMO.Rhino.Main.Resources.LocalizationResources;

namespace DYMO.Rhino.Main.ViewModels
{
	public class LabelRangeSelectionViewModel : BaseViewModel, IDialogContent
    {
        private int _total;
        /// <summary>
        /// Upper limit on how many distinct rows a range may select, the count selected when the
        /// range is empty, and the number shown in the out-of-range message.
        /// </summary>
        private int _availableTotal;
        private string _fileName;
        private bool _isOutOfRange;
        private Visibility _showErrorIcon;
        private DelegateCommand<object> _textChangedCommand;
        private DelegateCommand<object> _textLostKeyboardFocusCommand;

        private string _labelSets = "";
        /// <summary>
        /// Not cached, so each read parses LabelSets again; it yields null when non-empty text
        /// fails the range pattern.
        /// </summary>
        public List<int> SelectedRows { get { return GenerateSelectedRows(); } }

        /// <summary>
        /// Gets or sets this instance LabelSets
        /// </summary>
        public string LabelSets
        {
            get { return _labelSets; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // VerifyLabelRange returns its input unchanged, so the typed text is stored as
                    // is and only the error state is updated.
                    _labelSets = VerifyLabelRange(value);
                }
                else
                {
                    _labelSets = value; ;
                }
                OnPropertyChanged("LabelSets");
            }
        }

        public bool IsOutOfRange
        {
            get { return _isOutOfRange; }
            set
            {
                _isOutOfRange = value;
                // ShowErrorIcon follows this flag, and OutOfRangeMSG is notified as well because
                // its text is computed from the flag.
                if (_isOutOfRange)
                {
                    ShowErrorIcon = Visibility.Visible;
                }
                else
                {
                    ShowErrorIcon = Visibility.Collapsed;
                }
                OnPropertyChanged("IsOutOfRange");
                OnPropertyChanged("OutOfRangeMSG");
            }
        }

        public Visibility ShowErrorIcon
        {
            get { return _showErrorIcon; }
            set
            {
                _showErrorIcon = value;
                OnPropertyChanged("ShowErrorIcon");
            }
        }

        public string OutOfRangeMSG
        {
            get
            {
                string msg = "";
                if (IsOutOfRange)
                {
                    // The localized format receives the available total, so with 5 available rows
                    // the message reports 5.
                    msg = string.Format(Resources.LocalizationResources.LabelRangeSelectionLoc.OutOfRangeMSG, _availableTotal);
                }
                return msg;

            }
        }

        public string SelectRowMessage {
            get
            {
                return string.Format(Resources.LocalizationResources.LabelRangeSelectionLoc.SelectRowMessage, _fileName);
            }        
        }

        public string ActionName {
            get
            {
                return Resources.LocalizationResources.HomePageLoc.OK;
            }
        }

        public string CancelName
        {
            get
            {
                return Resources.LocalizationResources.HomePageLoc.Cancel;
            }
        }

        public string Title
        {
            get
            {
                return Resources.LocalizationResources.LabelRangeSelectionLoc.Title;
            }
        }

        public string LearnMoreLink {
            get
            {
                return null;
            }
        }

        public bool CanExecute()
        {
            return true;
        }

        public ICommand TextChangedCommand
        {
            get
            {
                if (_textChangedCommand == null)
                {
                    _textChangedCommand = new DelegateCommand<object>(TextChanged);
                }
                return _textChangedCommand;
            }
        }


        private void TextChanged(object txtObj)
        {
            if (txtObj != null)
            {
               // Validates the live text-box content without writing it to LabelSets, so only the
               // error state changes; a parameter that is not a TextBox makes the cast throw
               // InvalidCastException.
               VerifyLabelRange(((TextBox)txtObj).Text);
            }
        }

        public ICommand TextLostKeyboardFocusCommand
        {
            get
            {
                if (_textLostKeyboardFocusCommand == null)
                {
                    _textLostKeyboardFocusCommand = new DelegateCommand<object>(TextLostKeyboardFocus);
                }
                return _textLostKeyboardFocusCommand;
            }
        }

        private void TextLostKeyboardFocus(object txtObj)
        {
            if (txtObj != null)
            {
                VerifyLabelRange(((TextBox)txtObj).Text);
            }
        }

        public void Init(int total, int possibleTotal, string fileName)
        {
            _total = total;
            _availableTotal = possibleTotal;
            // Goes through the property setter so the error icon and message bindings are reset as
            // well.
            IsOutOfRange = false;
            _fileName = fileName;
            GenerateSelectedRows();
        }

        private List<int> GenerateSelectedRows()
        {
            List<int> selectedRows = new List<int>();
            if (!string.IsNullOrEmpty(LabelSets) )
            {
                selectedRows = GetSelectedRowFromRange(LabelSets);
            }
            else
            {
                // With no range text every available row is selected, e.g. an available total of 3
                // gives 0, 1 and 2.
                for (int i = 0; i < _availableTotal; i++)
                {
                    selectedRows.Add(i);
                }
            }
            return selectedRows;
        }

        private string VerifyLabelRange(string val)
        {
            // Cleared first, so text that fails the pattern (a null list) never leaves an earlier
            // error showing.
            IsOutOfRange = false;
            List<int> selectedRows = GetSelectedRowFromRange(val);
            if (selectedRows != null)
            {
                // Compares the number of distinct rows, not their values, with the available
                // total; e.g. with 5 available, six distinct rows set the flag.
                IsOutOfRange = (selectedRows.Count() > _availableTotal);
            }
            return val;
        }

        private List<int> GetSelectedRowFromRange(string val)
        {
            var newVal = val;
            List<int> selctedRows = null;
            // All whitespace is removed before matching, so " 1, 3 " and "1,3" are treated alike.
            newVal = Regex.Replace(newVal, @"\s+", "");
            // ProcessList is only called on text that matches the pattern; otherwise the method
            // returns null.
            if (LabelRangeHelper.LabelRangeRegex.Match(newVal).Success)
            {
                // Distinct and Sort merge repeated rows from overlapping parts of the range and
                // return them in ascending order.
                selctedRows = LabelRangeHelper.ProcessList(newVal).Distinct().ToList();
                selctedRows.Sort();
            }
            return selctedRows;
        }
    }
}
