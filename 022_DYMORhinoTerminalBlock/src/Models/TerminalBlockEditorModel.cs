/*
 * Reacts to editor-state changes by resizing the data table to the block count and rebuilding the
 * label layout. It subscribes to the aggregated state-change event and keeps the returned ticket
 * for unsubscribing. Each batch of changed names is handled one at a time until one triggers a
 * full rebuild. Every layout rebuild raises CurrentLabel, which the view model listens to.
 */
using System.ComponentModel;
using DYMO.Common;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Misc;
using DYMO.WPFCommon.Diagnostics;

namespace DYMO.Rhino.TerminalBlock.Models
{
    public class TerminalBlockEditorModel : AutoLayoutEditorModel<TerminalBlockEditorState>
    {
        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

        private object _editorStatePropertyChangedEventTicket;

        public bool SymmetricLabel
        {
            get => EditorState.SymmetricLabel;
            set
            {
                // Bracketed as a bulk change so the symmetric flag reaches subscribers as one
                // batch.
                BeginBulkEditorStateChanges();
                EditorState.SymmetricLabel = value;
                OnPropertyChanged(nameof(SymmetricLabel));
                EndBulkEditorStateChanges();
            }
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            _editorStatePropertyChangedEventTicket = EditorStatePropertyChangedEvent.Subscribe(HandleStatePropertyChanged);
        }

        protected override void UnSubscribeToEvents()
        {
            base.UnSubscribeToEvents();
            // Needs SubscribeToEvents to have run first; otherwise the event property is still
            // null.
            EditorStatePropertyChangedEvent.Unsubscribe(_editorStatePropertyChangedEventTicket);
        }

        protected override void UpdateLabelLayout()
        {
            base.UpdateLabelLayout();
            OnPropertyChanged(nameof(CurrentLabel));
        }

        protected override void UpdateLabelLayoutNoAutoMap()
        {
            base.UpdateLabelLayoutNoAutoMap();
            OnPropertyChanged(nameof(CurrentLabel));
        }

        #region Property change handling

        /// <summary>
        /// Handling the editor state change
        /// </summary>
        /// <param name="changes">Editor state changes</param>
        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            foreach (var propertyName in changes.ChangedProperties)
            {
                // Non-core names are skipped. The loop stops at the first change that rebuilds the
                // layout, since one rebuild covers the whole batch; unhandled core names refresh
                // the auto-layout and the loop keeps going.
                if (EditorState.IsCoreProperty(propertyName))
                {
                    var handled = HandleOneStatePropertyChange(propertyName);
                    if (handled) return;
                }
            }
        }

        private bool HandleOneStatePropertyChange(string change)
        {
            switch (change)
            {
                case nameof(TerminalBlockEditorState.NumberOfBlocks):
                    // The table is resized before the layout so the rebuilt label sees one column
                    // per block. A count change uses UpdateLabelLayout, while the size, separator,
                    // outline and symmetry changes below use the NoAutoMap variant.
                    DataService.UpdateDataTableStructure(EditorState.NumberOfBlocks);
                    UpdateLabelLayout();
                    break;
                case nameof(TerminalBlockEditorState.GroupDistance):
                case nameof(TerminalBlockEditorState.Separators):
                case nameof(TerminalBlockEditorState.OutlineLabel):
                case nameof(TerminalBlockEditorState.SymmetricLabel):
                    DataService.UpdateDataTableStructure(EditorState.NumberOfBlocks);
                    UpdateLabelLayoutNoAutoMap();
                    break;
                case nameof(TerminalBlockEditorState.Orientation):
                    UpdateLabelLayout();
                    // Orientation leaves the data table alone: the layout is rebuilt first, and
                    // LabelHelper.Orientation is set afterwards.
                    LabelHelper.Orientation = EditorState.Orientation;
                    break;
                default:
                    UpdateAutoLayoutLabel();
                    return false;
            }
            return true;
        }

        #endregion
    }
}
