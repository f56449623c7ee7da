/*
 * Applies an application update described by an XML node and records per-pack version numbers from
 * that node. Parsing turns each attribute of the node into a name-to-Version entry. Applying asks
 * the user to save their work and starts the file at DownloadPath. It then writes the target
 * version and an initiated flag to application settings and closes the application.
 */
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using System.Xml;
using System;

namespace DYMO.Rhino.Main.UpdateService
{
    public class DesktopUpdate : Update
    {
        #region [Fields]  

        /// <summary>
        /// Both services are resolved lazily, on the first read of the properties below, not when
        /// the update object is built.
        /// </summary>
        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        private readonly Lazy<IJobFileService> _jobFileService = ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>();
        #endregion

        public Dictionary<string, Version> TemplatePackVersions { get; set; }

        #region [Constructors]  
        public DesktopUpdate(XmlNode node) : base(node)
        {
        }

        #endregion

        #region [Properties]  
        private IApplicationSettings SettingsService => _applicationSettings.Value;
        private IJobFileService JobFileService
        {
            get
            {
                return _jobFileService.Value;
            }
        }
        #endregion

        public override void ApplyUpdate()
        {
            // A false answer from the save prompt stops the update before anything is started or
            // recorded.
            if (!JobFileService.PromptUserToSaveWork(true))
                return;
            // The using block only releases the returned process handle; the started process keeps
            // running.
            using (Process.Start(DownloadPath)) { }
            // Both settings are written before the close command is executed.
            SettingsService.SetValue(SettingsKeys.UPDATE_TARGET_VERSION, Version.ToString());
            SettingsService.SetValue(SettingsKeys.UPDATE_INITIATED, true);
            System.Windows.Application.Current.MainWindow?.Activate();
            ApplicationCommands.Close.Execute(null, null);
        }

        protected override void ParseNode(XmlNode node)
        {
            base.ParseNode(node);
            TemplatePackVersions = new Dictionary<string, Version>();
            foreach (XmlAttribute xmlAttribute in node.Attributes)
            {
                // Each attribute, for example name="1.2.0", becomes one entry; a value that is not
                // a valid version string makes the Version constructor throw.
                TemplatePackVersions.Add(xmlAttribute.Name, new Version(xmlAttribute.Value));
            }
        }
    }
}
