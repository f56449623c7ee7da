/*
 * Keeps the user's favourite files as a list of absolute URIs, stored in application settings
 * under FAVOURITE_JOBS_LIST as one URI per line. The list is read lazily by EnsureLoaded on the
 * first query or change. SetFavorite and RemoveAllInvalidFavorites write every change back with
 * Save and announce it on the event service, either per file or as a batch of removed files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;

namespace DYMO.Rhino.Main.Services
{
    [DYMOServiceExport(typeof(IFavoriteFilesService))]
    public class FavoriteFilesService : IFavoriteFilesService
    {
        private readonly Lazy<IApplicationSettings> _settings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        /// <summary>
        /// Kept in insertion order with no duplicates: Load skips repeated lines, and SetFavorite
        /// adds a file only when it is absent.
        /// </summary>
        private readonly List<Uri> _favorites = new List<Uri>();
        /// <summary>
        /// Set at the end of Load, so an explicit Load call also counts and later reads won't
        /// reload.
        /// </summary>
        private bool _loaded;

        private IApplicationSettings Settings => _settings.Value;
        private IDYMOEventService EventAggregator => _eventAggregator.Value;

        public IEnumerable<Uri> Favorites
        {
            get
            {
                EnsureLoaded();
                // Returns a copy, so callers can't change the list and later edits can't disturb
                // an enumeration in progress.
                return _favorites.ToList();
            }
        }

        public bool IsFavorite(Uri file)
        {
            EnsureLoaded();
            return file != null && _favorites.Contains(file);
        }

        public void SetFavorite(Uri file, bool isFavorite)
        {
            EnsureLoaded();
            // Nothing to do when the file is already in the requested state; for example,
            // favouriting a listed file returns without saving or publishing.
            if (file == null || _favorites.Contains(file) == isFavorite)
            {
                return;
            }

            if (isFavorite)
            {
                _favorites.Add(file);
            }
            else
            {
                _favorites.Remove(file);
            }

            Save();
            if (isFavorite)
            {
                EventAggregator.GetEvent<SetFavoriteFileEvent>().Publish(file);
            }
            else
            {
                EventAggregator.GetEvent<SetUnFavoriteFileEvent>().Publish(file);
            }
        }

        /// <summary>
        /// Forgets the favourites whose files are gone; returns how many.
        /// </summary>
        public int RemoveAllInvalidFavorites()
        {
            EnsureLoaded();
            // A favourite is invalid when it is not a file URI or its local path no longer exists;
            // materialising the list means the same set is removed, published and counted.
            var invalid = _favorites.Where(f => !f.IsFile || !File.Exists(f.LocalPath)).ToList();
            if (invalid.Count == 0)
            {
                return 0;
            }

            _favorites.RemoveAll(invalid.Contains);
            Save();
            EventAggregator.GetEvent<SetUnFavoriteFilesEvent>().Publish(invalid);
            return invalid.Count;
        }

        public void Load()
        {
            _favorites.Clear();
            string saved = Settings.GetStringValue(SettingsKeys.FAVOURITE_JOBS_LIST) ?? string.Empty;
            // Splitting on both '\n' and '\r' with empty entries dropped accepts \n, \r\n or \r
            // separators, so "a\r\nb" yields two lines; lines that aren't absolute URIs or that
            // repeat an earlier one are skipped.
            foreach (var line in saved.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Uri uri;
                if (Uri.TryCreate(line, UriKind.Absolute, out uri) && !_favorites.Contains(uri))
                {
                    _favorites.Add(uri);
                }
            }

            _loaded = true;
        }

        public void Save()
        {
            // Each URI is written as its AbsoluteUri, joined by '\n', which is the form Load
            // parses back.
            Settings.SetStringValue(SettingsKeys.FAVOURITE_JOBS_LIST, string.Join("\n", _favorites.Select(f => f.AbsoluteUri)));
        }

        private void EnsureLoaded()
        {
            if (!_loaded)
            {
                Load();
            }
        }
    }
}
