/*
 * Provides one shared WPF font family for the Dymo Swiss typeface.
 */
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows;

namespace DYMO.FontLibrary
{
    public static class Fonts
    {
        /// <summary>
        /// The text after "#" names the font family to load.
        /// </summary>
        public static FontFamily DYMO_SWISS = new FontFamily("./#Dymo Swiss");
    }
}
