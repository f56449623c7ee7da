/*
 * Provides the view-model base for home-page template lists. It wraps a collection view, filters
 * its items against a criteria dictionary, keeps selection collections and turns dropped template
 * lists into an event. The view's Filter predicate reads filterCriteria on each evaluation and
 * resolves each key as a property path on the item through reflection. Drag-drop data arrives
 * through UseDragData and is re-raised as TemplateListDrop with the same list. The five concrete
 * list classes add only constructors, and the remaining types pair the drag-drop helpers with
 * List<LabelTemplate>.
 */
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using DYMO.WPFCommon.MVVM.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    public abstract class TemplateListModelView : BaseViewModel, ITemplateList, IUseDragData<List<LabelTemplate>>
    {
        /// <summary>
        /// Occurs when a template list drag drop occurs
        /// </summary>
        public event EventHandler<TemplateDropEventArgs> TemplateListDrop;

        /// <summary>
        /// Gets or sets the ICollectionView
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public ICollectionView tempFiles { get; set; }

        /// <summary>
        /// Maps a property path, such as "Properties[PartNumber]", to the value an item must have;
        /// null turns filtering off entirely.
        /// </summary>
        public Dictionary<string, object> filterCriteria { get; set; }

        /// <summary>
        /// Gets or sets the selected templates.
        /// </summary>
        /// <value>
        /// The selected templates.
        /// </value>
        public ObservableCollection<ITemplate> SelectedTemplates
        {
            get
            {
                return SelectedTemplatesProperty;
            }
            set
            {
                SelectedTemplatesProperty = value;
                OnPropertyChanged("SelectedTemplates");
            }
        }

        public ObservableCollection<LabelTemplate> SelectedPPTemplates
        {
            get
            {
                return SelectedPPTemplatesProperty;
            }
            set
            {
                SelectedPPTemplatesProperty = value;
                OnPropertyChanged("SelectedPPTemplates");
            }
        }
        private ObservableCollection<ITemplate> SelectedTemplatesProperty;
        private ObservableCollection<LabelTemplate> SelectedPPTemplatesProperty;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateListModelView"/> class.
        /// </summary>
        /// <param name="_Data">The _ data.</param>
        public TemplateListModelView(ICollectionView _Data)
            : this()
        {
            // Only this constructor wires the filter and creates the selection collections; the
            // parameterless one leaves them null.
            tempFiles = _Data;
            tempFiles.Filter = new Predicate<object>(Filter);
            SelectedTemplatesProperty = new ObservableCollection<ITemplate>();
            SelectedPPTemplatesProperty = new ObservableCollection<LabelTemplate>();
        }

        private bool Filter(object o)
        {
            if (filterCriteria == null)
                return true;

            bool filter = true;
            // The part-number key is matched loosely, with a case-insensitive substring test that
            // is skipped when its value is null, empty or "*". For example, the criterion "ab"
            // passes an item whose part number is "XAB-1", since "xab-1" contains "ab".
            if (filterCriteria.Keys.Any(f => f == "Properties[PartNumber]"))
            {
                var key = "Properties[PartNumber]";
                if (filterCriteria[key] != null && !string.IsNullOrEmpty(filterCriteria[key].ToString()) && filterCriteria[key].ToString() != "*")
                    filter = GetDotPathValue(key, o).ToString().ToLower().Contains(filterCriteria[key].ToString().ToLower());
            }
            // Every other key needs an exact Equals match, and the first mismatch rejects the
            // item; a part-number miss has already left filter false, and this loop never sets it
            // back to true.
            foreach (var column in filterCriteria.Keys.Where(f => f != "Properties[PartNumber]").ToList())
            {

                if (!GetDotPathValue(column, o).Equals(filterCriteria[column]))
                {
                    filter = false;
                    break;
                }
            }
            return filter;
        }

        /// <summary>
        /// Walks a dot-separated path one segment at a time, reading each public property by
        /// reflection on the current value; a segment ending in "]" is read as a
        /// Dictionary&lt;string, string&gt; property indexed by the text between the brackets.
        /// </summary>
        private object GetDotPathValue(string dotPath, object data)
        {
            String[] props = dotPath.Split('.');
            object dataValue = data;
            foreach (string s in props)
            {
                string prop = string.Empty;
                bool isDictionary = false;
                if (s.EndsWith("]"))
                {
                    prop = s.Substring(0, s.IndexOf('['));
                    isDictionary = true;
                }
                else
                {
                    prop = s;
                }
                // A segment that names no public property makes GetProperty return null, and this
                // call then throws.
                dataValue = dataValue.GetType().GetProperty(prop).GetValue(dataValue, null);
                if (isDictionary)
                {
                    var dic = dataValue as Dictionary<string, string>;
                    // For "Properties[PartNumber]" the split yields "Properties", "PartNumber" and
                    // an empty string, so index 1 is the key; the key must exist, or the indexer
                    // throws KeyNotFoundException.
                    var str = s.Split(new[] { '[', ']' });
                    dataValue = dic[str[1]];
                }
            }
            return dataValue;
        }

        public TemplateListModelView()
        {
        }
        public void UseDragData(
            UIElement target,
            IDragDropData<List<LabelTemplate>> dragData)
        {
            OnFileDrop(dragData.Data);
        }
        protected void OnFileDrop(List<LabelTemplate> templateList)
        {
            // The event is raised only when it has subscribers, and the handlers receive the
            // dropped list itself rather than a copy.
            if (TemplateListDrop != null)
            {
                var e = new TemplateDropEventArgs(templateList);
                TemplateListDrop(this, e);
            }
        }
    }

    /// <summary>
    /// The concrete list types add no members; each one only passes its collection view to the base
    /// constructor.
    /// </summary>
    public class PatchPanelTemplateList : TemplateListModelView
    {
        public PatchPanelTemplateList(ICollectionView data)
            : base(data)
        {

        }
        public PatchPanelTemplateList()
        {

        }
    }

    public class AssettTemplateList : TemplateListModelView
    {
        public AssettTemplateList(ICollectionView data)
            : base(data)
        {

        }
        public AssettTemplateList()
        {

        }
    }
    public class MaterialTemplateList : TemplateListModelView
    {
        public MaterialTemplateList(ICollectionView data)
            : base(data)
        {

        }
        public MaterialTemplateList()
        {

        }
    }

    public class ArcTemplateList : TemplateListModelView
    {
        public ArcTemplateList(ICollectionView data)
            : base(data)
        {

        }
        public ArcTemplateList()
        {

        }
    }

    public class RTKTemplateList : TemplateListModelView
    {
        public RTKTemplateList(ICollectionView data)
            : base(data)
        {

        }
        public RTKTemplateList()
        {

        }
    }


    public class TemplateDropEventArgs : EventArgs
    {
        public TemplateDropEventArgs(List<LabelTemplate> templates)
        {
            // Stores the caller's list reference; the private setter keeps it fixed after
            // construction.
            templateList = templates;
        }

        /// <summary>
        /// Gets the template list.
        /// </summary>
        /// <value>
        /// The template list.
        /// </value>
        public List<LabelTemplate> templateList { get; private set; }
    }

    /// <summary>
    /// Template Drag Drop Properties
    /// </summary>
    public class TemplateDragDropProperties : DYMO.WPFCommon.AttachedProperties.DragDropDataProperties<List<LabelTemplate>>
    {
        public TemplateDragDropProperties() : base() { }
    }

    /// <summary>
    /// Template Drag Drop Data
    /// </summary>
    public class TemplateDragDropData : IDragDropData<List<LabelTemplate>>
    {
        public List<LabelTemplate> Data { get; set; }
    }
}
