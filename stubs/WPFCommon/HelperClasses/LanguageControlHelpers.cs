// Stand-in for the WPFCommon library: the user-interface languages the program is offered in.
using System.Collections.Generic;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class LanguageControlHelpers
    {
        /// <summary>Culture names of the supported languages (the installer's language list).</summary>
        public static IReadOnlyList<string> SupportedCultures { get; } = new[]
        {
            "en-US", "cs-CZ", "da-DK", "de-DE", "es-ES", "fi-FI", "fr-FR", "fr-CA", "hu-HU",
            "it-IT", "nb-NO", "nl-NL", "pl-PL", "pt-BR", "pt-PT", "sk-SK", "sv-SE", "tr-TR"
        };
    }
}
