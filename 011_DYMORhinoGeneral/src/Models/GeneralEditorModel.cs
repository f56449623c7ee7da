/*
 * Extends the object-layout editor model for general labels, reacting to consumable and
 * editor-state events taken from the event aggregator. When a consumable change begins it swaps
 * the label type's factory. Once the change is done, die-cut and auto-resize stock rebuild and
 * relay out the label, and other stock defers to the base handler. It also maps the stored
 * orientation to a displayed one for portrait-default SKUs and keeps label length pinned to the
 * height on die-cut stock.
 */
using System;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.DataSerialization;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Labels;

namespace DYMO.Rhino.General.Models
{
    public class GeneralEditorModel : ObjectLayoutEditorModel<GeneralEditorState>
    {
        /// <summary>
        /// For SKUs whose default orientation is Portrait the displayed value is inverted: stored
        /// Landscape shows Portrait, and any other stored value shows Landscape. The setter applies
        /// the same swap, so setting Landscape stores Portrait. Other SKUs pass the stored value
        /// through unchanged.
        /// </summary>
        public PaperOrientation DisplayOrientation
        {
            get
            {
                PaperOrientation DisplayOrientation;
                if (ConsumableService.CurrentSKU.DefaultOrientation == PaperOrientation.Portrait)
                {
                    if (EditorState.Orientation != PaperOrientation.Landscape)
                        DisplayOrientation = PaperOrientation.Landscape;
                    else
                        DisplayOrientation = PaperOrientation.Portrait;
                }
                else
                    DisplayOrientation = EditorState.Orientation;
                return DisplayOrientation;
            }
            set
            {
                if (ConsumableService.CurrentSKU.DefaultOrientation == PaperOrientation.Portrait)
                {
                    EditorState.Orientation = value == PaperOrientation.Landscape ? PaperOrientation.Portrait : PaperOrientation.Landscape;
                }
                else
                {
                    EditorState.Orientation = value;
                }
            }
        }


        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

        protected ConsumableChangeInitiatedEvent ConsumableChangeInitiatedEvent { get; set; }

        /// <summary>
        /// The event handles are kept in properties so UnSubscribeToEvents can detach the same
        /// handlers, which means it depends on this method having run first.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            ConsumableChangeInitiatedEvent = EventAggregator.GetEvent<ConsumableChangeInitiatedEvent>();
            ConsumableChangeInitiatedEvent.Subscribe(HandleCassetteChanging);

            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            EditorStatePropertyChangedEvent.Subscribe(HandleStatePropertyChanged);
        }

        protected override void UnSubscribeToEvents()
        {
            base.UnSubscribeToEvents();
            ConsumableChangeInitiatedEvent.Unsubscribe(HandleCassetteChanging);
            EditorStatePropertyChangedEvent.Unsubscribe(HandleStatePropertyChanged);
        }

        /// <summary>
        /// One notification may list several property names, and each name is handled on its own.
        /// </summary>
        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            foreach (string property in changes.ChangedProperties)
            {
                if (property == GeneralEditorState.SHOW_OUTLINE)
                {
                    // Pushes the outline flag to LabelHelper so code reading it there follows the
                    // state.
                    LabelHelper.OutlineLabel = base.EditorState.ShowOutline;
                }
                else if (property == ObjectLayoutEditorState.LABEL_LENGTH)
                {
                    // On die-cut stock any length edit is put back to the SKU height, so the
                    // length cannot change.
                    if (ConsumableService.CurrentSKU.IsDieCut)
                        base.EditorState.LabelLength = ConsumableService.CurrentSKU.Dimensions.Height;
                }
                else if (property == "IsAutoResize")
                {
                    (LabelTypeService.CurrentLabelType as GeneralLabelType).SetCurrentLabelFactory(ConsumableService.CurrentSKU.IsDieCut);
                }
                else if (property == "Orientation")
                {
                    OnPropertyChanged("DisplayOrientation");
                }
            }
        }

        /// <summary>
        /// Nothing but the orientation notification happens for a null cassette, and a cassette
        /// sharing none of the LL, LO or OR layouts is ignored entirely.
        /// </summary>
        protected override void HandleCassetteChanged(IConsumable cassette)
        {
            if (cassette != null)
            {
                if (!cassette.LabelLayoutType.ValueInCommon(ELabelLayoutType.LL | ELabelLayoutType.LO | ELabelLayoutType.OR))
                {
                    return;
                }

                // Read before any reinitialize or update, so it describes the label present when
                // the cassette changed.
                DieCutLabelInfo lastDieCutLabelInfo = LabelService.CurrentLabel.Info as DieCutLabelInfo;

                if (ConsumableService.CurrentSKU.IsDieCut)
                {
                    // On portrait-default die-cut SKUs the stored orientation is flipped, matching
                    // the inversion in DisplayOrientation.
                    if (ConsumableService.CurrentSKU.DefaultOrientation == PaperOrientation.Portrait)
                    {
                        EditorState.Orientation = EditorState.Orientation == PaperOrientation.Landscape ? PaperOrientation.Portrait : PaperOrientation.Landscape;
                    }
                    // Reinitializes only when the previous label used custom paper, so the new
                    // die-cut label starts from a standard layout.
                    if (lastDieCutLabelInfo.CustomPaperInfo != null)
                    {
                        InitializeLabel();
                    }
                    LabelService.UpdateLabel();
                    UpdateLabelLayout();
                    // Set last, to the same SKU height that HandleStatePropertyChanged restores on
                    // later length edits.
                    EditorState.LabelLength = ConsumableService.CurrentSKU.Dimensions.Height;
                }
                else if (((GeneralEditorState)EditorState).IsAutoResize)
                {
                    // An auto-resize cassette whose layouts don't overlap the current label type's
                    // layouts is left untouched.
                    if (!LabelTypeService.CurrentLabelType.LabelLayout.ValueInCommon(cassette.LabelLayoutType)) 
                    {
                        return;
                    }
                    
                    // Applies the cassette's foreground and background colors and raises
                    // LabelImageSource so the preview redraws in them.
                    DataMapping.UpDateColors(cassette.Colors.ForegroundColor, cassette.Colors.BackgroundColor);

                    OnPropertyChanged("LabelImageSource");           

                    // Continuous stock reinitializes only when the previous label had no custom
                    // paper.
                    if (!cassette.IsDieCut && lastDieCutLabelInfo.CustomPaperInfo == null)
                    {
                        InitializeLabel();
                    }
                    LabelService.UpdateLabel();
                    UpdateLabelLayout();
                }
                else
                {
                    base.HandleCassetteChanged(cassette);
                }
            }
            // Reached for null cassettes and finished branches, though not after the early
            // returns, so the view re-reads the orientation mapping.
            OnPropertyChanged("DisplayOrientation");
        }
        /// <summary>
        /// Uses the incoming cassette's die-cut flag instead of CurrentSKU when selecting the
        /// factory.
        /// </summary>
        private void HandleCassetteChanging(IConsumable cassette)
        {
            var labelType = LabelTypeService.CurrentLabelType as GeneralLabelType;
            labelType.SetCurrentLabelFactory(cassette.IsDieCut);
        }


        /// <summary>
        /// Die-cut stock can't go below its own height, while continuous stock allows MIN_DISTANCE
        /// when auto-resizing and otherwise the base minimum.
        /// </summary>
        public override double MinLabelLength
        {
            get
            {
                double MinLabelLength = 0;
                if (ConsumableService.CurrentSKU.IsDieCut)
                {
                    MinLabelLength = ConsumableService.CurrentSKU.Dimensions.Height;
                }
                else
                {
                    MinLabelLength = base.EditorState.IsAutoResize ? ObjectLayoutEditorState.MIN_DISTANCE : base.MinLabelLength;
                }
                return MinLabelLength;
            }
        }

        /// <summary>
        /// Does nothing without a current label; otherwise it copies the outline flag onto the
        /// label before the base layout runs.
        /// </summary>
        protected override void UpdateLabelLayout()
        {
            if (CurrentLabel == null)
                return;
            LabelService.CurrentLabel.IsOutlined = EditorState.ShowOutline;
            base.UpdateLabelLayout();
        }
    }
}
