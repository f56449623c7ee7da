/*
 * Builds and refreshes die-cut labels whose size comes from the current consumable's dimensions.
 * PaperInfo accepts only die-cut paper; for any other paper it shows an error message and throws.
 * LabelInfo, PrintableArea, Create and Update (in its auto-resize branch) all go through
 * PaperInfo, so that error can come from any of them. Create makes an empty die-cut label holding
 * one text object that fills the printable area. Update rescales existing objects through
 * LabelFactoryHelper when auto-resize is on.
 */
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.DLS.Runtime.Exceptions;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Labels.LabelFactories;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;
using System;
using System.Windows;
using System.Windows.Media;
using TextAlignment = DYMO.DLS.Runtime.TextAlignment;

namespace DYMO.Rhino.Common.Labels
{
    public class FixedLengthLabelFactory : BaseLabelFactory<ObjectLayoutEditorState>
    {
        /// <summary>
        /// Lazy defers resolving the interaction service until an error message is first needed.
        /// </summary>
        private readonly Lazy<IUserInteractionService> _userInteractionService =
            ServiceLocator.Instance.CreateServiceFromInterface<IUserInteractionService>();

        private IUserInteractionService InteractionService
        {
            get
            {
                return _userInteractionService.Value;
            }
        }

        /// <summary>
        /// LabelSize.Height is the consumable height converted to dips, so this converts it back to
        /// twips.
        /// </summary>
        protected virtual double LabelLength
        {
            get { return LengthConverters.DipsToTwips(LabelSize.Height); }
        }

        protected virtual Size LabelSize
        {
            get
            {
                return new Size(LengthConverters.TwipsToDips(CurrentSKU.Dimensions.Width), LengthConverters.TwipsToDips(CurrentSKU.Dimensions.Height));
            }
        }

        protected override IPaperInfo PaperInfo
        {
            get
            {

                // Any paper type other than DieCutPaperInfo ends with the message box followed by
                // an exception, so callers never get a non-die-cut paper info from this property.
                if (CurrentSKU.InternalPaperInfo is DieCutPaperInfo)
                {
                    return (DieCutPaperInfo)CurrentSKU.InternalPaperInfo;
                }
                else
                {
                    InteractionService.ShowErrorMessage("Temporary Message: The current printer does not support the selected Cassette", "Wrong Cassette", MessageBoxButton.OK);
                    throw new NotSupportedException("Temporary Message: The current printer does not support the selected Cassette");
                }
            }
        }

        protected override LabelInfo LabelInfo
        {
            get
            {
                DieCutLabelInfo labelInfo = (DieCutLabelInfo)CurrentSKU.LabelInfo;
                // Attaches the die-cut paper to the label info before returning it, so the label
                // info and the paper agree.
                labelInfo.PaperInfo = (DieCutPaperInfo)PaperInfo;
                return labelInfo;
            }
        }

        protected override void AddDefaultObjects(Label label)
        {
            DieCutObjectInfoCollection labelContents = (DieCutObjectInfoCollection)((DieCutLabel)label).ObjectInfos;

            LabelObject newLabelObject = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.TextualObject, "", "");

            Color backgroundColor = CurrentSKU.Colors.BackgroundColor;
            // Alpha 0 makes the background fully transparent while keeping the consumable's colour
            // channels.
            backgroundColor.A = 0;

            if (newLabelObject is TextObject textObject)
            {
                textObject.UseFullFontHeight = false;
                textObject.ForegroundColor = CurrentSKU.Colors.ForegroundColor;
                textObject.VerticalAlignment = TextVerticalAlignment.Middle;
                textObject.HorizontalAlignment = TextAlignment.Center;
                textObject.FitMode = TextFitMode.ShrinkToFit;
                textObject.BackgroundColor = backgroundColor;
            }

            // The text object's bounds are the whole printable area for the current orientation.
            labelContents.Add(new DieCutLabel.ObjectInfo(newLabelObject, PrintableArea));
        }

        public override Rect PrintableArea
        {
            get
            {
                return ((DieCutPaperInfo)PaperInfo).GetPrintableArea(Orientation);
            }
        }

        public override Label Create()
        {
            DieCutLabel label = new DieCutLabel(Orientation, LabelInfo as DieCutLabelInfo, new DieCutObjectInfoCollection());

            AddDefaultObjects(label);

            return label;
        }

        /// <summary>
        /// Intentionally empty: this factory takes no state or consumable from the caller.
        /// </summary>
        public override void SetLabelFactory(EditorState eState, IConsumable sku)
        {
        }

        public override void Update(Label label)
        {
            // Labels for consumables that are not die-cut are left unchanged.
            if (!CurrentSKU.IsDieCut)
            {
                return;
            }

            DieCutLabel dieCutLabel = (DieCutLabel)label;

            // Without auto-resize, only the label info is replaced; object positions and sizes
            // stay as they are.
            if (!EditorState.IsAutoResize)
            {
                dieCutLabel.LabelInfo = LabelInfo as DieCutLabelInfo;
                return;
            }

            // The rescale must run before LabelInfo is replaced, because AutoResizeUpdate reads
            // the old printable size from the label's current paper info.
            LabelFactoryHelper.AutoResizeUpdate(dieCutLabel, PrintableArea);

            (dieCutLabel).LabelInfo = (DieCutLabelInfo)LabelInfo;
            (dieCutLabel).LabelInfo.PaperInfo = PaperInfo as DieCutPaperInfo;

            // Each text object keeps its font but takes the consumable's foreground colour.
            foreach (LabelObject labelObject in label.LabelObjects)
            {
                if (labelObject is TextObject t)
                {
                    t.DefaultTextStyleOverride = new TextStyle(t.DefaultTextStyle.FontInfo, CurrentSKU.Colors.ForegroundColor);
                }
            }
        }
    }
}
