/*
 * Wraps a template pack in a WPF collection view of arc flash templates for display. The view can
 * be filtered to templates compatible with the current cassette and sorted by SortIndex. Any
 * property change raised on the adapter refreshes the view. The parameterless constructor leaves
 * Templates unset; the other constructor builds it from the pack.
 */
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.MVVM;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Microsoft.Practices.ServiceLocation;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Common;

namespace DYMO.Rhino.ArcFlash.Templates
{
    public class ArcFlashTemplateAdapter : BasePropertyNotify, ITemplateAdapter
    {
            private IDZConsumable _currentCassette;

            private bool CheckCompatibility = true;

            public ArcFlashTemplateAdapter()
            {
                this.PropertyChanged += ArcFlashTemplateAdapter_PropertyChanged;
            }



            public ArcFlashTemplateAdapter(ITemplatePack templatePack, IDZConsumable currentCassette , bool _CheckCompatibility = true)
                : this()
            {
                _currentCassette = currentCassette;
                BuildTemplates(templatePack);
                // The flag is set before the filter is attached, so the view reads its final value
                // when assigning Filter makes it evaluate the templates.
                CheckCompatibility = _CheckCompatibility;
                Templates.Filter = Filter;
            }

           
            public void UpdateSort(ListSortDirection? direction)
            {
                (Templates as ListCollectionView).SortDescriptions.Clear();
                if (direction != null)
                {
                    (Templates as ListCollectionView).SortDescriptions.Add(new SortDescription("SortIndex", direction.Value));
                }
                Templates.Refresh();
            }


            private bool Filter(object obj)
            {
                ArcFlashTemplate arcFlashTemplate = obj as ArcFlashTemplate;
                // With checking off every template passes; otherwise the template's own
                // compatibility check decides.
                if (!CheckCompatibility)
                {
                    return true;
                }
                return arcFlashTemplate.IsCompatibleWithCurrentCassette();
            }

            private void BuildTemplates(ITemplatePack templatePack)
            {
                List<ArcFlashTemplate> view = new List<ArcFlashTemplate>();
                foreach (LabelTemplate labelTemplate in templatePack.Templates)
                {
                    var arcFlashTemplate = new ArcFlashTemplate(labelTemplate, _currentCassette);
                    view.Add(arcFlashTemplate);
                }
                // GetDefaultView on a plain List returns a ListCollectionView, which UpdateSort
                // relies on when it casts Templates.
                this.Templates = CollectionViewSource.GetDefaultView(view);
            }

            private void ArcFlashTemplateAdapter_PropertyChanged(object sender,
                PropertyChangedEventArgs e)
            {
                Templates.Refresh();
            }

            public ICollectionView Templates { get; private set; }

            /// <summary>
            /// Builds a separate view from the given pack and cassette without changing this
            /// adapter's Templates or its filter.
            /// </summary>
            public ICollectionView getITemplateAdapter(ITemplatePack templatePack, IDZConsumable currentCassette)
            {
                List<ITemplate> view = new List<ITemplate>();
                foreach (LabelTemplate labelTemplate in templatePack.Templates)
                {
                    var arcFlashTemplate = new ArcFlashTemplate(labelTemplate, currentCassette);
                    view.Add(arcFlashTemplate);
                }
                return CollectionViewSource.GetDefaultView(view);
            }
        }
}
