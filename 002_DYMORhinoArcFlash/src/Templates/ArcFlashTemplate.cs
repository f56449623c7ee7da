/*
 * Wraps a label template for the arc flash type and, on construction, turns each supported die-cut
 * cassette identifier into a cassette descriptor listed in SupportedDieCuts.
 */
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Templates;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace DYMO.Rhino.ArcFlash.Templates
{
    public class ArcFlashTemplate : BaseTemplate, ITemplate
    {      
            public ArcFlashTemplate(LabelTemplate template, IDZConsumable currentCassette)
            {
                Initialize(template, currentCassette);
                InitSkus();
            }
            public List<CassetteDescriptor> SupportedDieCuts { get; private set; }
            private void InitSkus()
            {
                this.SupportedDieCuts = new List<CassetteDescriptor>();

                // Each identifier is looked up by LabelID among all SKUs from the service locator.
                // The first match is kept only if it is a cassette that also implements
                // IDZConsumable, so unknown or non-cassette identifiers are skipped.
                foreach (var sku in this.SupportedDieCutCassettes)
                {
                    var foundSku =
                        ServiceLocator.Current.GetInstance<ISKUService>().AllSKUs.Where(p => p.LabelID == sku).FirstOrDefault<IConsumable>();
                    if (foundSku != null && foundSku.ConsumableType == EConsumableType.Cassette)
                    {
                        var dzConsumable = foundSku as IDZConsumable;
                        if (dzConsumable != null)
                        {
                            this.SupportedDieCuts.Add(new CassetteDescriptor(dzConsumable, false));
                        }
                    }
                }
            }
        }
}
