// Stand-in for the WPFCommon library: the formatting bar's model of a text's look (font, size, style,
// rotation, alignment, fit, outline); every change raises OnAutoLayoutChanged naming the property.
using System;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    /// <summary>Says which formatting property changed.</summary>
    public class OnAutoLayoutChanged : EventArgs
    {
        public OnAutoLayoutChanged(string propertyName)
        {
            this.propertyName = propertyName;
        }

        public string propertyName { get; }
    }

    public class TextFormattingModel : BasePropertyNotify
    {
        private const double DipsPerPoint = 96.0 / 72.0;

        private TextFitMode _fitMode;
        private WidgetRotation? _fontRotation;
        private TextAlignment? _hAlignment;
        private TextVerticalAlignment? _vAlignment;
        private bool _isObjectOutlined;
        private bool? _isVertical;
        private int? _fPercentageColor;
        private bool? _isBold;
        private bool? _isItalic;
        private bool? _underlined;
        private double _uiFontSize;
        private double _objectFontSize;
        private double _nonAutoFitObjectFontSize;
        private FontInfo _fontInfo;

        public event EventHandler OnAutoLayoutChanged;

        public TextFitMode fitMode { get => _fitMode; set => Set(ref _fitMode, value, nameof(fitMode)); }
        public WidgetRotation? FontRotation { get => _fontRotation; set => Set(ref _fontRotation, value, nameof(FontRotation)); }
        public TextAlignment? HAlignment { get => _hAlignment; set => Set(ref _hAlignment, value, nameof(HAlignment)); }
        public TextVerticalAlignment? VAlignment { get => _vAlignment; set => Set(ref _vAlignment, value, nameof(VAlignment)); }
        public bool IsObjectOutlined { get => _isObjectOutlined; set => Set(ref _isObjectOutlined, value, nameof(IsObjectOutlined)); }
        public bool? IsVertical { get => _isVertical; set => Set(ref _isVertical, value, nameof(IsVertical)); }

        /// <summary>Hue scale (percent) of the text colour.</summary>
        public int? FPercentageColor { get => _fPercentageColor; set => Set(ref _fPercentageColor, value, nameof(FPercentageColor)); }

        public bool? IsBold { get => _isBold; set => Set(ref _isBold, value, nameof(IsBold)); }
        public bool? IsItalic { get => _isItalic; set => Set(ref _isItalic, value, nameof(IsItalic)); }
        public bool? Underlined { get => _underlined; set => Set(ref _underlined, value, nameof(Underlined)); }

        /// <summary>Font size in points as the user chose it; 0 when the text sizes itself.</summary>
        public double UIFontSize { get => _uiFontSize; set => Set(ref _uiFontSize, value, nameof(UIFontSize)); }

        /// <summary>Font size of the object in DIPs.</summary>
        public double ObjectFontSize
        {
            get => _objectFontSize;
            set
            {
                if (!IsAutoFit(fitMode))
                {
                    _nonAutoFitObjectFontSize = value;
                }
                Set(ref _objectFontSize, value, nameof(ObjectFontSize));
            }
        }

        /// <summary>Object font size (DIPs) last set while the text did not size itself.</summary>
        public double NonAutoFitObjectFontSize => _nonAutoFitObjectFontSize;

        public FontInfo fontInfor => _fontInfo;

        /// <summary>Takes font, size and style from the font info; with auto fit the chosen size is 0.</summary>
        public void SetFontInfo(TextFitMode fittingMode, FontInfo fontInfo)
        {
            _fontInfo = fontInfo;
            _fitMode = fittingMode;
            if (fontInfo == null)
            {
                return;
            }
            _isBold = fontInfo.IsBold;
            _isItalic = fontInfo.IsItalic;
            _underlined = fontInfo.IsUnderline;
            _uiFontSize = IsAutoFit(fittingMode) ? 0 : fontInfo.Size;
            _objectFontSize = fontInfo.Size * DipsPerPoint;
            if (!IsAutoFit(fittingMode))
            {
                _nonAutoFitObjectFontSize = _objectFontSize;
            }
            OnPropertyChanged(string.Empty);
        }

        /// <summary>True for the fit mode in which the text sizes itself to its object.</summary>
        private static bool IsAutoFit(TextFitMode mode)
        {
            return mode == TextFitMode.ShrinkToFit;
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            OnPropertyChanged(propertyName);
            OnAutoLayoutChanged?.Invoke(this, new OnAutoLayoutChanged(propertyName));
        }
    }
}
