/*
 * Makes PPTemplateStyleHelper over LabelTemplate a concrete class and adds nothing of its own.
 */
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.Common.HelperClasses;

namespace DYMO.Rhino.PatchPanel.TemplateAdaptor
{
    public class PPTemplateHelperClass : PPTemplateStyleHelper<LabelTemplate>
    {
       
    }
}
