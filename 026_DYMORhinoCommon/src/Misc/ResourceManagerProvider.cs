/*
 * Translates resource keys through a ResourceManager. It returns the key itself when the key is
 * null or empty, when no resource matches, or when the resources for the culture cannot be found.
 */
using System.Globalization;
using System.Resources;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Misc
{
    public class ResourceManagerProvider : ITranslationProvider
    {
        private readonly ResourceManager _resourceManager;

        public ResourceManagerProvider(ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
        }

        public string GetString(string key, string culture)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            string translated;
            try
            {
                // A null culture becomes the empty name, which CultureInfo maps to the invariant
                // culture.
                translated = _resourceManager.GetString(key, CultureInfo.GetCultureInfo(culture ?? string.Empty));
            }
            catch (MissingManifestResourceException)
            {
                translated = null;
            }
            return translated ?? key;
        }
    }
}
