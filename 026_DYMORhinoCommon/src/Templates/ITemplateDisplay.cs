/*
 * Contract for a WPF template list that supplies drag data as label templates, exposes its
 * selections, list view and scroll viewer, and clears selections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;

namespace DYMO.Rhino.Common.Templates
{
    public interface ITemplateDisplay : ISetDragData<List<LabelTemplate>>
    {
        ObservableCollection<LabelTemplate> SelectedTemplates { get; }
        ScrollViewer scrollViewer { get; }
        ListView _TemplateListView { get; }

        void CleanSelections();
    }
}
