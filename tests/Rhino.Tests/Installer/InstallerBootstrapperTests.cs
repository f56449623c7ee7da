/*
 * Tests the installer parts that do not touch WPF. The language dialog's view model is checked for
 * the languages it offers, the language it preselects, its fallbacks and its OK command. The
 * localized progress texts are checked for lookup by tag. A StandInEngine, which records log
 * lines, is used to check that a missing required engine variable is logged.
 */
using System.Globalization;
using System.Linq;
using DYMO.ID.Installer.Bootstrapper;
using DYMO.ID.Installer.Bootstrapper.ViewModels;
using WixToolset.BootstrapperApplicationApi;
using Xunit;

namespace Rhino.Tests.Installer
{
    // The bootstrapper application, LanguagePrompter, InstallProgressPresenter and WindowIconLoader hold WPF-typed
    // fields or signatures (Dispatcher, ImageSource, windows), so their classes cannot load here; these tests cover
    // the parts of the install flow that do not touch WPF.
    public class InstallerBootstrapperTests
    {
        /// <summary>
        /// Swaps CurrentUICulture only while the view model is constructed, so the preselection
        /// must be decided in the constructor. The finally block restores the culture so later
        /// tests do not inherit it.
        /// </summary>
        private static LanguageSelectionViewModel WithUiCulture(string uiCulture, string[] tags, System.Action ok)
        {
            var previous = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(uiCulture);
            try
            {
                return new LanguageSelectionViewModel(tags, ok);
            }
            finally
            {
                CultureInfo.CurrentUICulture = previous;
            }
        }

        [Fact]
        public void LanguageDialogOffersBundleLanguagesPreselectsUiLanguageAndAcceptsOnOk()
        {
            var accepted = false;
            var viewModel = WithUiCulture("de-DE", new[] { "en-US", "de-DE", "fr-FR" }, () => accepted = true);

            Assert.Equal(new[] { "en-US", "de-DE", "fr-FR" }, viewModel.Languages.Select(l => l.Tag));
            // These are the standard Windows LCIDs for en-US, de-DE and fr-FR.
            Assert.Equal(new[] { 1033, 1031, 1036 }, viewModel.Languages.Select(l => l.Lcid));
            Assert.Equal("de-DE", viewModel.SelectedLanguage.Tag);

            Assert.True(viewModel.OkCommand.CanExecute(null));
            viewModel.OkCommand.Execute(null);
            Assert.True(accepted);
        }

        [Theory]
        [InlineData("de-AT", "de-DE")] // same language, other region
        [InlineData("ja-JP", "fr-FR")] // not offered: the bundle's first language
        public void LanguageDialogFallsBackWhenUiLanguageIsNotOfferedExactly(string uiCulture, string expected)
        {
            var viewModel = WithUiCulture(uiCulture, new[] { "fr-FR", "de-DE" }, () => { });

            Assert.Equal(expected, viewModel.SelectedLanguage.Tag);
        }

        [Theory]
        [InlineData(null, "Preparing installation...")]
        [InlineData("FR-ca", "Préparation de l'installation...")]
        public void ProgressTextsFallBackToEnglishAndIgnoreTagCase(string tag, string preparing)
        {
            Assert.Equal(preparing, UiStrings.GetProgressTexts(tag).PreparingInstallation);
        }

        [Fact]
        public void MissingRequiredEngineVariableIsLoggedAsError()
        {
            // An install launch with no packages is enough for checking variables.
            var engine = new StandInEngine(LaunchAction.Install, new BundlePackage[0]);
            engine.SetVariable("MSI_PACKAGE_ID", "App");

            Assert.True(engine.RequireVariable("MSI_PACKAGE_ID"));
            Assert.Empty(engine.LogLines);

            // An unset variable returns false and adds exactly one error line naming it.
            Assert.False(engine.RequireVariable("SUPPORTED_LANGUAGES"));
            Assert.Equal("Error: Missing required 'SUPPORTED_LANGUAGES' variable.", Assert.Single(engine.LogLines));
        }
    }
}
