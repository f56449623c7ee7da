/*
 * Exports the quick label editor view model under the QuickLabelEditor name for continuous paper
 * with outlining, pairing the quick label state with QuickLabelEditorModel. Initialize sets up the
 * model and then merges the editor view's XAML resources into the application.
 */
#region Imports

using System.Windows;
using System.ComponentModel.Composition;
using DYMO.Common;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.ViewModels;
#endregion

namespace DYMO.Rhino.QuickLabel.ViewModels
{
	/// <summary>
	/// This is the view model for the quick label editor.
	/// </summary>
	[LabelEditorExport("QuickLabelEditor", ELabelLayoutType.ContinuousPaperWithLabelOutlining)]
	public class QuickLabelEditorViewModel : BaseLabelEditorViewModel<QuickLabelEditorState, DYMO.Rhino.QuickLabel.Models.QuickLabelEditorModel>, ILabelEditor
	{
		#region ILabelEditor Members

		public void Initialize()
		{
			base.InitializeModel();
			// merge resources for the view
			ResourceDictionary rd = new ResourceDictionary();
			rd.Source = new System.Uri("/DYMO.Rhino.QuickLabel;component/Views/QuickLabelEditorView.xaml", System.UriKind.Relative);
			// Each Initialize call adds this dictionary to Application.Current.Resources, making
			// the view's resources visible application-wide.
			Application.Current.Resources.MergedDictionaries.Add(rd);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Both overrides only defer to the base class.
		/// </summary>
		protected override void SubscribeToEvents()
		{
			base.SubscribeToEvents();
		}

		protected override void UnsubscribeToEvents()
		{
			base.UnsubscribeToEvents();
		}

		#endregion
	}
}
