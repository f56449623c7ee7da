/*
 * Help service that tracks which help balloons the user has hidden, toggles in-context help with a
 * lightbox effect and opens help content. LaunchHelp reads a URL format from settings by content
 * type, fills in the UI culture and topic, and checks the URL with a HEAD request through the HTTP
 * service. If the URL is unreachable, it falls back to local help or guide files next to the
 * executable, or shows a no-internet message. The balloon cache is created on first use.
 * In-context help changes are published on an event resolved in the constructor.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using DYMO.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;
using LocalizationResources = DYMO.Rhino.Services.Resources.LocalizationResources;

namespace DYMO.Rhino.Services.HelpService
{
    [DYMOServiceExport(typeof(IHelpService))]
    public class HelpService : IHelpService, IDYMOService
    {
        private HelpBalloonCache _cache;
        private bool _showInContextHelp;

        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();
        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private readonly Lazy<IHttpService> _httpService = ServiceLocator.Instance.CreateServiceFromInterface<IHttpService>();

        public HelpService()
        {
            // Resolving the event here makes the event service load at construction, unlike the
            // other services, which resolve lazily.
            InContextHelpDisplayChangeEvent = EventAggregator.GetEvent<InContextHelpDisplayChangeEvent>();
        }

        private IDYMOEventService EventAggregator => _eventAggregator.Value;
        private IRhinoUserInteractionService UserInteractionService => _interactionService.Value;
        private IApplicationSettings SettingsService => _applicationSettings.Value;
        private IDYMOLogging Logger => _logger.Value;
        private IHttpService HttpService => _httpService.Value;

        private InContextHelpDisplayChangeEvent InContextHelpDisplayChangeEvent { get; }

        /// <summary>
        /// The cache, and with it the settings read, is created only when a balloon method first
        /// runs.
        /// </summary>
        private HelpBalloonCache Cache => _cache ??= new HelpBalloonCache();

        public void HideHelpBalloon(string parent, string element)
        {
            var helpBalloonItem = new HelpBalloonItem
            {
                Parent = parent,
                Element = element,
            };
            // Hiding the same balloon again stores a duplicate entry; lookups only check whether
            // an entry is present.
            Cache.AddToCache(helpBalloonItem);
        }

        public void ClearHelpBalloonCache()
        {
            Cache.ClearTheCache();
        }

        public bool IsBalloonHidden()
        {
            // True if any balloon has been hidden, not a particular one.
            return Cache.List.Count > 0;
        }

        public bool IsBalloonHidden(string parent, string element)
        {
            var helpBalloonItem = new HelpBalloonItem
            {
                Parent = parent,
                Element = element
            };
            return Cache.ItemInCache(helpBalloonItem);
        }

        public bool ShowInContextHelp
        {
            get { return _showInContextHelp; }
            set
            {
                // Setting the current value again does nothing, so the lightbox is not applied
                // twice and no event fires.
                if (value == _showInContextHelp) return;

                var activeWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive);

                if (value)
                {
                    UserInteractionService.ApplyLightboxEffect();
                }
                else
                {
                    UserInteractionService.RemoveLightboxEffect();
                }

                // The field changes only after the lightbox call, and subscribers are then told
                // the new value.
                _showInContextHelp = value;

                InContextHelpDisplayChangeEvent.Publish(value);
            }
        }

        public void DisableLightBoxingFromWindow(Window winObj)
        {
            UserInteractionService.RemoveLightboxEffect(winObj);
        }

        public void LaunchHelp(string contentType)
        {
            // An empty topic puts an empty string into any second placeholder of the URL format.
            LaunchHelp(contentType, string.Empty);
        }

        public void LaunchHelp(string contentType, string topicId)
        {
            string urlFormat = this.SettingsService.GetValue<string>(contentType);
            // Example: en-US becomes en, while en-GB or de-DE stay as they are; this name fills
            // the first placeholder and names the local Help folder.
            string name = Thread.CurrentThread.CurrentUICulture.Name.Replace("en-US", "en");
            string helpUrl = string.Format(urlFormat, (object)name, (object)topicId);
            bool tryUseDefaultBrowser = false;
            // check if help can connect to url
            if (
                !HttpService.IsResourceAvailable(helpUrl))
            {
                // dev and production scenarios check
                var prefix = Path.GetDirectoryName(Environment.ProcessPath) ?? AppContext.BaseDirectory;

                if (contentType == "ContentHelp")
                {
                    helpUrl = Path.Combine(prefix, "Help", name, "DYMO_ID.htm");
                }
                else if (contentType == "ContentHelpTopic")
                {
                    // The escaped topic becomes the URI fragment of the local context help page.
                    // Only this case sets tryUseDefaultBrowser, so the full file URI with its
                    // fragment is passed to the browser as an argument.
                    var uriBuilder = new UriBuilder(new Uri(Path.GetFullPath(Path.Combine(prefix, "Help", name, "DYMO_ID_CSH.htm"))));
                    uriBuilder.Fragment = Uri.EscapeDataString(topicId);
                    helpUrl = uriBuilder.Uri.AbsoluteUri;
                    tryUseDefaultBrowser = true;
                }
                else if (name == "en")
                {
                    switch (contentType)
                    {
                        case "UserGuide":
                        {
                            helpUrl = Path.Combine(prefix, "User Guides", "DYMO_ID_UserGuide.en.pdf");
                            break;
                        }
                        case "XTL300Guide":
                        {
                            helpUrl = Path.Combine(prefix, "User Guides", "XTL300_UserGuide.en.pdf");
                            break;
                        }
                        case "XTL500Guide":
                        {
                            helpUrl = Path.Combine(prefix, "User Guides", "XTL500_UserGuide.en.pdf");
                            break;
                        }
                        case "RHINO6000Guide":
                        {
                            helpUrl = Path.Combine(prefix, "User Guides", "R6000+_UserGuide_en.pdf");
                            break;
                        }
                    }
                }
                else if (UserInteractionService.ShowErrorInfoMessage(LocalizationResources.MiscLoc.NoInternetMessage, LocalizationResources.MiscLoc.NoInternetCaption, MessageBoxButton.OK) == MessageBoxResult.OK)
                {
                    // Only an OK result skips the launch; any other result falls through and opens
                    // the unreachable web URL.
                    return;
                }
            }
            try
            {
                if (tryUseDefaultBrowser)
                {
                    DefaultBrowser.Open(new Uri(helpUrl));
                }
                else
                {
                    // With UseShellExecute the system picks the handler for the http, https or
                    // file URI; the process handle is disposed right away.
                    using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                    {
                        FileName = new Uri(helpUrl).AbsoluteUri,
                        UseShellExecute = true
                    })) { }
                }
            }
            catch (Exception e)
            {
                // Failures are logged with the URL that was tried, and the no-internet message is
                // shown whatever the cause.
                Logger.Info("HELP_EX:" + e.Message);
                Logger.Info("HELP_URL:" + helpUrl);
                UserInteractionService.ShowErrorInfoMessage(LocalizationResources.MiscLoc.NoInternetMessage, LocalizationResources.MiscLoc.NoInternetCaption, MessageBoxButton.OK);
            }
        }
    }
}
