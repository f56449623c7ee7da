/*
 * Shows RightToKnow templates in a list view and tracks the user's multi-selection for dragging.
 * Selection changes either rebuild or extend SelectedRTKTemplates, depending on Ctrl or Shift. A
 * mouse-down on an item passes that collection to TemplateStyleHelper. SetDragData packs the
 * LabelTemplates behind the selection together with the editor icon.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.Rhino.Common.Interfaces.Services;
using Microsoft.Practices.ServiceLocation;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;

namespace DYMO.Rhino.RightToKnow.Templates
{
    public partial class DisplayTemplate : UserControl, ITemplateDisplay, ISetDragData<List<LabelTemplate>>
    {
        public DisplayTemplate()
        {
            this.InitializeComponent();

            // CleanSelections clears TemplateListView, so it must run after InitializeComponent.
            CleanSelections();
            // The handler is registered with handledEventsToo set, so it still runs when the list
            // view has already marked the mouse-down as handled.
            this.TemplateListView.AddHandler(PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(HandleLeftKeyDownEvent), true);
        }


        ImageSource EditorIcon;
        public DisplayTemplate(ImageSource EditorIcon)
            : this()
        {
           
            this.EditorIcon = EditorIcon;
        }
        public System.Windows.Controls.ListView _TemplateListView
        {
            get { return this.TemplateListView; }
        }

        /// <summary>
        /// A new collection is built on each read from the tracked RTKTemplates, so changes to the
        /// returned collection do not affect the selection.
        /// </summary>
        public ObservableCollection<LabelTemplate> SelectedTemplates
        {
            get
            {
                ObservableCollection<LabelTemplate> labelTemplates = new ObservableCollection<LabelTemplate>();
                foreach (RTKTemplate item in this.SelectedRTKTemplates)
                {
                    RTKTemplate tempTemplate = item;
                    labelTemplates.Add(tempTemplate.LabelTemplate);
                }
                return labelTemplates;
            }
        }

        public void CleanSelections()
        {
            this.SelectedRTKTemplates = new ObservableCollection<RTKTemplate>();
            this.TemplateListView.SelectedItems.Clear();
        }


        /// <summary>
        /// CleanSelections and every unmodified selection change replace this with a new instance,
        /// so a reference taken earlier stops tracking the selection.
        /// </summary>
        ObservableCollection<RTKTemplate> SelectedRTKTemplates = new ObservableCollection<RTKTemplate>();

        private void TemplateListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Example: with A selected, a plain click on B starts a fresh collection, removing A
            // finds nothing, and adding B gives [B]. A Ctrl-click on C then keeps [B] and gives
            // [B, C].
            bool isKeyModified = ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != ModifierKeys.None);

            if (isKeyModified == false)
            {
                SelectedRTKTemplates = new ObservableCollection<RTKTemplate>();
            }

            foreach (var item in e.RemovedItems)
            {
                (this).SelectedRTKTemplates.Remove(item as RTKTemplate);
            }
            // An added item that is not an RTKTemplate is stored as null.
            foreach (var item in e.AddedItems)
            {
                (this).SelectedRTKTemplates.Add(item as RTKTemplate);
            }
            ListView lv = sender as ListView;
            TemplateStyleHelper<RTKTemplate>.UpdateStatus(lv);
        }
        public IDragDropData<List<LabelTemplate>> SetDragData(System.Windows.UIElement source)
        {
            List<LabelTemplate> list = new List<LabelTemplate>();
            if ((this.SelectedTemplates != null) && this.SelectedTemplates.Count > 0)
            {
                foreach (LabelTemplate item in SelectedTemplates)
                {
                    list.Add(item);
                }
            }
            // With nothing selected, the drag still carries an empty list. EditorIcon is null when
            // the parameterless constructor was used.
            return new TemplateDragDropData() { Data = list, EditorIcon = EditorIcon };
        }

        private void HandleLeftKeyDownEvent(object sender, RoutedEventArgs args)
        {
            // Clicks that land outside any list item find no ListViewItem parent and are ignored.
            var element = DYMO.WPFCommon.HelperClasses.VisualTreeHelpers.FindVisualParent<ListViewItem>(args.OriginalSource as DependencyObject);

            if (element != null)
            {
                TemplateStyleHelper<RTKTemplate>.ApplyStyleOnMouseDown(element, args, SelectedRTKTemplates);
            }
        }

        public ScrollViewer scrollViewer
        {
            get
            {
                // This is null when no ScrollViewer is found below the list view.
                var sv = DYMO.WPFCommon.HelperClasses.VisualTreeHelpers.FindVisualChild<ScrollViewer>(TemplateListView);
                return sv == null ? null : sv;
            }
        }
    }
}
