/*
 * Base for one entry of the update feed. The constructor fills ProductName, Version, DownloadURL
 * and Info from child elements, and each subclass implements ApplyUpdate to install the file at
 * DownloadPath, which the caller sets before downloading.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace DYMO.Rhino.Main.UpdateService
{
    public abstract class Update
    {
        public string ProductName { get; private set; }
        public Version Version { get; private set; }
        public string DownloadURL { get; private set; }
        public string Info { get; private set; }
        public string DownloadPath { get; set; }

        public Update(XmlNode node)
        {
            this.ParseNode(node);
        }

        /// <summary>
        /// A missing element leaves its property null, and version text that the Version
        /// constructor cannot parse throws out of the constructor.
        /// </summary>
        protected virtual void ParseNode(XmlNode node)
        {
            XmlNode productName = node.SelectSingleNode("product_name");
            XmlNode ver = node.SelectSingleNode("version");
            XmlNode downloadUrl = node.SelectSingleNode("download_url");
            XmlNode info = node.SelectSingleNode("info");

            if (productName != null)
                this.ProductName = productName.InnerText;

            if (ver != null)
                this.Version = new Version(ver.InnerText);

            if (downloadUrl != null)
                this.DownloadURL = downloadUrl.InnerText;

            if (info != null)
                this.Info = info.InnerText;
        }

        public abstract void ApplyUpdate();
    }
}
