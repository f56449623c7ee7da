/*
 * Asks the user to choose a setup language from a comma-separated tag list held in an engine
 * variable, and records the choice in the TRANSFORMS variable. Prompt writes an empty value when
 * the first, default tag is chosen, and a colon followed by the LCID otherwise.
 * GetSelectedLanguageTag reverses that mapping. It parses the LCID back out and matches it against
 * each listed tag's culture, and returns null when the variables are missing or unusable.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using DYMO.ID.Installer.Bootstrapper.Dialogs;
using DYMO.ID.Installer.Bootstrapper.ViewModels;
using WixToolset.BootstrapperApplicationApi;

namespace DYMO.ID.Installer.Bootstrapper;

internal sealed class LanguagePrompter
{
    private readonly IEngine _engine;
    private readonly ImageSource? _windowIcon;
    private const string SupportedLanguagesVariable = "SUPPORTED_LANGUAGES";
    private const string TransformsVariable = "TRANSFORMS";

    public LanguagePrompter(IEngine engine, ImageSource? windowIcon)
    {
        _engine = engine;
        _windowIcon = windowIcon;
    }

    public bool Prompt()
    {
        if (!_engine.RequireVariable(SupportedLanguagesVariable))
        {
            return false;
        }

        var supportedLanguages = _engine.GetVariableString(SupportedLanguagesVariable);
        if (string.IsNullOrEmpty(supportedLanguages))
        {
            _engine.Log(LogLevel.Error, $"'{SupportedLanguagesVariable}' variable cannot be empty.");
            return false;
        }

        var tags = supportedLanguages.Split(',');
        // The first listed tag is the default language, and choosing it needs no transform.
        var defaultTag = tags[0];

        var window = new LanguageSelectionWindow
        {
            Icon = _windowIcon
        };

        // The accept callback sets DialogResult, which closes the modal dialog and makes
        // ShowDialog return true.
        var viewModel = new LanguageSelectionViewModel(tags, () =>
            window.DialogResult = true);

        window.DataContext = viewModel;

        var userAccepted = window.ShowDialog() == true;
        if (!userAccepted)
        {
            return false;
        }

        // For example, with 'en-US,de-DE', choosing en-US stores an empty string, while choosing
        // de-DE stores ':' followed by its LCID.
        var transforms = viewModel.SelectedLanguage.Tag == defaultTag
            ? string.Empty
            : $":{viewModel.SelectedLanguage.Lcid}";
        // Cancelling leaves TRANSFORMS untouched, because this line is reached only after the user
        // accepts.
        _engine.SetVariableString(TransformsVariable, transforms, false);
        return true;
    }

    public string? GetSelectedLanguageTag()
    {
        if (!_engine.ContainsVariable(SupportedLanguagesVariable))
        {
            return null;
        }

        var tags = _engine.GetVariableString(SupportedLanguagesVariable)
            .Split(',', StringSplitOptions.RemoveEmptyEntries);

        if (tags.Length == 0)
        {
            return null;
        }

        var transforms = _engine.ContainsVariable(TransformsVariable)
            ? _engine.GetVariableString(TransformsVariable)
            : string.Empty;

        // An empty or absent transform means the default first tag was chosen.
        if (string.IsNullOrEmpty(transforms))
        {
            return tags[0];
        }

        // NumberStyles.None rejects signs and whitespace. Only a plain run of digits after the
        // leading colons parses, and anything else yields null.
        if (!int.TryParse(transforms.TrimStart(':'), NumberStyles.None, CultureInfo.InvariantCulture, out var lcid))
        {
            return null;
        }

        // Returns null when no listed tag has a matching LCID.
        return tags.FirstOrDefault(tag => CultureInfo.GetCultureInfo(tag).LCID == lcid);
    }
}
