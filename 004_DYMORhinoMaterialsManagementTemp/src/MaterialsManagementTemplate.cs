/*
 * Wraps a label template and fills the two fields the browser filters on: Category is copied as is
 * from the template's properties, and SubCategory is the localized text found by using the
 * template's SubCategory property as a resource key under the current UI culture. The constructor
 * hands the template and cassette to the base class's Initialize.
 */
using System.Resources;
using System.Threading;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.MaterialsManagement.Resources.LocalizationResources;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.MaterialsManagement.Templates
{
    public class MaterialsManagementTemplate : BaseTemplate
    {
        public string Category { get; private set; }

        public string SubCategory { get; private set; }

        /// <summary>
        /// Created once in the static constructor and shared by every instance.
        /// </summary>
        private static readonly ResourceManager _resourceManager;

        #region Constructor

        public MaterialsManagementTemplate(LabelTemplate template, IDZConsumable currentCassette)
        {
            Initialize(template, currentCassette);
        }

        #endregion

        #region Overriden members

        protected override void ParseTemplate(LabelTemplate template)
        {
            Category = template.Properties["Category"];
            // GetString returns null when the key is not in the resources.
            SubCategory = _resourceManager.GetString(template.Properties["SubCategory"], Thread.CurrentThread.CurrentUICulture);
        }

        #endregion

        #region Static members

        static MaterialsManagementTemplate()
        {
            _resourceManager = new ResourceManager(typeof(MaterialsManagementLoc));
        }

        #endregion
    }
}
