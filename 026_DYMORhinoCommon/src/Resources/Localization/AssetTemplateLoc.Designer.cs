namespace DYMO.Rhino.Common.Resources.Localization
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AssetTemplateLoc
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal AssetTemplateLoc()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(
            global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(
                        "DYMO.Rhino.Common.Resources.Localization.AssetTemplateLoc",
                        typeof(AssetTemplateLoc).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(
            global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        public static string AssetTracking => ResourceManager.GetString("AssetTracking", resourceCulture);

        public static string Barcode1D => ResourceManager.GetString("Barcode1D", resourceCulture);

        public static string Barcode2D => ResourceManager.GetString("Barcode2D", resourceCulture);

        public static string CapCompatibleLabelWidths =>
            ResourceManager.GetString("CapCompatibleLabelWidths", resourceCulture);

        public static string Capversion => ResourceManager.GetString("Capversion", resourceCulture);

        public static string Colors => ResourceManager.GetString("Colors", resourceCulture);

        public static string CompatibleLabelWidths => ResourceManager.GetString("CompatibleLabelWidths", resourceCulture);

        public static string CompatibleTemplates => ResourceManager.GetString("CompatibleTemplates", resourceCulture);

        public static string Content => ResourceManager.GetString("Content", resourceCulture);

        public static string Continuous => ResourceManager.GetString("Continuous", resourceCulture);

        public static string DieCut => ResourceManager.GetString("DieCut", resourceCulture);

        public static string Header => ResourceManager.GetString("Header", resourceCulture);

        public static string Image => ResourceManager.GetString("Image", resourceCulture);

        public static string Label_Orientation => ResourceManager.GetString("Label_Orientation", resourceCulture);

        public static string LabelLength => ResourceManager.GetString("LabelLength", resourceCulture);

        public static string LabelType => ResourceManager.GetString("LabelType", resourceCulture);

        public static string LabelWidth => ResourceManager.GetString("LabelWidth", resourceCulture);

        public static string Landscape => ResourceManager.GetString("Landscape", resourceCulture);

        public static string Layout => ResourceManager.GetString("Layout", resourceCulture);

        public static string Layout_ShowBorder => ResourceManager.GetString("Layout_ShowBorder", resourceCulture);

        public static string Layout_ShowObjectOutlines =>
            ResourceManager.GetString("Layout_ShowObjectOutlines", resourceCulture);

        public static string Layout_Symmetry => ResourceManager.GetString("Layout_Symmetry", resourceCulture);

        public static string LL => ResourceManager.GetString("LL", resourceCulture);

        public static string LO => ResourceManager.GetString("LO", resourceCulture);

        public static string NoHeader => ResourceManager.GetString("NoHeader", resourceCulture);

        public static string OR => ResourceManager.GetString("OR", resourceCulture);

        public static string Portrait => ResourceManager.GetString("Portrait", resourceCulture);

        public static string ShowTemplatesWith => ResourceManager.GetString("ShowTemplatesWith", resourceCulture);

        public static string TemplateLabelType => ResourceManager.GetString("TemplateLabelType", resourceCulture);

        public static string TemplateVis => ResourceManager.GetString("TemplateVis", resourceCulture);

        public static string Text => ResourceManager.GetString("Text", resourceCulture);
    }
}
