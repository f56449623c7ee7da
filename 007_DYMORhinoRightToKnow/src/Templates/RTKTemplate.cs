/*
 * One right-to-know (safety) label template of the "Safety" template pack, read through the
 * template base (widths, supported die-cut cassettes, fixed objects).
 */
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Templates;

namespace DYMO.Rhino.RightToKnow.Templates
{
    public class RTKTemplate : BaseTemplate
    {
        public RTKTemplate(LabelTemplate template, IDZConsumable currentCassette)
        {
            Initialize(template, currentCassette);
        }
    }
}
