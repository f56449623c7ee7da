// Stand-in for the WPFCommon library: loads images from pack URIs and files.
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class ImageSourceHelper
    {
        /// <summary>Image embedded as a WPF resource of the named assembly.</summary>
        public static ImageSource FromResource(string assemblyName, string resourcePath)
        {
            var uri = new Uri("pack://application:,,,/" + assemblyName + ";component/" + resourcePath.TrimStart('/'), UriKind.Absolute);
            return CreateBitmapImage(uri);
        }

        /// <summary>Bitmap loaded at once (file not kept open).</summary>
        public static BitmapImage CreateBitmapImage(Uri uri)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = uri;
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
