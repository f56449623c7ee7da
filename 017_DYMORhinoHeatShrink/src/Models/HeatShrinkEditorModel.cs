/*
 * Keeps the heat shrink editor in step with the loaded consumable. It maps the stored orientation
 * for die-cut-on-roll stock, pins the label length on die-cut stock, and shows the nearest cable
 * size for the measured stock width. Two handlers run on a consumable swap. The aggregator event
 * switches the label factory before the change, and the HandleCassetteChanged override rebuilds
 * the label after it. _previousLayoutType is set in the constructor and at the end of each full
 * handler run, so a later change can detect a layout switch.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.HeatShrink.Resources.LocalizationResources;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DYMO.Rhino.HeatShrink.Models
{
    public class HeatShrinkEditorModel : ObjectLayoutEditorModel<HeatShrinkEditorState>
    {
        /// <summary>
        /// The value is 1.25 inches in twips, which is 1800. It is the auto-resize minimum here and
        /// the factory's floor.
        /// </summary>
        public static readonly double MIN_DISTANCE = LengthConverters.ToTWIPS(1.25, MeasureUnits.Inches);

        /// <summary>
        /// Keys are nominal widths in millimetres. For each entry, Item1 and Item2 are joined into
        /// CableSize, and Item3 is the localized CableName.
        /// </summary>
        private Dictionary<double, System.Tuple<string, string, string>> _hstCableDiameters;
        private string _cableSize;
        private string _cableName;

        /// <summary>
        /// Holds the layout type seen before the current cassette change, used to decide whether to
        /// flip orientation.
        /// </summary>
        private ELabelLayoutType _previousLayoutType;

        #region event subscribers

        /// <summary>
        /// The event handles are kept so that UnSubscribeToEvents can detach the same handlers it
        /// attached.
        /// </summary>
        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }
        protected ConsumableChangeInitiatedEvent ConsumableChangeInitiatedEvent { get; set; }

        #endregion

        #region Public Interface
        public const string CABLE_SIZE = "CableSize";
        public const string CABLE_NAME = "CableName";

        public bool IsDieCut
        {
            get { return ConsumableService.CurrentSKU.IsDieCut; }
        }

        public string CableSize
        {
            get
            {
                return _cableSize;
            }
            set
            {
                _cableSize = value;
                OnPropertyChanged("CableSize");
            }
        }

        public string CableName
        {
            get
            {
                return _cableName;
            }
            set
            {
                _cableName = value;
                OnPropertyChanged("CableName");
            }
        }

        /// <summary>
        /// On die-cut-on-roll stock, the displayed orientation is the inverse of the stored one, so
        /// stored Portrait shows as Landscape. The setter inverts back, so a value set here reads
        /// back unchanged. Only an exact DIE_CUT_ON_ROLL match triggers the inversion.
        /// </summary>
        public PaperOrientation DisplayOrientation
        {
            get
            {
                if (ConsumableService.CurrentSKU.LabelLayoutType == ELabelLayoutType.DIE_CUT_ON_ROLL)
                {
                    return EditorState.Orientation != PaperOrientation.Landscape ? PaperOrientation.Landscape : PaperOrientation.Portrait;
                }
                return EditorState.Orientation;
            }
            set
            {
                if (ConsumableService.CurrentSKU.LabelLayoutType == ELabelLayoutType.DIE_CUT_ON_ROLL)
                {
                    EditorState.Orientation = value == PaperOrientation.Landscape ? PaperOrientation.Portrait : PaperOrientation.Landscape;
                }
                else
                {
                    EditorState.Orientation = value;
                }
            }
        }
        #endregion

        public HeatShrinkEditorModel()
        {
            _hstCableDiameters = new Dictionary<double, System.Tuple<string, string, string>>();
            _cableSize = string.Empty;
            _cableName = string.Empty;
            // Dictionary.Add throws on a duplicate key, so each width may appear only once.
            _hstCableDiameters.Add(6, new System.Tuple<string, string, string>("2.35", "1.273-3.820", HeatShrinkEditorResources.HeatShrinkCable_6mm));
            _hstCableDiameters.Add(9, new System.Tuple<string, string, string>("3.5", "1.8-5.2", HeatShrinkEditorResources.HeatShrinkCable_9mm));
            _hstCableDiameters.Add(12, new System.Tuple<string, string, string>("5.1", "2.546-7.639", HeatShrinkEditorResources.HeatShrinkCable_12mm));
            _hstCableDiameters.Add(19, new System.Tuple<string, string, string>("8.3", "4.6-12.0", HeatShrinkEditorResources.HeatShrinkCable_19mm));
            _hstCableDiameters.Add(24, new System.Tuple<string, string, string>("10", "5.093-15.279", HeatShrinkEditorResources.HeatShrinkCable_24mm));
            _hstCableDiameters.Add(53.8, new System.Tuple<string, string, string>("22.71", "11.417-34.250", HeatShrinkEditorResources.HeatShrinkCable_53mm));
            // This call needs the table filled first, because it picks the nearest key from it.
            UpdateCableWidth();



            // Recording the starting layout lets the first cassette change tell whether the layout
            // type switched.
            _previousLayoutType = ConsumableService.CurrentSKU.LabelLayoutType;
        }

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
        /// This is triggered when a property change on the editor occurs
        /// </summary>
        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            // One change set can carry several properties, so both checks run for each entry.
            foreach (string prop in changes.ChangedProperties)
            {
                if (prop == HeatShrinkEditorState.SHOW_OUTLINE)
                {
                    LabelHelper.OutlineLabel = EditorState.ShowOutline;
                }
                if (prop == ObjectLayoutEditorState.LABEL_LENGTH)
                {
                    // On die-cut stock, any new length is overwritten with the SKU width, so the
                    // length cannot be edited away from the die size.
                    if (ConsumableService.CurrentSKU.IsDieCut == true)
                    {
                        EditorState.LabelLength = ConsumableService.CurrentSKU.Dimensions.Width;
                    }
                }
            }
        }

        protected override void HandleCassetteChanged(IConsumable cassette)
        {
            if (cassette != null)
            {

                // A cassette with neither die-cut layout flag returns here. The property
                // notifications and the _previousLayoutType update at the end are skipped as well.
                if (cassette.LabelLayoutType.ValueInCommon(ELabelLayoutType.DIE_CUT_ON_TAPE | ELabelLayoutType.DIE_CUT_ON_ROLL) == false)
                {
                    return;
                }
                // This compares the recorded layout with the current SKU rather than with the
                // cassette argument. A switch between roll and tape flips the stored orientation.
                if (_previousLayoutType != ConsumableService.CurrentSKU.LabelLayoutType)
                {
                    EditorState.Orientation = EditorState.Orientation == PaperOrientation.Landscape ? PaperOrientation.Portrait : PaperOrientation.Landscape;
                }

                var customPaperInfo = LabelService.CurrentLabel.Info as DieCutLabelInfo;

                // This branch handles continuous stock with auto-resize on. The label is
                // reinitialized only when no custom paper info exists, and then it is updated and
                // laid out again.
                if (ConsumableService.CurrentSKU.IsDieCut == false && EditorState.IsAutoResize)
                {
                    // If the label type's layouts share nothing with the cassette, this return
                    // also skips the closing notifications.
                    if (LabelTypeService.CurrentLabelType.LabelLayout.ValueInCommon(cassette.LabelLayoutType) == false)
                    {
                        return;
                    }

                    if (cassette.IsDieCut == false && customPaperInfo.CustomPaperInfo == null)
                    {
                        InitializeLabel();
                    }

                    LabelService.UpdateLabel();
                    UpdateLabelLayout();
                }
                else if (ConsumableService.CurrentSKU.IsDieCut == true)
                {
                    // On die-cut stock the label is reinitialized only when custom paper info
                    // exists. The length is pinned to the SKU width after the layout is updated.
                    if (customPaperInfo.CustomPaperInfo != null)
                    {
                        InitializeLabel();
                    }

                    LabelService.UpdateLabel();
                    UpdateLabelLayout();

                    EditorState.LabelLength = ConsumableService.CurrentSKU.Dimensions.Width;
                }
                else
                {
                    // Continuous stock without auto-resize falls back to the base handling.
                    base.HandleCassetteChanged(cassette);
                }

                UpdateCableWidth();
            }
            // These notifications are raised even when the cassette is null, so bound views
            // refresh in that case too.
            OnPropertyChanged("PrintableArea");
            OnPropertyChanged("DisplayOrientation");
            OnPropertyChanged("IsDieCut");
            _previousLayoutType = ConsumableService.CurrentSKU.LabelLayoutType;
        }

        /// <summary>
        /// This runs before the change completes, so the factory is chosen from the incoming
        /// cassette's IsDieCut rather than from the current SKU.
        /// </summary>
        private void HandleCassetteChanging(IConsumable cassette)
        {
            (LabelTypeService.CurrentLabelType as HeatShrinkLabelType).SetCurrentLabelFactory(cassette.IsDieCut);
        }

        /// <summary>
        /// Die-cut stock uses the SKU width as its minimum. Continuous stock uses 1800 twips when
        /// auto-resize is on, and the base minimum otherwise.
        /// </summary>
        public override double MinLabelLength
        {
            get
            {
                double ret = 0;
                if (ConsumableService.CurrentSKU.IsDieCut)
                {
                    ret = ConsumableService.CurrentSKU.Dimensions.Width;
                }
                else
                {
                    ret = EditorState.IsAutoResize ? MIN_DISTANCE : base.MinLabelLength;
                }
                return ret;
            }
        }

        protected override void UpdateLabelLayout()
        {
            // Without a current label there is nothing to outline. The outline flag must be set
            // before the base layout runs.
            if (CurrentLabel == null) return;
            LabelService.CurrentLabel.IsOutlined = EditorState.ShowOutline;
            base.UpdateLabelLayout();
        }

        /// <summary>
        /// On die-cut-on-roll stock the width comes from the related paper's height in DIPS, and on
        /// other stock from the tape width in twips, both converted to millimetres. The nearest
        /// table key then supplies the cable text.
        /// </summary>
        private void UpdateCableWidth()
        {
            double mm = 0;
            if (ConsumableService.CurrentSKU.LabelLayoutType == ELabelLayoutType.DIE_CUT_ON_ROLL)
            {
                mm = LengthConverters.FromDIPS((ConsumableService.RelatedDZSKU.InternalPaperInfo as DieCutPaperInfo).Dimensions.Size.Height, MeasureUnits.Metric);
            }
            else
            {
                mm = LengthConverters.FromTWIPS(ConsumableService.RelatedDZSKU.TapeWidth, MeasureUnits.Metric);
            }

            // The keys are sorted by distance from mm and the first is taken. For example, 12.5 mm
            // gives distances 6.5, 3.5, 0.5, 6.5, 11.5 and 41.3, so the 12 entry is chosen.
            // OrderBy is stable, so on a tie the key that is enumerated first wins.
            var closest = _hstCableDiameters.Keys.Cast<double>().OrderBy((double width) => { return System.Math.Abs(mm - width); }).First();
            System.Tuple<string, string, string> diameters = _hstCableDiameters[closest];

            CableSize = string.Format("{0}|{1}", diameters.Item1, diameters.Item2);
            CableName = diameters.Item3;
        }
    }
}
