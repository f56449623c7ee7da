#region Imports

using System;

using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.WPFCommon.XYRuler.Classes;

#endregion

namespace DYMO.Rhino.QuickLabel
{
	/// <summary>
	/// Represents the editor state of the quick label editor.
	/// </summary>
	[Serializable]
	public class QuickLabelEditorState : AutoLayoutEditorState, ICloneable
	{
		#region Constructors

		/// <summary>
		/// Construct a new EditorState.
		/// </summary>
		public QuickLabelEditorState()
			: base("QuickLabelEditor")
		{
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			QuickLabelEditorState clone = new QuickLabelEditorState();

			CopyPropertiesToOther(clone);

			return clone;
		}

		#endregion
	}
}
