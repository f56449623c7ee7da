/*
 * Backs an asset template picker, holding the template adapter, the current cassette, a preview
 * brush and one selected template. The constructor stores these and preselects the first template
 * whose ID text matches the given ID. Setting SelectedTemplate raises a property notification and
 * then the SelectedAssetTrackingTemplateChanged event. The width and die-cut flags read the stored
 * cassette, and the sort command passes a direction derived from a toggle button to the adapter.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.MVVM;
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.Rhino.Common;


namespace DYMO.Rhino.AssetTracking.Templates
{
   public class AssetTemplateViewModel : BasePropertyNotify
    {
        public static readonly int THREE_EIGHTHS_PIXELS = 34;
        public static readonly int ONE_HALF_PIXELS = 45;
        public static readonly int THREE_QUARTERS_PIXELS = 71;
        public static readonly int ONE_PIXELS = 90;
        public static readonly int ONE_AND_A_HALF_PIXELS = 155;
        public static readonly int TWO_PIXELS = 203;

        /// <summary>
        /// Every width flag and IsDieCut dereference this field, so it must be non-null before any
        /// of them is read.
        /// </summary>
        private DYMO.DLS.Runtime.IDZConsumable _currentCassette;

        /// <summary>
        /// Raised from the SelectedTemplate setter. A handler attached after construction does not
        /// see the constructor's preselection.
        /// </summary>
        public event SelectedAssetTemplateChangedHandler SelectedAssetTrackingTemplateChanged;
        private DelegateCommand<ToggleButton> _sortCommand;

        public ICommand SortCommand
        {
            get
            {
                // Created on first access and cached, so every later get returns the same command
                // instance.
                if (_sortCommand == null)
                {
                    _sortCommand = new DelegateCommand<ToggleButton>(Sort);
                }
                return _sortCommand;
            }
        }

        private Brush _previewBrush;

        public Brush PreviewBrush
        {
            get { return _previewBrush; }
            set
            {
                _previewBrush = value;
                OnPropertyChanged("PreviewBrush");
            }
        }


        private AssetTemplateAdapter _templateData;

        private AssetTemplate _selectedTemplate;

        public AssetTemplateAdapter TemplateData
        {
            get { return _templateData; }
            set
            {
                _templateData = value;
                OnPropertyChanged("TemplateData");
            }
        }
        public AssetTemplate SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                // Both notifications fire on every set, even when the new value equals the old
                // one.
                _selectedTemplate = value;
                OnPropertyChanged("SelectedTemplate");

                // The event receives the new value, which may be null.
                if (SelectedAssetTrackingTemplateChanged != null) SelectedAssetTrackingTemplateChanged(value);

            }
        }

        public bool IsThreeEighths
        {
            // Each width flag compares the cassette width with one value, so at most one of the
            // six flags is true for a given cassette.
            get { return (_currentCassette.LabelWidth == ELabelWidth.ThreeEighths); }
        }
        public bool IsOneHalf
        {
            get { return (_currentCassette.LabelWidth == ELabelWidth.OneHalf); }
        }
        public bool IsThreeQuarters
        {
            get { return (_currentCassette.LabelWidth == ELabelWidth.ThreeQuarter); }
        }
        public bool IsOne
        {
            get { return (_currentCassette.LabelWidth == ELabelWidth.One); }
        }
        public bool IsOneAndAHalf
        {
            get { return (_currentCassette.LabelWidth == ELabelWidth.OneAndAHalf); }
        }
        public bool IsTwo
        {
            get { return (_currentCassette.LabelWidth == ELabelWidth.Two); }
        }
        public bool IsDieCut
        {
            get { return _currentCassette.IsDieCut; }
        }




        private string LeftSideTextProperty = null;
        public string LeftSideText
        {
            get { return LeftSideTextProperty; }
            set
            {
                LeftSideTextProperty = value;
                OnPropertyChanged("LeftSideText");
                // Mirrors into RightSideText. Setting LeftSideText to "A" leaves both properties
                // as "A" and raises two notifications, while setting RightSideText alone leaves
                // the left side unchanged.
                RightSideText = LeftSideTextProperty;
            }
        }

        private string RightSideTextProperty = null;
        public string RightSideText
        {
            get { return RightSideTextProperty; }
            set
            {
                RightSideTextProperty = value;
                OnPropertyChanged("RightSideText");
            }
        }

        public AssetTemplateViewModel(ITemplateAdapter templateData, IDZConsumable currentCassette, string selectedID, Brush previewBrush)
        {
            PreviewBrush = previewBrush;
            // The adapter must be an AssetTemplateAdapter, otherwise TemplateData is null and the
            // loop below throws.
            TemplateData = templateData as AssetTemplateAdapter;
            _currentCassette = currentCassette;
            foreach (AssetTemplate item in TemplateData.Templates)
            {
                // The comparison ignores case and the first match wins. If nothing matches, or
                // selectedID is null, SelectedTemplate stays null and no event is raised.
                if (item.ID.ToString().Equals(selectedID, StringComparison.CurrentCultureIgnoreCase))
                {
                    SelectedTemplate = item;
                    break;
                }
            }
        }
        private void Sort(ToggleButton tb)
        {
            // A checked button gives Ascending, and an unchecked or indeterminate (null) state
            // gives Descending.
            TemplateData.UpdateSort(tb.IsChecked == true ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending);
        }
    }
}
