using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.DLS.Runtime.Objects.GraphicObjects;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Labels;
using DYMO.Rhino.ArcFlash;
using DYMO.Rhino.ArcFlash.Templates;
using Microsoft.Practices.Prism.Events;
using System;
using System.Windows;
using System.Windows.Controls;


namespace DYMO.Rhino.ArcFlash.Models
{
    // Model class for all (Editor) View's data.
    public class ArcFlashEditorModel : ObjectLayoutEditorModel<ArcFlashEditorState>
    {
        #region event subscribe / unscribe

        /// <summary>
        /// Event: When the user changes "Label Options"
        /// </summary>
        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

        /// <summary>
        /// Event: when the user is changing the cassette.
        /// </summary>
        protected ConsumableChangeInitiatedEvent ConsumableChangeInitiatedEvent { get; set; }

        /// <summary>
        /// Called to initialize event to receive/respond to props changed in our UI.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            ConsumableChangeInitiatedEvent = EventAggregator.GetEvent<ConsumableChangeInitiatedEvent>();
            ConsumableChangeInitiatedEvent.Subscribe(HandleCassetteChanging);

            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            EditorStatePropertyChangedEvent.Subscribe(HandleStatePropertyChanged);
        }

        /// <summary>
        /// Unsubscribe from the events.
        /// </summary>
        protected override void UnSubscribeToEvents()
        {
            base.UnSubscribeToEvents();
            ConsumableChangeInitiatedEvent.Unsubscribe(HandleCassetteChanging);
            EditorStatePropertyChangedEvent.Unsubscribe(HandleStatePropertyChanged);
        }

        #endregion event subscribe / unscribe

        #region Event handlers

        /// <summary>
        /// When the user changes the Label Options.
        /// </summary>
        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            foreach (string property in changes.ChangedProperties)
            {
                if (property == TemplateObjectLayoutEditorState.SHOW_OUTLINE)
                {
                    this.LabelHelper.OutlineLabel = EditorState.ShowOutline;
                }
                else if (property == ObjectLayoutEditorState.LABEL_LENGTH)
                {
                    if (ConsumableService.CurrentSKU.IsDieCut)
                    {
                        EditorState.LabelLength = ConsumableService.CurrentSKU.Dimensions.Height;                        
                    }                  
                }               
            }
        }        

        /// <summary>
        /// When the cassette changes.
        /// </summary>
        protected override void HandleCassetteChanged(IConsumable cassette)
        {         
            if (cassette != null)
            {
                if (!cassette.LabelLayoutType.ValueInCommon(ELabelLayoutType.RTK))
                {
                    return;
                }
                TemplateService.UpdateTemplate();
            }

            OnPropertyChanged("LabelImageSource");
        }

        protected override void OpenTemplateCreator()
        {
            ArcFlashTemplateCreatorWindow templatesWindow =
                new ArcFlashTemplateCreatorWindow("Arc Flash")
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation =
                        System.Windows.WindowStartupLocation.CenterOwner
                };
            
            templatesWindow.ShowDialog();
        }

        /// <summary>
        /// When the cassette is changing.
        /// </summary>
        private void HandleCassetteChanging(IConsumable cassette)
        {
            ArcFlashLabelType currentLabelType = LabelTypeService.CurrentLabelType as ArcFlashLabelType;
            currentLabelType.SetCurrentLabelFactory(cassette.IsDieCut);
        }

        #endregion

        /// <summary>
        /// Get the minimum label length for this Label type.
        /// </summary>
        public override double MinLabelLength
        {
            get
            {
                double value = 0.0;

                if (ConsumableService.CurrentSKU.IsDieCut)
                {
                    value = ConsumableService.CurrentSKU.Dimensions.Height;
                }
                else
                {
                    value = base.MinLabelLength;
                }
                return value;
            }
        }

        /// <summary>
        /// Update the Label object based on the current state. This is an important function that 
        /// constructs the Label CurrentLabel object based on the State.
        /// </summary>
        protected override void UpdateLabelLayout()
        {
            if (CurrentLabel == null)
            {
                return;
            }
            this.LabelService.CurrentLabel.IsOutlined = EditorState.ShowOutline;

            base.UpdateLabelLayout();
        }
    }
}
