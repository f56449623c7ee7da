/*
 * Describes a printer device font as a type, a bucketed size and style flags, and converts between
 * these buckets and point sizes. FontSizeAll extends FontSize by splitting BIG into five values
 * keyed by tape width. GetFontSizeAll and FontSizeAllToFontSize convert between the two forms. The
 * Simulated* members turn the device font into a System.Drawing.Font for on-screen rendering.
 * Values are set only through SetValues, from the constructors, and are saved to or loaded from a
 * TDictionary under three fixed keys.
 */
using System;
using DYMO.Common;
namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
    public class DeviceFont
    {
        private FontType _type;
        /// <summary>
        /// Every constructor overwrites this initial value through SetValues.
        /// </summary>
        private FontSize _size = FontSize.XXL;
        private FontStyle _style;
        private const String SimulatedNarrowFontFamily = "Arial Narrow";
        private const String SimulatedRegularFontFamily = "Arial";
        private System.Drawing.Font _simulatedFont;
        private const string FontTypeKey = "FontType";
        private const string FontSizeKey = "FontSize";
        private const string FontStyleKey = "FontStyle";

        public enum FontType
        {
            Arial,
            ArialNarrow
        };

        public enum FontSize
        {
            XXS,
            XS,
            S,
            M,
            L,
            XL,
            XXL,
            BIG
        };

        /// <summary>
        /// The first seven members share their positions with FontSize, and GetFontSizeAll relies
        /// on that when it casts directly between the two enums.
        /// </summary>
        public enum FontSizeAll
        {
            XXS,
            XS,
            S,
            M,
            L,
            XL,
            XXL,
            BIG1,
            BIG2,
            BIG3,
            BIG4,
            BIG5
        };

        [Flags]
        public enum FontStyle
        {
            Regular   = 0,
            Bold      = 1,
            Italic    = 2,
            Underline = 8,
        };
        public FontType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Maps a point size to the first bucket whose upper bound it does not exceed. Anything
        /// above 41.4 is BIG. For example, 12.0 is above 7.5 and at most 19.8, so it maps to M.
        /// </summary>
        public static FontSize GetDeviceFontSize(double fontSize)
        {
            FontSize size = FontSize.BIG;
            if (fontSize <= 5.3f)
                size = FontSize.XXS; 
            else if (fontSize <= 7.5f)
                size = FontSize.XS;
            else if (fontSize <= 19.8f)
                size = FontSize.M;
            else if (fontSize <= 22.5f)
                size = FontSize.L;
            else if (fontSize <= 32)
                size = FontSize.XL;
            else if (fontSize <= 41.4f)
                size = FontSize.XXL;
            return size;

        }
        /// <summary>
        /// Maps a size string to a point size. For example, "m" gives 22.5 and "xl" gives 41.4. Any
        /// string not listed, including a null one, keeps the default of 52.0.
        /// </summary>
        public static double GetFontSizeFromDeviceFontSize(string deviceFontSize)
        {
            double size = 52.0;
            switch (deviceFontSize)
            {
                case "bf":
                    size = 41.4f;
                    break;
                case "xxs":
                    size = 7.5;
                    break;
                case "xs":
                    size = 19.8f;
                    break;
                case "m":
                    size = 22.5;
                    break;
                case "l":
                    size = 32;
                    break;
                case "xl":
                    size = 41.4f;
                    break;
                default:
                    break;

            }
            return size;
        }
        /// <summary>
        /// Sizes up to XXL pass straight through by enum position. BIG is resolved by tape width,
        /// where a narrower tape gives a lower BIG number, for example TapeWidth._1_16 gives BIG1
        /// and TapeWidth._3_8 gives BIG5. Any other tape width throws.
        /// </summary>
        public static FontSizeAll GetFontSizeAll(FontSize fontSize, TapeWidth tapeWidth)
        {
            switch (fontSize)
            {
                case FontSize.XXS:
                case FontSize.XS:
                case FontSize.S:
                case FontSize.M:
                case FontSize.L:
                case FontSize.XL:
                case FontSize.XXL:
                    return (FontSizeAll)fontSize;
                case FontSize.BIG:
                    switch (tapeWidth)
                    {
                        case TapeWidth._3_8:
                            return FontSizeAll.BIG5;
                        case TapeWidth._1_4:
                            return FontSizeAll.BIG4;
                        case TapeWidth._3_16:
                            return FontSizeAll.BIG3;
                        case TapeWidth._1_8:
                            return FontSizeAll.BIG2;
                        case TapeWidth._1_16:
                            return FontSizeAll.BIG1;
                        default:
                            throw new System.Exception(String.Format("Unexpected Width", tapeWidth));
                    }
                default:
                    throw new System.Exception(String.Format("Unexpected TapeWidth", fontSize));
            }
        }

        public FontSizeAll GetFontSizeAll(TapeWidth tapeWidth)
        {
            return GetFontSizeAll(this.Size, tapeWidth);
        }

        /// <summary>
        /// This is the inverse of GetFontSizeAll. Each BIG value comes back with its tape width,
        /// and every non-BIG size comes back paired with TapeWidth._1_16. So BIG3 gives (BIG,
        /// _3_16), which converts back to BIG3.
        /// </summary>
        public static Pair<FontSize, TapeWidth> FontSizeAllToFontSize(FontSizeAll fontSizeAll)
        {
            switch (fontSizeAll)
            {
                case FontSizeAll.BIG1:
                    return new Pair<FontSize, TapeWidth>(FontSize.BIG, TapeWidth._1_16);
                case FontSizeAll.BIG2:
                    return new Pair<FontSize, TapeWidth>(FontSize.BIG, TapeWidth._1_8);
                case FontSizeAll.BIG3:
                    return new Pair<FontSize, TapeWidth>(FontSize.BIG, TapeWidth._3_16);
                case FontSizeAll.BIG4:
                    return new Pair<FontSize, TapeWidth>(FontSize.BIG, TapeWidth._1_4);
                case FontSizeAll.BIG5:
                    return new Pair<FontSize, TapeWidth>(FontSize.BIG, TapeWidth._3_8);
                case FontSizeAll.XXL:
                    return new Pair<FontSize, TapeWidth>(FontSize.XXL, TapeWidth._1_16);
                case FontSizeAll.XL:
                    return new Pair<FontSize, TapeWidth>(FontSize.XL, TapeWidth._1_16);
                case FontSizeAll.L:
                    return new Pair<FontSize, TapeWidth>(FontSize.L, TapeWidth._1_16);
                case FontSizeAll.M:
                    return new Pair<FontSize, TapeWidth>(FontSize.M, TapeWidth._1_16);
                case FontSizeAll.S:
                    return new Pair<FontSize, TapeWidth>(FontSize.S, TapeWidth._1_16);
                case FontSizeAll.XS:
                    return new Pair<FontSize, TapeWidth>(FontSize.XS, TapeWidth._1_16);
                case FontSizeAll.XXS:
                    return new Pair<FontSize, TapeWidth>(FontSize.XXS, TapeWidth._1_16);
                default:
                    throw new System.Exception("Unexpected FontSize");
            }
        }

        public FontSize Size
        {
            get { return _size; }
        }

        public FontStyle Style
        {
            get { return _style; }
        }

        public DeviceFont(FontType type, FontSize size, FontStyle style)
        {
            SetValues(type, size, style);
        }

        /// <summary>
        /// A BIG size forces the type to Arial. A font built or loaded at BIG therefore never
        /// reports ArialNarrow.
        /// </summary>
        private void SetValues(FontType type, FontSize size, FontStyle style)
        {
            _type = type;
            _size = size;
            _style = style;
            if (_size == FontSize.BIG)
            {
                _type = FontType.Arial;
            }
        }

        public DeviceFont(TDictionary dict)
        {
            LoadFromDict(dict);
        }

        public DeviceFont(DeviceFont font, FontType type)
        {
            SetValues(type, font._size, font._style);
        }

        public DeviceFont(DeviceFont font, FontSize size)
        {
            SetValues(font._type, size, font._style);
        }

        public DeviceFont(DeviceFont font, FontStyle style)
        {
            SetValues(font._type, font._size, style);
        }

        public String SimulatedFontFamily
        {
            get
            {
                // Narrow rendering is used only below BIG, which repeats the rule that SetValues
                // already enforces.
                if (Type == FontType.ArialNarrow && Size != FontSize.BIG)
                {
                    return SimulatedNarrowFontFamily;
                }
                return SimulatedRegularFontFamily;
            }
        }

        /// <summary>
        /// Returns the point size for each bucket, using the same bounds that GetDeviceFontSize
        /// tests against, except that XXS renders at 5.2. BIG renders at 1 point.
        /// </summary>
        public float SimulatedFontSize
        {
            get
            {
                switch (Size)
                {
                    case FontSize.XXS:
                        return 5.2f;
                    case FontSize.XS:
                        return 7.5f;
                    case FontSize.S:
                        return 13.1f;
                    case FontSize.M:
                        return 19.8f;
                    case FontSize.L:
                        return 22.5f;
                    case FontSize.XL:
                        return 32;
                    case FontSize.XXL:
                        return 41.4f;
                    case FontSize.BIG:
                        return 1;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Converts the device style flags to System.Drawing flags one at a time. Underline is
        /// dropped when the size is BIG.
        /// </summary>
        public System.Drawing.FontStyle SimulatedFontStyle
        {
            get
            {
                System.Drawing.FontStyle tmp = 0;
                if ((Style & FontStyle.Bold) == FontStyle.Bold)
                {
                    tmp |= System.Drawing.FontStyle.Bold;
                }
                if ((Style & FontStyle.Italic) == FontStyle.Italic)
                {
                    tmp |= System.Drawing.FontStyle.Italic;
                }
                if ((Style & FontStyle.Underline) == FontStyle.Underline &&
                     Size != FontSize.BIG)
                {
                    tmp |= System.Drawing.FontStyle.Underline;
                }
                return tmp;
            }
        }

        /// <summary>
        /// The font is built once on first access and then cached. The cache stays valid because
        /// type, size and style change only inside the constructors.
        /// </summary>
        public System.Drawing.Font SimulatedFont
        {
            get
            {
                if (_simulatedFont == null)
                {
                    _simulatedFont = new System.Drawing.Font(SimulatedFontFamily, SimulatedFontSize, SimulatedFontStyle, System.Drawing.GraphicsUnit.Point);
                }
                return _simulatedFont;
            }
        }

        /// <summary>
        /// Stores the three values as enum name strings under fixed keys. LoadFromDict reads the
        /// same keys back.
        /// </summary>
        public void SaveToDict(TDictionary dict)
        {
            dict.Add(FontTypeKey, DYMO.Common.Tools.EnumToString(Type));
            dict.Add(FontSizeKey, DYMO.Common.Tools.EnumToString(Size));
            dict.Add(FontStyleKey, DYMO.Common.Tools.EnumToString(Style));
        }

        /// <summary>
        /// Loading goes through SetValues, so the rule that BIG forces Arial also applies to values
        /// restored from a dictionary.
        /// </summary>
        private void LoadFromDict(TDictionary dict)
        {
            SetValues(
                       DYMO.Common.Tools.StringToEnum<FontType>(dict[FontTypeKey].ToString()),
                       DYMO.Common.Tools.StringToEnum<FontSize>(dict[FontSizeKey].ToString()),
                       DYMO.Common.Tools.StringToEnum<FontStyle>(dict[FontStyleKey].ToString()));
        }
    }
}
