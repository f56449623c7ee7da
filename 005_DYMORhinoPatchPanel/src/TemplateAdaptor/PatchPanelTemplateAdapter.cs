/*
 * The patch-panel templates of a template pack as filter data: the pack's label templates in a
 * view the template selector and the template lists filter and show. Without a pack the view is
 * empty; createIFilterData makes the same kind of data for another pack.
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
            Data = CollectionViewSource.GetDefaultView(templates);
        }

        public ICollectionView Data { get; private set; }

        public IFilterData createIFilterData(object source)
        {
            return new PatchPanelTemplateAdapter(source as ITemplatePack);
        }
    }
}
