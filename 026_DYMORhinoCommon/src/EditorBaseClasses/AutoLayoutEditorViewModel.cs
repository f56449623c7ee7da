/*
 * Binds an auto-layout editor state and model into a label editor view model whose Initialize does
 * nothing.
 */
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.EditorBaseClasses
{
	public class AutoLayoutEditorViewModel<T,U> : BaseLabelEditorViewModel<T,U>, ILabelEditor
		where T : AutoLayoutEditorState, new()
		where U : AutoLayoutEditorModel<T>, new()
	{
	    public virtual void Initialize()
		{

		}
	}
}
