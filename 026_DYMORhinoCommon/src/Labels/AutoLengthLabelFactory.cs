using System.Windows;
using System.Windows.Media;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.Rhino.Common.Labels
{
    public abstract class AutoLengthLabelFactory<T> : BaseLabelFactory<T> where T : AutoLayoutEditorState, new()
    {
        protected ContinuousPaperInfo ContinuousPaperInfo => CurrentSKU.InternalPaperInfo as ContinuousPaperInfo;

        protected override IPaperInfo PaperInfo => CurrentSKU.InternalPaperInfo;

        /// <summary>
        /// The SKU's own label info, so settings made on it (e.g. SymetricLabel) reach Create.
        /// </summary>
        protected override LabelInfo LabelInfo => CurrentSKU.LabelInfo;

        /// <summary>
        /// Across the tape the printable width; along it the length is open (it follows the
        /// content), so the area starts with none.
        /// </summary>
        public override Rect PrintableArea => new Rect(0, 0, 0, ContinuousPaperInfo.PrintableWidth);

        public override Label Create()
        {
            ContinuousLabel label = new ContinuousLabel(Orientation, (ContinuousLabelInfo)LabelInfo, LabelLengthMode.Auto, 0);
            AddDefaultObjects(label);
            return label;
        }

        /// <summary>
        /// One text object in a cell of its own, shrunk to fit, in the cassette's colours; named
        /// as auto mapping numbers objects (name_number).
        /// </summary>
        protected override void AddDefaultObjects(Label label)
        {
            var textObject = (TextObject)LabelObjectHelpers.CreateLabelObject(ToolboxItemType.TextualObject, "Text_1", "");
            Color backgroundColor = CurrentSKU.Colors.BackgroundColor;
            backgroundColor.A = 0;
            textObject.UseFullFontHeight = false;
            textObject.ForegroundColor = CurrentSKU.Colors.ForegroundColor;
            textObject.FitMode = TextFitMode.ShrinkToFit;
            textObject.BackgroundColor = backgroundColor;

            ((ContinuousLabel)label).RootCell.Subcells.Add(new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal, CellLayoutManager.LengthMode.AutoSize, 0, textObject));
        }

        public override void Update(Label label)
        {
            ((ContinuousLabel)label).LabelInfo = (ContinuousLabelInfo)LabelInfo;

            foreach (LabelObject labelObject in label.LabelObjects)
            {
                if (labelObject is TextObject t)
                {
                    t.DefaultTextStyleOverride = new TextStyle(t.DefaultTextStyle.FontInfo, CurrentSKU.Colors.ForegroundColor);
                }
            }
        }

        public virtual void UpdateLabelAfterMapDataForPreview(Label label, AutoLayoutEditorState state, IDZConsumable sku)
        {
        }
    }
}
