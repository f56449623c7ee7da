namespace DYMO.Rhino.Common.Resources.Localization
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class PatchpanelTemplateLoc
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal PatchpanelTemplateLoc()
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
                        "DYMO.Rhino.Common.Resources.Localization.PatchpanelTemplateLoc",
                        typeof(PatchpanelTemplateLoc).Assembly);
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

        public static string AllManufacturers => ResourceManager.GetString("AllManufacturers", resourceCulture);

        public static string AllNumberOfPorts => ResourceManager.GetString("AllNumberOfPorts", resourceCulture);

        public static string AllTapeWidth => ResourceManager.GetString("AllTapeWidth", resourceCulture);

        public static string Description => ResourceManager.GetString("Description", resourceCulture);

        public static string Manufacturer => ResourceManager.GetString("Manufacturer", resourceCulture);

        public static string NumberOfPorts => ResourceManager.GetString("NumberOfPorts", resourceCulture);

        public static string PartNum => ResourceManager.GetString("PartNum", resourceCulture);

        public static string PartNumber => ResourceManager.GetString("PartNumber", resourceCulture);

        public static string RecTapeWidth => ResourceManager.GetString("RecTapeWidth", resourceCulture);

        public static string Search => ResourceManager.GetString("Search", resourceCulture);

        public static string ShortNumberOfPorts => ResourceManager.GetString("ShortNumberOfPorts", resourceCulture);

        public static string Show => ResourceManager.GetString("Show", resourceCulture);
    }
}
