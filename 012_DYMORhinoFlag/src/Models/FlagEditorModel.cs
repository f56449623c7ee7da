/*
 * Editor model for flag labels that keeps each object's mirrored copy in step with the label. It
 * hooks the current label's LabelChanged event, re-hooks it whenever the label is replaced, and
 * routes creates, deletes, bounds changes and moves to FlagObjectCopiers. While it edits the
 * label, it unhooks itself so those edits do not feed back into the handler. It also exposes flag
 * and cable values from the editor state and computes length limits in twips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using DYMO.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.WPFCommon.HelperClasses;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.Flag.Models
{
    public class FlagEditorModel : ObjectLayoutEditorModel<FlagEditorState>
    {
        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }
        private List<CableTypeWrapper> _cableTypes;
        private Label _subscribedLabel;
        
        public FlagEditorModel()
        {
            // Calling the handler directly hooks the label already present at construction.
            LabelChangedEvent.Subscribe(HandleLabelChanged);
            HandleLabelChanged(CurrentLabel);
        }

        public override double MinLabelLength
        {
            get
            {
                double length=0;
                // Auto-resize ignores content; otherwise the floor is the rightmost linked
                // object's right edge plus the consumable's right margin and the printer's left
                // margin, in twips.
                if (EditorState.IsAutoResize)
                {
                    length = FlagEditorState.MIN_FLAGLENGTH;
                }
                else
                {
                    var mLenght = getMinimumvalue();
                    if (mLenght < FlagEditorState.MIN_FLAGLENGTH)
                    {
                        length = FlagEditorState.MIN_FLAGLENGTH;
                    }
                    else
                    {
                        length = mLenght + LengthConverters.DipsToTwips(CurrentPrinterMargin.Left);
                    }
                }
                return length;
            }
        }

        private double getMinimumvalue()
        {
            double length = 0;
            var dcl = LabelService.CurrentLabel as DieCutLabel;
            if (dcl != null)
            {
                // Only linked objects, the copies, are measured, and the largest Right decides the
                // length; no label or no copies leaves the minimum.
                DieCutLabel.ObjectInfo currObjectInfo = dcl.LinkedObjects.OrderByDescending(i => i.Bounds.Right).FirstOrDefault();
                double CanvasleftMargin = ConsumableService.CurrentMargin.Right;

                if (currObjectInfo != null )
                {
                    length = LengthConverters.DipsToTwips(currObjectInfo.Bounds.Right + CanvasleftMargin);
                }
            }

            if (length < FlagEditorState.MIN_FLAGLENGTH)
            {
                length = FlagEditorState.MIN_FLAGLENGTH;
            }
            return length;
        }

        public override double MaxLabelLength
        {
            get
            {
                return FlagEditorState.MAX_FLAGLENGTH;
            }
        }

        public List<CableTypeWrapper> CableTypes
        {
            get
            {
                // Built on first read and cached for the model's lifetime.
                if (_cableTypes == null)
                {
                    _cableTypes = CableTypeHelper.CreateCableTypeList();
                }
                return _cableTypes;
            }
        }

        public double FlagLengthDIPS
        {
            get { return EditorState.FlagLengthDIPS; }
            set 
            {
                EditorState.FlagLengthDIPS = value;
                OnPropertyChanged("FlagLengthDIPS");
            }
            
        }

        public ECableSize CableType
        {
            get { return EditorState.CableType; }
            set
            {
                EditorState.CableType = value;
                OnPropertyChanged("CableType");
            }
        }

        public double CableDiameter
        {
            get { return EditorState.CableDiameter; }
            // Unlike the two setters above, this raises no notification itself.
            set { EditorState.CableDiameter = value; }
        }

        private void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            // Maps editor-state property names to the model's own notifications; a LABEL_LENGTH
            // change surfaces as FlagLengthDIPS, and an outline change is pushed to LabelHelper
            // instead.
            foreach (var property in changes.ChangedProperties)
            {
                if (property == FlagEditorState.SHOW_OUTLINE)
                {
                    LabelHelper.OutlineLabel = EditorState.ShowOutline;
                }
                else if (property == "CableType")
                {
                    OnPropertyChanged("CableType");
                }
                else if (property == "CableDiameter")
                {
                    OnPropertyChanged("CableDiameter");
                }
                else if (property == ObjectLayoutEditorState.LABEL_LENGTH)
                {
                    OnPropertyChanged("FlagLengthDIPS");
                }
            }
        }

        private void HandleLabelChanging(Label oldLabel)
        {
            if (oldLabel != null)
            {
                oldLabel.LabelChanged -= HandleAnyLabelChanged;
            }
        }

        private void HandleLabelChanged(Label label)
        {
            // Unhooks the previously stored label first, so a replaced label no longer drives this
            // model; the new label must not be null.
            HandleLabelChanging(_subscribedLabel);
            label.LabelChanged += HandleAnyLabelChanged;
            _subscribedLabel = label;
        }

        protected override void HandleCassetteChanged(IConsumable cassette)
        {
            if (cassette != null)
            {
                // Non-continuous cassettes are ignored entirely, base handling included.
                if (!cassette.LabelLayoutType.IsContinuous()) return;

                // In auto-resize mode, a cassette whose layout shares nothing with the current
                // label type is ignored. A matching one updates colors, reinitialises the label
                // when the cassette is not die cut and no custom paper is set, then refreshes, and
                // the base handler is skipped.
                if (EditorState.IsAutoResize)
                {
                    if (!LabelTypeService.CurrentLabelType.LabelLayout.ValueInCommon(cassette.LabelLayoutType))
                        return;

                    DataMapping.UpDateColors(cassette.Colors.ForegroundColor, cassette.Colors.BackgroundColor);
                    OnPropertyChanged("LabelImageSource");

                    DieCutLabelInfo dcLabelInfo = LabelService.CurrentLabel.Info as DieCutLabelInfo;

                    if (!cassette.IsDieCut && dcLabelInfo.CustomPaperInfo == null)
                    {
                        InitializeLabel();
                    }
                    LabelService.UpdateLabel();

                    UpdateLabelLayout();
                    return;
                }
                base.HandleCassetteChanged(cassette);
            }
        }

        void HandleAnyLabelChanged(object sender, LabelChangedEventArgs e)
        {
            if (EditorState == null) return;
            DieCutLabel.ObjectInfo originalObjectInfo=null;
            if (!string.IsNullOrEmpty(e.LabelObjectName))
            {
                // An ArgumentOutOfRangeException from the lookup, such as for a name no longer on
                // the label, is swallowed and leaves the source null.
                try
                {
                    originalObjectInfo = ((DieCutLabel)CurrentLabel).FindObjectByName(e.LabelObjectName);
                    if (!string.IsNullOrEmpty(originalObjectInfo.LabelObject.LinkedObjectName)) //this will stop extra link of Skip And Mirror
                        return;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }
            // The handler is removed while it edits the label, so inserts, removals and moves made
            // below do not re-enter it; finally restores it even when a copier throws.
            try
            {
                //notifies canvas object to update.
                CurrentLabel.LabelChanged -= HandleAnyLabelChanged;
                //so to update zValue in editor.labelobjects
                if (CurrentLabel.IsOutlined != EditorState.ShowOutline)
                    CurrentLabel.IsOutlined = EditorState.ShowOutline;

                switch (e.ChangeType)
                {
                    // A null source makes CreateMirroredObject do nothing.
                    case ELabelChangeType.Created:
                        FlagObjectCopiers.CreateMirroredObject(CurrentLabel as DieCutLabel, originalObjectInfo, EditorState, PrintableArea);
                        break;
                    case ELabelChangeType.Deleted:
                        // Raising CurrentLabel lets the view model refresh its printable area and
                        // dimensions.
                        FlagObjectCopiers.DeleteMirroredObject(CurrentLabel as DieCutLabel, e.LabelObjectName);
                        OnPropertyChanged("CurrentLabel");
                        break;
                    case ELabelChangeType.PropertyChanged:
                        // Only Bounds changes move copies; other property changes leave them in
                        // place.
                        if (e.PropertyName == "Bounds")
                        {
                            FlagObjectCopiers.UpdateMirroredObjectBounds(
                                CurrentLabel as DieCutLabel,
                                originalObjectInfo,
                                EditorState,
                                PrintableArea);
                        }

                        break;
                    case ELabelChangeType.Moved:
                        // A move re-derives positions for every object: sources follow their
                        // copies, and unpaired objects go to the cable center.
                        FlagObjectCopiers.UpdateObjectBounds(
                            CurrentLabel as DieCutLabel,
                            originalObjectInfo,
                            EditorState);
                        break;
                }
            }
            finally
            {
                CurrentLabel.LabelChanged += HandleAnyLabelChanged;
            }
        }

        protected bool PropertyShouldBeMirrored(string propertyName)
        {
            // Null or empty gives false, as do TextData and DymoTextBlock at indexes 1 and 2 of
            // the list; any other name gives true.
            if (string.IsNullOrEmpty(propertyName))
                return false;

            var should = true;
            var doNotShouldStrings = new List<string>() {"", "TextData", "DymoTextBlock"};
            if (doNotShouldStrings.IndexOf(propertyName) > 0)
            {
                should = false;
            }
            return should;
        }

        public double ConvertRulerChip(double source)
        {
            // The shift here is flag length plus cable circumference, e.g. a chip at 500 with 300
            // + 100 maps to 100.
            var converted = FlagObjectCopiers.MirroredXLocation(source, (EditorState.FlagLengthDIPS + EditorState.CableCircumferenceDIPS));
            return converted;
        }

        protected override void UpdateLabelLayout()
        {
            if (CurrentLabel == null)
                return;
            //for label outline.
            LabelService.CurrentLabel.IsOutlined = EditorState.ShowOutline;
            base.UpdateLabelLayout();

        }

    }
}
