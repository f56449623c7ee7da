/*
 * Wraps a file path for the home page lists. The selection flag is kept here, while the favorite
 * flag is stored in the favorite files service, keyed by the file's absolute URI. ImageListItem
 * exposes the same URI as its image source.
 */
using System;
using System.IO;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    public class FileListItem : BasePropertyNotify
    {
        private readonly Lazy<IFavoriteFilesService> _favorites = ServiceLocator.Instance.CreateServiceFromInterface<IFavoriteFilesService>();
        private bool _isSelected;

        public FileListItem(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        public string DisplayName => Path.GetFileNameWithoutExtension(FileName);

        /// <summary>
        /// A relative FileName resolves against the process's current directory, and a new Uri is
        /// made on each read.
        /// </summary>
        public Uri FileUri => new Uri(Path.GetFullPath(FileName));

        public bool IsFavorite
        {
            // Not cached: the flag is read from the service on each get.
            get => _favorites.Value.IsFavorite(FileUri);
            set
            {
                _favorites.Value.SetFavorite(FileUri, value);
                OnPropertyChanged(nameof(IsFavorite));
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }

    public class ImageListItem : FileListItem
    {
        public ImageListItem(string fileName) : base(fileName)
        {
        }

        public Uri ImageUri => FileUri;
    }
}
