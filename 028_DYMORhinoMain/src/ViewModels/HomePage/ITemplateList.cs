/*
 * Contract for a template list: a filterable view of template files, filter criteria keyed by
 * name, two selection collections, and an event raised when templates are dropped on it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DYMO.Rhino.Common.Templates;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    public interface ITemplateList
    {
        ICollectionView tempFiles { get; set; }
        Dictionary<string, object> filterCriteria { get; set; }
        ObservableCollection<ITemplate> SelectedTemplates { get; set; }
        ObservableCollection<LabelTemplate> SelectedPPTemplates { get; set; }
        event EventHandler<TemplateDropEventArgs> TemplateListDrop;
    }
}
