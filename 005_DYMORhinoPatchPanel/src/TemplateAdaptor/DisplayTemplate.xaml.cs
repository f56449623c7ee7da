/*
 * Shows patch-panel templates in a ListView and keeps its own collection of the chosen ones.
 * Selection changes rebuild that collection, or update it while Ctrl or Shift is held. Drag
 * sources read the collection through SetDragData. A preview mouse-down handler lets
 * PPTemplateStyleHelper restyle the pressed item.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using DYMO.Rhino.Common.Templates;
using System.Collections.Generic;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using System.Windows;

using DYMO.WPFCommon.HelperClasses;
using System.Windows.Media;

using DYMO.Rhino.Common.HelperClasses;
using System.Windows.Input;

namespace DYMO.Rhino.PatchPanel.TemplateAdaptor
{
    /// <summary>
    /// Interaction logic for DisplayTemplate.xaml
    /// </summary>
    public partial class DisplayTemplate : UserControl, ITemplateDisplay, ISetDragData<List<LabelTemplate>>
    {
        #region variables
        /// <summary>
        /// This collection is replaced rather than cleared, so callers holding an earlier
        /// SelectedTemplates reference do not see later selections.
        /// </summary>
        ObservableCollection<LabelTemplate> _selectedTemplates;
        private ImageSource EditorIcon;
        #endregion
        #region configure
        
        public DisplayTemplate()
        {
            InitializeComponent();
            CleanSelections();
            // The true argument registers the handler for handled events too, so it still runs
            // when the ListView consumes the mouse-down itself.
            PatchpanelListView.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(HandleLeftKeyDownEvent), true);
        }
        public DisplayTemplate(ImageSource EditorIcon) : this()
        {
            this.EditorIcon = EditorIcon;
        }
        #endregion
        #region properties
        public ListView _TemplateListView
        {
            get
            {
                return PatchpanelListView;
            }

        }
        public ObservableCollection<LabelTemplate> SelectedTemplates
        {
            get
            {
                return _selectedTemplates;
            }
        }
        #endregion

        /// <summary>
        /// Called from the constructor, so _selectedTemplates is never null after construction; the
        /// list's own selection is cleared as well.
        /// </summary>
        public void CleanSelections()
        {
            _selectedTemplates = new ObservableCollection<LabelTemplate>();
            PatchpanelListView.SelectedItems.Clear();
        }

        private void PatchpanelListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // True when Ctrl, Shift or both are held at the moment the selection changes.
            bool isMultiselect = (!((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0));
            if (_selectedTemplates == null)
            {
                _selectedTemplates = new ObservableCollection<LabelTemplate>();
            }
            // A plain click starts a fresh collection, so only the items added by this change
            // remain; with a modifier held, added items are appended to the earlier ones and
            // removed items are taken out.
            if (!isMultiselect)
            {
                _selectedTemplates = new ObservableCollection<LabelTemplate>();
            }
            foreach (object removeditem in e.RemovedItems)
            {
                _selectedTemplates.Remove(removeditem as LabelTemplate);
            }
            foreach (object addeditem in e.AddedItems)
            {
                _selectedTemplates.Add(addeditem as LabelTemplate);
            }
            PPTemplateStyleHelper<LabelTemplate>.UpdateStatus(sender as ListView);
        }

        #region ISetDragData<TemplateDragDropData> Members

        /// <summary>
        /// Copies the selection into a new list, so the drag payload does not change if the
        /// selection changes later; with nothing selected it carries an empty list.
        /// </summary>
        public IDragDropData<List<LabelTemplate>> SetDragData(UIElement source)
        {
            List<LabelTemplate> SelectedData = new List<LabelTemplate>();
            if (SelectedTemplates != null && SelectedTemplates.Count > 0)
            {
                foreach (LabelTemplate item in SelectedTemplates)
                {
                    SelectedData.Add(item);
                }
            }
            return new TemplateDragDropData { Data = SelectedData, EditorIcon = EditorIcon };
        }

        #endregion
private void HandleLeftKeyDownEvent(object sender, RoutedEventArgs args)
        {
          // Walks up from the pressed element to its ListViewItem; presses outside any item do
          // nothing.
          var item = (args.OriginalSource as DependencyObject).FindVisualParent<ListViewItem>();
          if (item != null)
          {
              PPTemplateStyleHelper<LabelTemplate>.ApplyStyleOnMouseDown(item, args, SelectedTemplates);
          }

        }

        /// <summary>
        /// Returns the first ScrollViewer found among the list's visual children, or null when none
        /// is found.
        /// </summary>
        public ScrollViewer scrollViewer 
        {
            get
            {
                var scrl= PatchpanelListView.FindVisualChild<ScrollViewer>();
                if (scrl == null)
                {
                    return null;
                }
                return scrl;
            }
        }
    }
}
