/*
 * Holds the persisted settings of an auto-layout text editor as named properties registered with
 * defaults, and exposes them as typed properties. From these, a TextFormattingModel is built on
 * first access. Its OnAutoLayoutChanged event writes each changed value back into the persisted
 * properties, so the formatting bar and the stored state stay in step. ResetValue rebuilds that
 * model and refreshFormattingModel drops it, so it reflects the current properties; replacing the
 * model resets the cached non-auto-fit font size to NaN. Font info and style are derived on each
 * read and marked XmlIgnore.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.HelperClasses;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using System.Linq;
using DYMO.Common;
using System.Windows.Documents;
using DYMO.WPFCommon.HelperClasses;
using DYMO.Common.DataTypes;

namespace DYMO.Rhino.Common.EditorBaseClasses
{
	[Serializable]
	public class AutoLayoutEditorState : EditorState
	{
		/// <summary>
		/// Keys under which each setting is registered by AddProperty and read or written by
		/// GetValue and SetValue; a key must match in all three.
		/// </summary>
		private const string FONT_BOLD = "FontBold";
        internal const string FONT_SIZE = "FontSize";
        public const string FONT_AUTOSIZE = "FontAutoSize";
        private const string FONT_ITALIC = "FontItalic";
		private const string FONT_UNDERLINE = "FontUnderline";
		private const string FORE_COLOR_HUESCALE = "ForeColorHueScale";
		public static string OUTLINE_LABEL = "OutlineLabel";
		private const string OUTLINE_OBJECT = "OutlineObject";
		private const string TEXT_ALIGN_VERTICAL = "TextAlignVertical";
		private const string TEXT_ALIGN_HORIZONTAL = "TextAlignHorizontal";
		internal const string TEXT_ROTATION = "TextRotation";
		private const string TEXT_VERTICAL = "TextVertical";
		public static string SEPARATORS = "Separators";

        private LabelHelper _labelHelper;

		/// <summary>
		/// NaN marks "no value". Since NaN never equals itself, the first real assignment always
		/// passes the setter's equality check.
		/// </summary>
		private const double _defaultNonAutoFitObjectFontSize = double.NaN;
		private double _nonAutoFitObjectFontSize = _defaultNonAutoFitObjectFontSize;

		/// <summary>
		/// The model is not persisted; it is rebuilt from the stored properties.
		/// </summary>
		[XmlIgnore]
		private TextFormattingModel _tformattingmodel;

		public AutoLayoutEditorState(string editorName)
		   : base(editorName)
		{
			_labelHelper = new LabelHelper();
		}

		#region EditorState Overrides

		protected override void InitializeProperties()
		{
			//Always call base.InitializeProperties
			base.InitializeProperties();

			// Add editor properties
            // Rebuilding Fonts requires default size, we need to save it so that when it is deserialized we can restore it with ResetProperties.
			AddProperty<bool>(FONT_BOLD, false);
            // The default size of 11 only takes effect while auto size, which defaults to true, is
            // off.
            AddProperty<double>(FONT_SIZE, 11);
			AddProperty<bool>(FONT_AUTOSIZE, true);
			AddProperty<bool>(FONT_ITALIC, false);
			AddProperty<bool>(FONT_UNDERLINE, false);
			// Hue scale defaults to 100; it feeds the colour blend and the model's
			// FPercentageColor.
			AddProperty<int>(FORE_COLOR_HUESCALE, 100);
			AddProperty<bool>(OUTLINE_LABEL, false);
			AddProperty<bool>(OUTLINE_OBJECT, false);
			// Alignments are stored as enum names and parsed back by the HorizontalAlignment and
			// VerticalAlignment properties.
			AddProperty<string>(TEXT_ALIGN_HORIZONTAL, System.Windows.HorizontalAlignment.Center.ToString());
			AddProperty<string>(TEXT_ALIGN_VERTICAL, System.Windows.VerticalAlignment.Center.ToString());
			AddProperty<int>(TEXT_ROTATION, 0);
			AddProperty<bool>(TEXT_VERTICAL, false);
			AddProperty<bool>(SEPARATORS, true);
		}


        /// <summary>
        /// After the base reset, a new formatting model is built from the current values and hooked
        /// so it writes changes back. Removing the handler before adding it prevents a double
        /// subscription, and the change notice lets bound views pick up the new instance.
        /// </summary>
        public override void ResetValue(string propertyName, EditorState source)
        {
            base.ResetValue(propertyName, source);
            textformattingModel = CreateFormattingModel();
            _tformattingmodel.OnAutoLayoutChanged -= OnTextFormattingValueChanged;
            _tformattingmodel.OnAutoLayoutChanged += OnTextFormattingValueChanged;
            OnPropertyChanged("textformattingModel");
        }

		#endregion EditorState Overrides

		#region State Persist Properties

		public bool FontBold
		{
			get { return GetValue<bool>(FONT_BOLD); }
			set { SetValue<bool>(FONT_BOLD, value); }
		}

		public double FontSize
		{
			get { return GetValue<double>(FONT_SIZE); }
			// For example, 0.5 is stored as 1 and 2000 as 1638.
			set
            {
                //limit to max font size and 1 pt min
                SetValue<double>(FONT_SIZE, Math.Min(1638, Math.Max(1, value)));
            }
		}

		public bool FontAutoSize
		{
			get { return GetValue<bool>(FONT_AUTOSIZE); }
			set { SetValue<bool>(FONT_AUTOSIZE, value); }
		}

        public bool FontItalic
        {
            get { return GetValue<bool>(FONT_ITALIC); }
			set { SetValue<bool>(FONT_ITALIC, value); }
        }

		public bool FontUnderline
		{
			get { return GetValue<bool>(FONT_UNDERLINE); }
			set { SetValue<bool>(FONT_UNDERLINE, value); }
		}

		public bool OutlineLabel
		{
			get { return GetValue<bool>(OUTLINE_LABEL); }
			set { SetValue<bool>(OUTLINE_LABEL, value); }
		}

		public bool OutlineObject
		{
			get { return GetValue<bool>(OUTLINE_OBJECT); }
			set { SetValue<bool>(OUTLINE_OBJECT, value); }
		}

		public bool TextVertical
		{
			get { return GetValue<bool>(TEXT_VERTICAL); }
			set { SetValue<bool>(TEXT_VERTICAL, value); }
		}

        public int TextRotation
        {
            get { return GetValue<int>(TEXT_ROTATION); }
			set { SetValue<int>(TEXT_ROTATION, value); }
        }

		public int ForeColorHueScale
		{
			get { return GetValue<int>(FORE_COLOR_HUESCALE); }
			set { SetValue<int>(FORE_COLOR_HUESCALE, value); }
		}

		protected string TextAlignVertical
		{
			get { return GetValue<string>(TEXT_ALIGN_VERTICAL); }
			set { SetValue<string>(TEXT_ALIGN_VERTICAL, value); }
		}

		protected string TextAlignHorizontal
		{
			get { return GetValue<string>(TEXT_ALIGN_HORIZONTAL); }
			set { SetValue<string>(TEXT_ALIGN_HORIZONTAL, value); }
		}

		public System.Windows.HorizontalAlignment HorizontalAlignment
		{
			// Enum.Parse throws if the stored string is not a member name.
			get { return (System.Windows.HorizontalAlignment)Enum.Parse(typeof(System.Windows.HorizontalAlignment), TextAlignHorizontal); }
			set { TextAlignHorizontal = value.ToString(); }
		}

		public VerticalAlignment VerticalAlignment
		{
			get { return (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), TextAlignVertical); }
			set { TextAlignVertical = value.ToString(); }
		}

		/// <summary>
		/// Copied from the formatting model only in the fixed-size case; the setter raises a change
		/// notice only when the value differs.
		/// </summary>
		public double NonAutoFitObjectFontSize
		{
			get { return _nonAutoFitObjectFontSize; }
			private set
			{
				if (_nonAutoFitObjectFontSize == value) return;
				_nonAutoFitObjectFontSize = value;
				OnPropertyChanged("NonAutoFitObjectFontSize");
			}
		}
		/// <summary>
		/// Writes the field directly, so no change notice is raised when the model is replaced.
		/// </summary>
		private void ResetNonAutoFitObjectFontSize()
		{
			_nonAutoFitObjectFontSize = _defaultNonAutoFitObjectFontSize;
		}

		public bool Separators
		{
			get { return GetValue<bool>(SEPARATORS); }
			set { SetValue<bool>(SEPARATORS, value); }
		}
        /// <summary>
        /// Can we even turn on symmetric label while this view is on ?
        /// </summary>
        public bool CanHaveSymmetericLabel
        {
            get
            {
                return _labelHelper.CanHaveSymmetericLabelOnAutoLayout;
            }
        }
		#endregion State Persist Properties

		#region Non-State Persist Properties

		[XmlIgnore]
		public FontInfo.Style FontStyle
		{
			get
			{
				// Flags are OR-ed onto Regular, e.g. italic plus bold gives Regular | Italic |
				// Bold.
				var style = FontInfo.Style.Regular;
				if (FontItalic) style = style | FontInfo.Style.Italic;
				if (FontUnderline) style = style | FontInfo.Style.Underline;
				if (FontBold) style = style | FontInfo.Style.Bold;
				return style;
			}
		}
		[XmlIgnore]
		public FontInfo FontInfo
		{
			get
			{
				// With auto size, the size is fixed at 12 and size comparison is skipped;
				// otherwise FontSize is clamped to 0–1638.
				var size = FontAutoSize ? 12 : Math.Min(1638, Math.Max(0, FontSize));
				return new FontInfo(RhinoFonts.LabelFontName, size, FontStyle, true) { skipCompareFontSize = FontAutoSize };
			}
		}

		#endregion Non-State Persist Properties

		#region View Related Properties

        /// <summary>
        /// In some cases there is additional functionality after each property change that needs to get called.
        /// Since we want to serialize our model the property set and property allocation has to stay empty.
        /// The additional functionality is then called here.
        /// </summary>
		[XmlIgnore]
		public TextFormattingModel textformattingModel
		{
			get
			{
				// Built lazily. Assigning through the setter also resets the non-auto-fit size to
				// NaN.
				if (_tformattingmodel == null)
				{
					var model = CreateFormattingModel();
					model.OnAutoLayoutChanged -= OnTextFormattingValueChanged;
					model.OnAutoLayoutChanged += OnTextFormattingValueChanged;
					textformattingModel = model;
				}
				return _tformattingmodel;
			}
			set
			{
				_tformattingmodel = value;
                ResetNonAutoFitObjectFontSize();
			}
		}

		/// <summary>
		/// Mirrors the formatting model into the persisted properties. Each property is written
		/// only when it differs, and a null model value leaves its property unchanged.
		/// </summary>
		private void OnTextFormattingValueChanged(object sender, EventArgs e)
		{
			if (textformattingModel == null) return;

            // ShrinkToFit means auto size; any other fit mode turns it off.
            var autoFit = textformattingModel.fitMode == DLS.Runtime.TextFitMode.ShrinkToFit;
            if (FontAutoSize != autoFit)
            {
                FontAutoSize = autoFit;
            }

            if (FontSize != textformattingModel.UIFontSize)
            {
                // A UIFontSize of 0 falls back to ObjectFontSize converted from DIPs to points,
                // which the FontSize setter then clamps.
                FontSize = textformattingModel.UIFontSize == 0 ? DLS.Runtime.Utils.DipToPoints(textformattingModel.ObjectFontSize) : textformattingModel.UIFontSize;
            }
            else if (!autoFit && e is OnAutoLayoutChanged && ((e as OnAutoLayoutChanged).propertyName == Tools.GetMemberName(() => textformattingModel.ObjectFontSize)))
            {
                // Reached only when the size is unchanged, auto fit is off, and the event names
                // ObjectFontSize.
                NonAutoFitObjectFontSize = textformattingModel.NonAutoFitObjectFontSize;
            }

			if (textformattingModel.IsItalic != null && FontItalic != textformattingModel.IsItalic)
			{
				FontItalic = (bool)textformattingModel.IsItalic;
			}

			if (textformattingModel.Underlined != null && FontUnderline != textformattingModel.Underlined)
			{
				FontUnderline = (bool)textformattingModel.Underlined;
			}
            if (textformattingModel.IsBold != null && FontBold != textformattingModel.IsBold)
			{
				FontBold = (bool)textformattingModel.IsBold;
			}
            if (ForeColorHueScale != textformattingModel.FPercentageColor && textformattingModel.FPercentageColor != null)
            {
                ForeColorHueScale = (int)textformattingModel.FPercentageColor;
            }

            if (textformattingModel.FontRotation != null) 
            {
                // Rotation is stored as an angle, so the model's widget rotation is converted
                // before comparing.
                if (TextRotation != TextEditorHelper.getAngleFromWidge((WidgetRotation)textformattingModel.FontRotation))
                {
                    TextRotation = TextEditorHelper.getAngleFromWidge((WidgetRotation)textformattingModel.FontRotation);
                }
            }
            if (TextVertical != textformattingModel.IsVertical && textformattingModel.IsVertical != null)
            {
                TextVertical = (bool)textformattingModel.IsVertical;
            }
            if (OutlineObject != textformattingModel.IsObjectOutlined)
            {
                OutlineObject = textformattingModel.IsObjectOutlined;
            }

            //Convert runtime TextAlignment to WPF HorizontalAlignment
            if (textformattingModel.HAlignment != null)
            {
                // Both runtime alignments are combined with a fixed zero rotation to derive the
                // WPF horizontal alignment.
                if (HorizontalAlignment != TextEditorHelper.getHAlignmentFromRuntimeHAlignment((DLS.Runtime.TextAlignment)textformattingModel.HAlignment, (TextVerticalAlignment)textformattingModel.VAlignment, (WidgetRotation.Rotate0)))
                {
                    HorizontalAlignment = TextEditorHelper.getHAlignmentFromRuntimeHAlignment((DLS.Runtime.TextAlignment)textformattingModel.HAlignment, (TextVerticalAlignment)textformattingModel.VAlignment, (WidgetRotation.Rotate0));
                }
            }

            //Covert runtime vertical alignment to wpf vertical alignment
            if (textformattingModel.VAlignment != null)
            {
                // Same derivation for the vertical alignment, again with zero rotation.
                if (VerticalAlignment != TextEditorHelper.getVAlignmentFromRunTimeVAlignment((DLS.Runtime.TextAlignment)textformattingModel.HAlignment, (DLS.Runtime.TextVerticalAlignment)textformattingModel.VAlignment, (WidgetRotation.Rotate0)))
                {
                    VerticalAlignment = TextEditorHelper.getVAlignmentFromRunTimeVAlignment((DLS.Runtime.TextAlignment)textformattingModel.HAlignment, (DLS.Runtime.TextVerticalAlignment)textformattingModel.VAlignment, (WidgetRotation.Rotate0));
                }
            }
		}

		/// <summary>
		/// Fit mode follows FontAutoSize and is passed again, with FontInfo, to SetFontInfo.
		/// Derived states may override this method.
		/// </summary>
		protected virtual TextFormattingModel CreateFormattingModel()
		{
			var fittingMode = FontAutoSize ? TextFitMode.ShrinkToFit : TextFitMode.None;
			var model = new TextFormattingModel()
			{
				fitMode = fittingMode,
				FontRotation = TextEditorHelper.getWidgetfromAngle(TextRotation),
				HAlignment = TextEditorHelper.getRunTimeHAlignmentFromAlignment(HorizontalAlignment),
				VAlignment = TextEditorHelper.getRunTimeVAlignmentFromAlignment(VerticalAlignment),
                IsObjectOutlined = OutlineObject,
				IsVertical = TextVertical,
                FPercentageColor = ForeColorHueScale
			};
			model.SetFontInfo(fittingMode, FontInfo);
			return model;
		}

        /// <summary>
        /// It is necessary to recreate textformattingModel when UIFontSize is changed in other editor
        /// because UIFontSize is used in CreateFormattingModel function when creating new TextFormattingModel
        /// object.
        /// </summary>
        public void refreshFormattingModel()
        {
            // Unhooks and clears the model so the next textformattingModel read rebuilds it from
            // the current FontSize; the notice makes bindings re-read it.
            _tformattingmodel.OnAutoLayoutChanged -= OnTextFormattingValueChanged;
            _tformattingmodel = null;
            OnPropertyChanged("textformattingModel");
        }

		#endregion View Related Properties
	}
}
