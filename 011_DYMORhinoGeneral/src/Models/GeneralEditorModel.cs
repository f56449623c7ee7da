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
        public PaperOrientation DisplayOrientation
        {
            get
            {
                PaperOrientation DisplayOrientation;
                if (CassetteService.CurrentSKU.DefaultOrientation == PaperOrientation.Vertical)
                {
                    if (EditorState.Orientation != PaperOrientation.Horisontal)
                        DisplayOrientation = PaperOrientation.Horisontal;
                    else
                        DisplayOrientation = PaperOrientation.Vertical;
                }
                else
                    DisplayOrientation = EditorState.Orientation;
                return DisplayOrientation;
            }
            set
            {
                if (CassetteService.CurrentSKU.DefaultOrientation == PaperOrientation.Vertical)
                {
                    EditorState.Orientation = value == PaperOrientation.Horisontal ? PaperOrientation.Vertical : PaperOrientation.Horisontal;
                }
                else
                {
                    EditorState.Orientation = value;
                }
            }
        }


        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

        protected ConsumableChangeInitiatedEvent ConsumableChangeInitiatedEvent { get; set; }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            ConsumableChangeInitiatedEvent = _eventAggregator.GetEvent<ConsumableChangeInitiatedEvent>();
            ConsumableChangeInitiatedEvent.Subscribe(HandleCassetteChanging);

            EditorStatePropertyChangedEvent = _eventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            EditorStatePropertyChangedEvent.Subscribe(HandleStatePropertyChanged);
        }

        protected override void UnSubscribeToEvents()
        {
            base.UnSubscribeToEvents();
            ConsumableChangeInitiatedEvent.Unsubscribe(HandleCassetteChanging);
            EditorStatePropertyChangedEvent.Unsubscribe(HandleStatePropertyChanged);
        }

        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            foreach (string property in changes.ChangedProperties)
            {
                if (property == GeneralEditorState.SHOW_OUTLINE)
                {
                    LabelHelper.OutlineLabel = base.EditorState.ShowOutline;
                }
                else if (property == ObjectLayoutEditorState.LABEL_LENGTH)
                {
                    if (CassetteService.CurrentSKU.IsDieCut)
                        base.EditorState.LabelLength = CassetteService.CurrentSKU.Dimensions.Height;
                }
                else if (property == "IsAutoResize")
                {
                    (LabelTypeService.CurrentLabelType as GeneralLabelType).SetCurrentLabelFactory(CassetteService.CurrentSKU.IsDieCut);
                }
                else if (property == "Orientation")
                {
                    OnPropertyChanged("DisplayOrientation");
                }
            }
        }

        protected override void HandleCassetteChanged(IConsumable cassette)
        {
            if (cassette != null)
            {
                if (!cassette.LabelLayoutType.ValueInCommon(ELabelLayoutType.LL | ELabelLayoutType.LO | ELabelLayoutType.OR))
                {
                    return;
                }

                DieCutLabelInfo lastDieCutLabelInfo = LabelService.CurrentLabel.Info as DieCutLabelInfo;

                if (CassetteService.CurrentSKU.IsDieCut)
                {
                    if (CassetteService.CurrentSKU.DefaultOrientation == PaperOrientation.Vertical)
                    {
                        EditorState.Orientation = EditorState.Orientation == PaperOrientation.Horisontal ? PaperOrientation.Vertical : PaperOrientation.Horisontal;
                    }
                    if (lastDieCutLabelInfo.CustomPaperInfo != null)
                    {
                        InitializeLabel();
                    }
                    LabelService.UpdateLabel();
                    UpdateLabelLayout();
                    EditorState.LabelLength = CassetteService.CurrentSKU.Dimensions.Height;
                }
                else if (((GeneralEditorState)EditorState).IsAutoResize)
                {
                    if (!LabelTypeService.CurrentLabelType.LabelLayout.ValueInCommon(cassette.LabelLayoutType)) 
                    {
                        return;
                    }
                    
                    DataMapping.UpDateColors(cassette.Colors.ForegroundColor, cassette.Colors.BackgroundColor);

                    OnPropertyChanged("LabelImageSource");           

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
            OnPropertyChanged("DisplayOrientation");
        }
        private void HandleCassetteChanging(IConsumable cassette)
        {
            var labelType = LabelTypeService.CurrentLabelType as GeneralLabelType;
            labelType.SetCurrentLabelFactory(cassette.IsDieCut);
        }


        public override double MinLabelLength
        {
            get
            {
                double MinLabelLength = 0;
                if (CassetteService.CurrentSKU.IsDieCut)
                {
                    MinLabelLength = CassetteService.CurrentSKU.Dimensions.Height;
                }
                else
                {
                    MinLabelLength = base.EditorState.IsAutoResize ? ObjectLayoutEditorState.MIN_DISTANCE : base.MinLabelLength;
                }
                return MinLabelLength;
            }
        }

        protected override void UpdateLabelLayout()
        {
            if (CurrentLabel == null)
                return;
            LabelService.CurrentLabel.IsOutlined = EditorState.ShowOutline;
            base.UpdateLabelLayout();
        }
    }
}
