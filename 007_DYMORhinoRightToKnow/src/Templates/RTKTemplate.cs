/*
 * Wraps one label template together with the current cassette, passing both to BaseTemplate's
 * Initialize.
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
