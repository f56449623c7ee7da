namespace DYMO.Rhino.PatchPanel.Resources.LocalizationResources {
    using System;
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class PatchPanelResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal PatchPanelResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DYMO.Rhino.PatchPanel.Resources.LocalizationResources.PatchPanelResources", typeof(PatchPanelResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to D.
        /// </summary>
        public static string D {
            get {
                return ResourceManager.GetString("D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patchpanel.
        /// </summary>
        public static string DefaultColumnName {
            get {
                return ResourceManager.GetString("DefaultColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distance.
        /// </summary>
        public static string Distance {
            get {
                return ResourceManager.GetString("Distance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gap.
        /// </summary>
        public static string GapHeader {
            get {
                return ResourceManager.GetString("GapHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GC.
        /// </summary>
        public static string GC {
            get {
                return ResourceManager.GetString("GC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group.
        /// </summary>
        public static string GroupHeader {
            get {
                return ResourceManager.GetString("GroupHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IG.
        /// </summary>
        public static string IG {
            get {
                return ResourceManager.GetString("IG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Labels.
        /// </summary>
        public static string Labels {
            get {
                return ResourceManager.GetString("Labels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Label:.
        /// </summary>
        public static string LabelSetupHeader {
            get {
                return ResourceManager.GetString("LabelSetupHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patch Panel.
        /// </summary>
        public static string LabelType {
            get {
                return ResourceManager.GetString("LabelType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layout:.
        /// </summary>
        public static string Layout {
            get {
                return ResourceManager.GetString("Layout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Match Leader Trailer.
        /// </summary>
        public static string Layout_MatchLeaderTrailer {
            get {
                return ResourceManager.GetString("Layout_MatchLeaderTrailer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Border.
        /// </summary>
        public static string Layout_ShowBorder {
            get {
                return ResourceManager.GetString("Layout_ShowBorder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Separators.
        /// </summary>
        public static string Layout_ShowSeperators {
            get {
                return ResourceManager.GetString("Layout_ShowSeperators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LO.
        /// </summary>
        public static string LO {
            get {
                return ResourceManager.GetString("LO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LS.
        /// </summary>
        public static string LS {
            get {
                return ResourceManager.GetString("LS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patchpanel lines from data set are less than patchpanel lines in job..
        /// </summary>
        public static string NonMatchingColumns_JobData {
            get {
                return ResourceManager.GetString("NonMatchingColumns_JobData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Results.
        /// </summary>
        public static string NoResults {
            get {
                return ResourceManager.GetString("NoResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of ports has been changed to be the same as on the selected existing template.
        /// </summary>
        public static string NumberOfPortsChanged {
            get {
                return ResourceManager.GetString("NumberOfPortsChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to P.
        /// </summary>
        public static string P {
            get {
                return ResourceManager.GetString("P", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel.
        /// </summary>
        public static string Panel {
            get {
                return ResourceManager.GetString("Panel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port.
        /// </summary>
        public static string Port {
            get {
                return ResourceManager.GetString("Port", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port in.
        /// </summary>
        public static string PortHeader {
            get {
                return ResourceManager.GetString("PortHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Separate labels.
        /// </summary>
        public static string SeparateLabel {
            get {
                return ResourceManager.GetString("SeparateLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Labels.
        /// </summary>
        public static string SeparateLabel_ShortVersion {
            get {
                return ResourceManager.GetString("SeparateLabel_ShortVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Label.
        /// </summary>
        public static string SingleLabel {
            get {
                return ResourceManager.GetString("SingleLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Label.
        /// </summary>
        public static string SingleLabel_ShortVersion {
            get {
                return ResourceManager.GetString("SingleLabel_ShortVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expand this bar to access the Template Catalog.
        /// </summary>
        public static string TemplateButtonInContextHelp {
            get {
                return ResourceManager.GetString("TemplateButtonInContextHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too Few Ports.
        /// </summary>
        public static string TooFewColumns_Caption {
            get {
                return ResourceManager.GetString("TooFewColumns_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The template has fewer connectors than the data source. You must select a template with the same number of connectors..
        /// </summary>
        public static string TooFewColumns_Message {
            get {
                return ResourceManager.GetString("TooFewColumns_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too Many Ports.
        /// </summary>
        public static string TooManyColumns_Caption {
            get {
                return ResourceManager.GetString("TooManyColumns_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The template has more connectors than the data source..
        /// </summary>
        public static string TooManyColumns_Message {
            get {
                return ResourceManager.GetString("TooManyColumns_Message", resourceCulture);
            }
        }
    }
}
