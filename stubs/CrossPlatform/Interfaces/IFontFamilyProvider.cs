// Stand-in for the maker's cross-platform library (DYMO.CrossPlatform.Common): the font family provider contract
// and the font descriptions it hands out.
using System.Collections.Generic;

namespace DYMO.CrossPlatform.Common
{
    /// <summary>The installed font families and the default font for a UI culture.</summary>
    public interface IFontFamilyProvider
    {
        Dictionary<string, DYMOFontFamilyAttributes> FontFamilies { get; }
        bool RequiresSpecialFont(string cultureName);
        string GetDefaultFontFamily(string cultureName);
        string DefaultFontFamilyName { get; }
    }

    public class DYMOFontFamilyAttributes
    {
        public string FamilyName { get; set; }
        public List<DYMOFontAttributes> FontAttributes { get; set; }
    }

    public class DYMOFontAttributes
    {
        public string FontName { get; set; }
        public bool CanBeItalic { get; set; }
        public bool CanBeBold { get; set; }
    }
}
