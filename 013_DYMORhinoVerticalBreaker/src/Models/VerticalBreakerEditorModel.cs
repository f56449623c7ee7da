/*
 * Gives the vertical breaker editor its model by binding the shared BaseBreakerEditorModel to
 * VerticalBreakerEditorState. It adds no members or behaviour of its own, so everything it does
 * comes from the generic base model.
 */
using System.ComponentModel.Composition;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.WPFCommon.Utils;
using DYMO.WPFCommon.HelperClasses;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Misc;
using System.Windows;

namespace DYMO.Rhino.VerticalBreaker.Models
{
    public class VerticalBreakerEditorModel : BaseBreakerEditorModel<VerticalBreakerEditorState>
    {
        public VerticalBreakerEditorModel()
            : base()
        {
        }
    }
}
