using System.Windows;
using System.Windows.Media;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Labels.LabelFactories;

namespace DYMO.Rhino.Common.Labels
{
    public abstract class BaseLabelFactory<T> : ILabelFactory where T : EditorState
    {
        private const double DefaultFontSize = 12.0;

        protected ILabelFactorySource<T> SourceStrategy { get; set; } = new ServiceFactorySource<T>();

        public T EditorState => SourceStrategy.EditorState;

        protected IDZConsumable CurrentSKU => SourceStrategy.CurrentDZSKU as IDZConsumable;

        public EOrientationMethod OrientationMethod { get; protected set; } = EOrientationMethod.EditorState;

        /// <summary>
        /// The paper orientation the OrientationMethod gives: the editor state's own orientation
        /// (landscape where the state has none), a fixed one, or for SwapHeightWidth the editor
        /// state's turned by 90 degrees. AutoRotate labels run along the tape (landscape);
        /// CustomCracked labels stack their cells across it (portrait).
        /// </summary>
        protected virtual PaperOrientation Orientation
        {
            get
            {
                PaperOrientation stateOrientation = (EditorState as ObjectLayoutEditorState)?.Orientation ?? PaperOrientation.Landscape;
                switch (OrientationMethod)
                {
                    case EOrientationMethod.Portrait:
                    case EOrientationMethod.CustomCracked:
                        return PaperOrientation.Portrait;
                    case EOrientationMethod.Landscape:
                    case EOrientationMethod.AutoRotate:
                        return PaperOrientation.Landscape;
                    case EOrientationMethod.SwapHeightWidth:
                        return stateOrientation == PaperOrientation.Landscape ? PaperOrientation.Portrait : PaperOrientation.Landscape;
                    default:
                        return stateOrientation;
                }
            }
        }

        protected abstract IPaperInfo PaperInfo { get; }

        protected abstract LabelInfo LabelInfo { get; }

        public abstract Rect PrintableArea { get; }

        public abstract Label Create();

        public abstract void Update(Label label);

        /// <summary>
        /// Updates the label for the given editor state and SKU instead of the current ones.
        /// </summary>
        public virtual void Update(Label label, EditorState editorState, IDZConsumable sku)
        {
            ILabelFactorySource<T> original = SourceStrategy;
            SourceStrategy = new ParameterFactorySource<T>((T)editorState, sku);
            try
            {
                Update(label);
            }
            finally
            {
                SourceStrategy = original;
            }
        }

        /// <summary>
        /// From now on the factory works on the given editor state and SKU.
        /// </summary>
        public virtual void SetLabelFactory(EditorState eState, IConsumable sku)
        {
            SourceStrategy = new ParameterFactorySource<T>((T)eState, sku);
        }

        protected virtual void AddDefaultObjects(Label label)
        {
        }

        protected virtual double FontSize => (EditorState as AutoLayoutEditorState)?.FontSize ?? DefaultFontSize;

        protected virtual FontInfo.Style FontStyle => (EditorState as AutoLayoutEditorState)?.FontStyle ?? FontInfo.Style.Regular;

        protected Color ForegroundColor => CurrentSKU.Colors.ForegroundColor;

        /// <summary>
        /// The text in the label font, the factory's size and style, and the SKU's foreground
        /// colour.
        /// </summary>
        protected StyledText StyledText(string text)
        {
            return new StyledText(text, new TextStyle(new FontInfo(RhinoFonts.LabelFontName, FontSize, FontStyle), ForegroundColor));
        }
    }
}
