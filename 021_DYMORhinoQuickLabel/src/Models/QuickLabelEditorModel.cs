/*
 * Keeps the quick label in step with its editor state and tape. On construction it turns off
 * automatic data mapping and makes sure the label's first text object has a mapping of its own.
 * Once subscribed, an editor state change with at least one changed property rebuilds the label
 * through LabelService. So does a switch to a continuous cassette whose tape width no longer
 * matches the label's paper. UnSubscribeToEvents uses the event stored by SubscribeToEvents, so it
 * has to come after it.
 */
#region Imports

using System.ComponentModel.Composition;
using System.Linq;

using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Labels.LabelFactories;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.QuickLabel;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.Rhino.QuickLabel.Resources.LocalizationResources;
using DYMO.WPFCommon.HelperClasses;
using Microsoft.Practices.Prism.Events;

#endregion

namespace DYMO.Rhino.QuickLabel.Models
{
	/// <summary>
	/// This is the editor model for the QuickLabelEditor
	/// </summary>
	public class QuickLabelEditorModel : AutoLayoutEditorModel<QuickLabelEditorState>
	{
		protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public QuickLabelEditorModel()
		{
			DataMappingService.AutoMappingOn = false;
			var lblobj = CurrentLabel.LabelObjects.Where(o => o is TextObject).FirstOrDefault();
			// A mapping is added only when none already targets that object's name, so an existing
			// one is not duplicated; a label without a text object gets none.
			if (lblobj != null && DataMappingService.CurrentDataMapping.Where(datamap => datamap.TargetFieldName == lblobj.Name).Count() <= 0)
			{
				DataMappingService.CurrentDataMapping.Add(new DataMapping(lblobj.Name));
			}
		}

		#endregion

		#region Protected Methods

		protected override void UpdateLabelLayout()
		{
			LabelService.UpdateLabel();
		}

		protected override void SubscribeToEvents()
		{
			base.SubscribeToEvents();

			EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
			EditorStatePropertyChangedEvent.Subscribe(HandleStatePropertyChanged);
		}

		protected override void UnSubscribeToEvents()
		{
			base.UnSubscribeToEvents();

			EditorStatePropertyChangedEvent.Unsubscribe(HandleStatePropertyChanged);
		}

		protected override void HandleCassetteChanged(IConsumable cassette)
		{
			// Null or non-continuous cassettes are ignored outright, without even the base
			// handling.
			if (cassette == null || !cassette.LabelLayoutType.IsContinuous())
			{                
				return;
			}
			
			base.HandleCassetteChanged(cassette);
			var info = LabelService.CurrentLabel.Info as ContinuousLabelInfo;
			// The layout is rebuilt when the label has no custom paper yet or its width differs
			// from the related SKU's tape width in pixels; e.g. paper 250 wide on 300-pixel tape
			// triggers an update, while equal widths skip it.
			if (info.CustomPaperInfo == null || info.CustomPaperInfo.Width != ConsumableService.RelatedDZSKU.TapeWidthPixels)
			{
				UpdateLabelLayout();
			}			
		}

		#endregion

		#region Private Methodes

		private void HandleStatePropertyChanged(EditorStateChanges changes)
		{
			var numChanged = changes.ChangedProperties.Count;

			// Any change, whatever the property, rebuilds the whole label; an empty change set
			// does nothing.
			if (numChanged > 0) {
				UpdateLabelLayout();
			}
		}

		#endregion
	}
}
