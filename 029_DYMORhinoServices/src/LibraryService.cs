/*
 * Builds the image library folder path under the user's application data folder, taking each path
 * segment from resource strings.
 */
using System;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Services.Properties;

namespace DYMO.Rhino.Services
{
    [DYMOServiceExport(typeof(ILibraryService))]
    public class LibraryService : ILibraryService
    {
        public String ImageFileLibraryPath => System.IO.Path.Combine(LibraryPathRoot, Properties.Resources.ImageFiles);

        /// <summary>
        /// Recomputed on every read; Path.Combine joins the application data folder with three
        /// resource-defined segments.
        /// </summary>
        private static String LibraryPathRoot
        {
            get => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Properties.Resources.DYMO, Properties.Resources.Rhino,
                Properties.Resources.Library);
        }

    }
}
