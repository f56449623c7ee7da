using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using WixToolset.BootstrapperApplicationApi;

namespace DYMO.ID.Installer.Bootstrapper
{
    /// <summary>
    /// Loads the window icon from a Bundle variable holding Base64 image data.
    /// Returns null when the variable is absent.
    /// </summary>
    internal static class WindowIconLoader
    {
        private const string IconBase64Variable = "BA_ICON_BASE64";

        /// <summary>
        /// Decodes the icon. Returns null when the variable is absent or
        /// the data cannot be decoded.
        /// </summary>
        public static ImageSource? Load(IEngine engine)
        {
            if (!engine.ContainsVariable(IconBase64Variable))
            {
                return null;
            }

            try
            {
                var bytes = System.Convert.FromBase64String(
                    engine.GetVariableString(IconBase64Variable));

                using var ms = new MemoryStream(bytes);
                var bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.StreamSource = ms;
                bmp.EndInit();
                bmp.Freeze();
                return bmp;
            }
            catch (Exception ex)
            {
                engine.Log(LogLevel.Standard, $"Failed to load window icon: {ex}");
                return null;
            }
        }
    }
}
