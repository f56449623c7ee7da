namespace DYMO.Rhino.SelfLam.Resources.LocalizationResources
{
    using DYMO.Rhino.SelfLam.Resources.LocalizationResources;
    using System.Resources;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class SelfLamLoc
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SelfLamLoc()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("DYMO.Rhino.SelfLam.Resources.LocalizationResources.SelfLamLoc", typeof(SelfLamLoc).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string LabelType
        {
            get
            {
                return ResourceManager.GetString("LabelType", resourceCulture);
            }
        }

        public static string Sheet
        {
            get
            {
                return ResourceManager.GetString("Sheet", resourceCulture);
            }
        }

        public static string Swap
        {
            get
            {
                return ResourceManager.GetString("Swap", resourceCulture);
            }
        }
    }
}
