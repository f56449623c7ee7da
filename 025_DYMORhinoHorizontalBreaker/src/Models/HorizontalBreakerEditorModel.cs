/*
 * Ties the shared breaker editor model to the horizontal breaker editor state, adding nothing.
 */
namespace DYMO.Rhino.HorizontalBreaker.Models
{
    using DYMO.Common;
    using DYMO.Rhino.Common;
    using DYMO.Rhino.Common.EditorBaseClasses;

    public class HorizontalBreakerEditorModel : BaseBreakerEditorModel<HorizontalBreakerEditorState>
    {
    }
}
