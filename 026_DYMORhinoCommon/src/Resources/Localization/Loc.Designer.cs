namespace DYMO.Rhino.Common.Resources.Localization
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Loc
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Loc()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DYMO.Rhino.Common.Resources.Localization.Loc", typeof(Loc).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", resourceCulture); }
        }

        public static string Continuous
        {
            get { return ResourceManager.GetString("Continuous", resourceCulture); }
        }

        public static string ContinuousHST
        {
            get { return ResourceManager.GetString("ContinuousHST", resourceCulture); }
        }

        public static string DefaultColumnName
        {
            get { return ResourceManager.GetString("DefaultColumnName", resourceCulture); }
        }

        public static string DieCut
        {
            get { return ResourceManager.GetString("DieCut", resourceCulture); }
        }

        public static string FLContinuous
        {
            get { return ResourceManager.GetString("FLContinuous", resourceCulture); }
        }

        public static string LabelText
        {
            get { return ResourceManager.GetString("LabelText", resourceCulture); }
        }

        public static string MadMax
        {
            get { return ResourceManager.GetString("MadMax", resourceCulture); }
        }

        public static string OptimusPrime
        {
            get { return ResourceManager.GetString("OptimusPrime", resourceCulture); }
        }

        public static string Rhino6000
        {
            get { return ResourceManager.GetString("Rhino6000", resourceCulture); }
        }

        public static string RTK
        {
            get { return ResourceManager.GetString("RTK", resourceCulture); }
        }

        public static string SelfLam
        {
            get { return ResourceManager.GetString("SelfLam", resourceCulture); }
        }

        public static string SetAsDefaultActionName
        {
            get { return ResourceManager.GetString("SetAsDefaultActionName", resourceCulture); }
        }

        public static string SetAsDefaultClear
        {
            get { return ResourceManager.GetString("SetAsDefaultClear", resourceCulture); }
        }

        public static string SetAsDefaultConfirmMsg
        {
            get { return ResourceManager.GetString("SetAsDefaultConfirmMsg", resourceCulture); }
        }

        public static string SetAsDefaultTitle
        {
            get { return ResourceManager.GetString("SetAsDefaultTitle", resourceCulture); }
        }

        public static string SheetPrinter
        {
            get { return ResourceManager.GetString("SheetPrinter", resourceCulture); }
        }
    }
}
