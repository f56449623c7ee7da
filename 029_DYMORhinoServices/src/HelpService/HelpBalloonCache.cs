/*
 * Keeps a list of hidden help balloons as one XML string in an application setting. The
 * constructor loads the list. Every add or clear writes the whole list back to settings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Settings;


namespace DYMO.Rhino.Services.HelpService
{
    public class HelpBalloonCache
    {
        /// <summary>
        /// Public field; items added to it directly are saved only on the next AddToCache or
        /// ClearTheCache call.
        /// </summary>
        public List<HelpBalloonItem> List;

        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

        public HelpBalloonCache()
        {
            LoadFromCache();
        }

        private IApplicationSettings SettingsService => _applicationSettings.Value;

        public void ClearTheCache()
        {
            List.Clear();
            SaveToCache();
        }

        public void AddToCache(HelpBalloonItem item)
        {
            List.Add(item);
            SaveToCache();
        }

        public bool ItemInCache(HelpBalloonItem item)
        {
            try
            {
                // Matching uses HelpBalloonItem.Equals, so an item with the same Parent and
                // Element counts as present even if it is a different instance.
                return List.FirstOrDefault(a => a.Equals(item)) != null;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        private void LoadFromCache()
        {
            var serializedItems = SettingsService.GetStringValue(SettingsKeys.HELP_BALLOON_CACHE);
            // A null or empty setting gives a fresh empty list instead of deserializing.
            List = !string.IsNullOrEmpty(serializedItems) ? XMLSerializationHelpers.DeserializeFromString<List<HelpBalloonItem>>(serializedItems) : new List<HelpBalloonItem>();
        }

        private void SaveToCache()
        {
            string serializedItem = XMLSerializationHelpers.SerializeToString(List);
            SettingsService.SetStringValue(SettingsKeys.HELP_BALLOON_CACHE, serializedItem);
        }
    }
}
