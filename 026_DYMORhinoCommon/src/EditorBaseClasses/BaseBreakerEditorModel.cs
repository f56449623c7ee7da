using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using DYMO.Common;
using DYMO.Common.DataTypes;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Misc;
using DYMO.WPFCommon.Controls;
using JetBrains.Annotations;

namespace DYMO.Rhino.Common.EditorBaseClasses
{
	public class BaseBreakerEditorModel<T> : AutoLayoutEditorModel<T> where T : BaseBreakerEditorState, new()
	{
		protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

		private object _editorStatePropertyChangedEventTicket;

		#region EditorViewModel Inherits

		protected override void SubscribeToEvents()
		{
           base.SubscribeToEvents();

			// cannot use our own property because the viewmodel has not been created yet.
			EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
			_editorStatePropertyChangedEventTicket = EditorStatePropertyChangedEvent.Subscribe(HandleEditorStatePropertyChanged);
		}

		protected override void UnSubscribeToEvents()
		{
            base.UnSubscribeToEvents();

			EditorStatePropertyChangedEvent.Unsubscribe(_editorStatePropertyChangedEventTicket);
		}

		private void HandleEditorStatePropertyChanged(EditorStateChanges changes)
		{
			if (changes.ChangedProperties.Count > 0)
			{
				foreach (var propertyName in changes.ChangedProperties)
				{
					if (EditorState.IsCoreProperty(propertyName))
					{
						if (propertyName == "BreakerListString")
						{
                            //we need to update the data source structure
                            DataService.UpdateDataTableStructure(EditorState.BreakerList.Count);

							UpdateLabelLayout();
							// Even when our width may not have changed, we need to generate a PropertyChanged event so that any widget that is
							// bound to us will be notified.  A label populated with 12345678 is different when it is changed to 1 234 5678.
							OnPropertyChanged(Tools.GetMemberName(() => CurrentLabel));
						}
                        else if (propertyName == "BreakerLength" ||
							     propertyName == "BreakerList" ||
							     propertyName == "BreakerListString" ||
							     propertyName == "Separators" ||
							     propertyName == "SymmetricLabel" ||
								 propertyName == "OutlineLabel")
                        {
                            //we need to update the data source structure
                            DataService.UpdateDataTableStructure(EditorState.BreakerList.Count);

                            UpdateLabelLayoutNoAutoMap();
                            // Even when our width may not have changed, we need to generate a PropertyChanged event so that any widget that is
                            // bound to us will be notified.  A label populated with 12345678 is different when it is changed to 1 234 5678.
                            OnPropertyChanged(Tools.GetMemberName(() => CurrentLabel));
                            return;
                        }
                        else
                        {
                            UpdateAutoLayoutLabel();
                        }
					}
				}
			}
		}

		public bool SymmetricLabel
		{
			get { return EditorState.SymmetricLabel; }
			set
			{
				BeginBulkEditorStateChanges();
				EditorState.SymmetricLabel = value;
				OnPropertyChanged("SymmetricLabel");
				EndBulkEditorStateChanges();
			}
		}

		protected override void HandleCassetteChanged(IConsumable cassette)
		{
			if (cassette == null || !cassette.LabelLayoutType.IsContinuous())
			{
				return;
			}

			base.HandleCassetteChanged(cassette);
            OnPropertyChanged(Tools.GetMemberName(() => CurrentLabel));

		}

		protected override void PostLabelInitialization()
		{
			base.PostLabelInitialization();

            DataService.UpdateDataTableStructure(EditorState.BreakerList.Count);
		}
		#endregion EditorViewModel Inherits

		public BreakerList BreakerList
		{
            get { return EditorState.BreakerList; }
		}

		public void AdjustNumber(int totalBreakers)
		{
            BeginBulkEditorStateChanges();

            // using the method below temporarly unsubscribes from BreakerListChanged because we don't
            // want to accidentally perform expensive operations between the breakerlist's change itself,
            // and the end of the below method.
            EditorState.RemoveBreakerListEvents();

			BreakerList.AdjustNumber(totalBreakers);

            EditorState.AddBreakerListEvents();

			UpdateLabelLayout();
            EndBulkEditorStateChanges();
			// Even when our width may not have changed, we need to generate a PropertyChanged event so that any widget that is
			// bound to us will be notified.  A label populated with 12345678 is different when it is changed to 1 234 5678.
			OnPropertyChanged(Tools.GetMemberName(() => CurrentLabel));
		}

		public void ApplyValueToAllBreakers(double value)
		{
			BeginBulkEditorStateChanges();
			BreakerList.ApplyValueToAllBreakers(value);
			EndBulkEditorStateChanges();
		}

	}
}
