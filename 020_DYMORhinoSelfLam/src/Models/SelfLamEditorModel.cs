/*
 * Cassette SelfLam editor model bound to SelfLamEditorState.
 */
namespace DYMO.Rhino.SelfLam.Models
{
    public class SelfLamEditorModel : BaseSelfLamEditorModel<SelfLamEditorState>
    {
    }
}
