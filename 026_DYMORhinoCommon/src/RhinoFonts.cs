/*
 * Holds the font family reference used for label text as a shared static value.
 */
namespace DYMO.Rhino.Common
{
    public static class RhinoFonts
    {
        public static string LabelFontName = "./#Dymo Swiss";
    }
}
