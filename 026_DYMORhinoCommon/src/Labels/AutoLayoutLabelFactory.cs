/*
 * Builds auto-layout labels on variable-length tape and lets callers generate a label from an
 * editor state and consumable other than the factory's own. The length with margins adds leader
 * and trailer to LabelLength, both in twips. GenerateLabel swaps SourceStrategy for the duration
 * of Create and then puts the previous strategy back. SetLabelFactory points both the margin
 * source and the factory source at a given consumable, using a new T that receives the editor
 * state's properties.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Labels.LabelFactories;
using System.Windows;

namespace DYMO.Rhino.Common.Labels
{
    public abstract class AutoLayoutLabelFactory<T> : VariableLengthLabelFactory<T>, IAutoLayout where T : AutoLayoutEditorState, new()
    {
        /// <summary>
        /// LabelLength is in twips, so the leader/trailer sum is converted to twips before it is
        /// added.
        /// </summary>
        protected override double LabelLengthWithMargins => LabelLength + CurrentLeaderTrailerValue();

        protected DieCutObjectInfoCollection LabelObjects { get; set; } = new DieCutObjectInfoCollection();

        public override void Update(Label label)
        {
            // Default objects are added first, so the base Update also refreshes their label info
            // and text colour.
            AddDefaultObjects(label);
            base.Update(label);
        }

        /// <summary>
        /// With leader L and trailer R in dips, a symmetric label gives 2·L in twips and any other
        /// label gives L + R in twips, because a symmetric label repeats the leader at the trailer
        /// end.
        /// </summary>
        public double CurrentLeaderTrailerValue()
        {
            double value = LengthConverters.DipsToTwips(Leader);
            if (AutoLayoutEditorState.SymmetricLabel)
            {
                value *= 2;
            }
            else
            {
                value += LengthConverters.DipsToTwips(Trailer);
            }
            return value;
        }

        /// <summary>
        /// Casts EditorState to the base AutoLayoutEditorState type, so the state must be of that
        /// type whenever CurrentLeaderTrailerValue runs.
        /// </summary>
        private AutoLayoutEditorState AutoLayoutEditorState { get { return (AutoLayoutEditorState)EditorState; } }

        public virtual Label GenerateLabel(AutoLayoutEditorState state, IDZConsumable sku)
        {
            ILabelFactorySource<T> original = SourceStrategy;
            // Create reads its state and consumable through SourceStrategy, so this swap makes it
            // build from the arguments passed in.
            SourceStrategy = new ParameterFactorySource<T>((T)state, sku);

            Label label = Create();

            // Restoring the strategy keeps later Create and Update calls on the factory's usual
            // source.
            SourceStrategy = original;

            return label;
        }

        public virtual void UpdateLabelAfterMapDataForPreview(Label label, AutoLayoutEditorState state, IDZConsumable sku)
        {
        }

        public override void SetLabelFactory(EditorState eState, IConsumable sku)
        {
            // The new() constraint on T lets a fresh state be made here, and CopyPropertiesToOther
            // fills it from the given state.
            T copyEditorState = new T();
            eState.CopyPropertiesToOther(copyEditorState);

            SourceMarginStrategy = new ParameterMarginSource(sku);
            SourceStrategy = new ParameterFactorySource<T>(copyEditorState, sku);
        }
    }
}
