/*
 * Supplies the list of installed system font families and picks a default font family from a UI
 * culture name. The family list is built once into a static dictionary shared by all instances,
 * and the default-font lookups are plain string mappings over the culture name.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Globalization;

namespace DYMO.Rhino.Services
{
    [DYMOExport(typeof(IFontFamilyProvider), isSingleInstance: true)]
    public class FontFamilyProvider : IFontFamilyProvider
    {
        private const string SEGOE_UI = "Segoe UI";
        private const string ARIAL = "Arial";

        /// <summary>
        /// Static, so the cache outlives any one instance and is filled on the first FontFamilies
        /// read.
        /// </summary>
        private static Dictionary<string, DYMOFontFamilyAttributes> _fonts = null;
        public Dictionary<string, DYMOFontFamilyAttributes> FontFamilies
        {
            get
            {
                try
                {
                    // only cache the font list to get a dramatic improvement in the performance of moving the mouse across the admin pane objects.
                    if (_fonts == null)
                    {
                        _fonts = new Dictionary<string, DYMOFontFamilyAttributes>();
                        foreach (var font in Fonts.SystemFontFamilies)
                        {
                            // The family's string form is both the key and the family name; two
                            // families with the same string collapse into the first one seen.
                            var fontName = font.ToString();
                            // if we have a duplicate font family, then don't re-add it to the table.
                            if (!_fonts.ContainsKey(fontName))
                            {
                                // Each family gets a single entry that allows both italic and
                                // bold, without checking which faces the family actually has.
                                var fontAttributes = new List<DYMOFontAttributes>
                                {
                                    new DYMOFontAttributes { FontName = fontName, CanBeItalic = true, CanBeBold = true }
                                };

                                var family = new DYMOFontFamilyAttributes { FamilyName = fontName, FontAttributes = fontAttributes };

                                _fonts.Add(fontName, family);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    DYMOLog.Error(e);
                    // The exception is logged and rethrown, so callers still see the failure.
                    throw;
                }
                return _fonts;
            }
        }

        public bool RequiresSpecialFont(string cultureName)
        {
            if (string.IsNullOrEmpty(cultureName)) return false;
            // Only zh matches by prefix; the others must match exactly, so "zh-Hant" returns true
            // but "ja-JP" returns false.
            if (cultureName.StartsWith("zh") || cultureName == "ja" || cultureName == "ko" || cultureName == "hi" || cultureName == "ar" || cultureName == "ru" || cultureName == "vi" || cultureName == "th")
            {
                return true;
            }
            return false;
        }

        public string GetDefaultFontFamily(string cultureName)
        {
            string fallBackFont = SEGOE_UI;
            // Matching is exact apart from the zh prefix test in the default branch: "ko" gives
            // Noto Sans KR, "zh-Hant" falls to default and gives Noto Sans CJK JP, and "ko-KR" or
            // "en-US" give Segoe UI.
            switch (cultureName)
            {
                case "hi":  // Hindi
                    fallBackFont = "Cambay";
                    break;
                case "ar":  // Arabic
                    fallBackFont = "Cairo";
                    break;
                case "ru":  // Russian
                    fallBackFont = "Noto Sans";
                    break;
                case "vi":  // Vietnamies
                    fallBackFont = "Noto Sans";
                    break;
                case "th":  // Thai
                    fallBackFont = "Niramit";
                    break;
                case "ko":  // Korean
                    fallBackFont = "Noto Sans KR";
                    break;
                case "ja":  // Japanese
                case "zh-Hans":  // Chinese
                    fallBackFont = "Noto Sans CJK JP";
                    break;
                default:
                    if (cultureName.StartsWith("zh"))  // Chinese
                    {
                        fallBackFont = "Noto Sans CJK JP";
                    }
                    break;
            }

            return fallBackFont;
        }

        public string DefaultFontFamilyName
        {
            get
            {
                CultureInfo cultureInfo = CultureInfo.DefaultThreadCurrentUICulture;
                // DefaultThreadCurrentUICulture is null unless it has been set for the app domain,
                // and that case returns Arial rather than the Segoe UI fallback; set to "ja" it
                // gives Noto Sans CJK JP.
                if (cultureInfo == null) return ARIAL;
                return GetDefaultFontFamily(cultureInfo.Name);
            }
        }
    }
}
