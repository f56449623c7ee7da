/*
 * Presents a template pack's label templates as a WPF collection view for filter controls. A null
 * pack, or a source that is not an ITemplatePack, gives an empty view.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.Controls.FilterControl;

namespace DYMO.Rhino.PatchPanel.TemplateAdaptor
{
    public class PatchPanelTemplateAdapter : IFilterData
    {
        public PatchPanelTemplateAdapter()
            : this(null)
        {
        }

        public PatchPanelTemplateAdapter(ITemplatePack templatePack)
        {
            var templates = new List<LabelTemplate>();
            if (templatePack != null)
            {
                templates.AddRange(templatePack.Templates);
            }
            // Each adapter wraps its own new list, so every instance gets a separate default view.
            Data = CollectionViewSource.GetDefaultView(templates);
        }

        public ICollectionView Data { get; private set; }

        public IFilterData createIFilterData(object source)
        {
            return new PatchPanelTemplateAdapter(source as ITemplatePack);
        }
    }
}
