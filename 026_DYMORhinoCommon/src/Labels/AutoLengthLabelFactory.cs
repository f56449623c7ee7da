using System.Windows;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;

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
