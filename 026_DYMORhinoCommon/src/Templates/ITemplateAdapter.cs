/*
 * Two contracts: an adapter exposing templates as a collection view that can also build a view
 * from a template pack and cassette, and a view model holding that adapter plus the selected
 * template.
 */
using System.ComponentModel;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Templates
{
    public interface ITemplateAdapter
    {
        ICollectionView Templates { get; }
        ICollectionView getITemplateAdapter(ITemplatePack templatePack, DLS.Runtime.IDZConsumable currentCassette);
    }

    public interface ITemplateAdapterViewModel
    {
        ITemplate SelectedTemplate { get; set; }
        ITemplateAdapter templateAdapator { get; set; }
    }
}
