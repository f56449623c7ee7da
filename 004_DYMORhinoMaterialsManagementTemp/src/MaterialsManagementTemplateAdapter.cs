/*
 * Backs a template browser that lets the user filter label templates by category and sub-category.
 * The constructor wraps every template in the pack, exposes them through a collection view and
 * attaches Filter to it. It also builds the sub-category choice lists, each headed by the
 * AllTemplates entry. Setting a category flag recomputes Category and refreshes the view. Setting
 * a sub-category also refreshes the view, and Filter then re-runs for each template.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.MaterialsManagement.Resources.LocalizationResources;
using DYMO.WPFCommon.MVVM;
using DYMO.DLS.Runtime;
using System.Windows.Data;


namespace DYMO.Rhino.MaterialsManagement.Templates
{
    public class MaterialsManagementTemplateAdapter : BasePropertyNotify, ITemplateAdapter
    {
        /// <summary>
        /// When true, Filter hides templates that are not compatible with the current cassette.
        /// When false, it hides durable-only templates instead.
        /// </summary>
        private readonly bool CheckCompatibility = true;
        private IDZConsumable _currentCassette = null;

        private ObservableCollection<string> _certCategories;

        public ObservableCollection<string> CertCategories
        {
            get { return _certCategories; }
            set { _certCategories = value; OnPropertyChanged("CertCategories"); }
        }

        private ObservableCollection<string> _qaCategories;

        public ObservableCollection<string> QACategories
        {
            get { return _qaCategories; }
            set { _qaCategories = value; OnPropertyChanged("QACategories"); }
        }

        public ICollectionView Templates { get; private set; }

        public MaterialsManagementTemplateAdapter()
        {
        }
        /// <summary>
        /// Only this constructor builds Templates. The setters below call Templates.Refresh, so
        /// they need an instance made this way.
        /// </summary>
        public MaterialsManagementTemplateAdapter(ITemplatePack templatePack, IDZConsumable currentCassette, bool _CheckCompatibility= true)
            : this()
        {
            _currentCassette = currentCassette;
            BuildTemplates(templatePack);
            CheckCompatibility = _CheckCompatibility;
            // This must come after BuildTemplates, because Templates is only assigned there.
            Templates.Filter = Filter;


            // This goes through the setter, so Category becomes "All" and the view refreshes once,
            // with the filter already in place.
            IsAll = true;
        }



        #region Filtering

        private string _category;

        public string Category
        {
            get { return _category; }
            set { _category = value; OnPropertyChanged("Category"); }
        }

        private string _certSubCategory;

        public string CertSubCategory
        {
            get { return _certSubCategory; }
            set { _certSubCategory = value; OnPropertyChanged("CertSubCategory"); Templates.Refresh(); }
        }

        private string _qaSubCategory;

        public string QASubCategory
        {
            get { return _qaSubCategory; }
            set { _qaSubCategory = value; OnPropertyChanged("QASubCategory"); Templates.Refresh(); }
        }

        private bool _isAll;

        public bool IsAll
        {
            get { return _isAll; }
            set { _isAll = value; OnPropertyChanged("IsAll"); UpdateCategories(); }
        }

        private bool _isCertification;

        public bool IsCertification
        {
            get { return _isCertification; }
            set { _isCertification = value; OnPropertyChanged("IsCertification"); UpdateCategories(); }
        }

        private bool _isQualityAssurance;

        public bool IsQualityAssurance
        {
            get { return _isQualityAssurance; }
            set { _isQualityAssurance = value; OnPropertyChanged("IsQualityAssurance"); UpdateCategories(); }
        }

        private bool _isCustom;

        public bool IsCustom
        {
            get { return _isCustom; }
            set { _isCustom = value; OnPropertyChanged("IsCustom"); UpdateCategories(); }
        }

        #endregion

        /// <summary>
        /// The checks run in a fixed order: the cassette or durable gate first, then the selected
        /// Category. For example, with Category "QualityAssurance" and QASubCategory equal to
        /// AllTemplates, every compatible QA template passes, and a Custom template fails at the
        /// category check.
        /// </summary>
        private bool Filter(object obj)
        {
            MaterialsManagementTemplate mmt = obj as MaterialsManagementTemplate;
            if (CheckCompatibility)
            {
                if (!mmt.IsCompatibleWithCurrentCassette())
                    return false;
            }
            else
            {
                if (mmt.IsDurableOnly)
                    return false;
            }

            // Return just All templates
            if (Category == "All")
                return true;


            // Return just cert/calib templates
            if (Category == "CertificationAndCalibration")
            {
                if (mmt.Category != "CertificationAndCalibration")
                    return false;
                // AllTemplates is the first entry in CertCategories, so picking it matches every
                // sub-category. Any other value must equal the template's localized SubCategory
                // exactly.
                if (CertSubCategory == MaterialsManagementLoc.AllTemplates)
                    return true;

                return CertSubCategory == mmt.SubCategory;
            }

            // Return just QA templates
            if (Category == "QualityAssurance")
            {
                if (mmt.Category != "QualityAssurance")
                    return false;
                if (QASubCategory == MaterialsManagementLoc.AllTemplates)
                    return true;

                return QASubCategory == mmt.SubCategory;
            }

            // This is reached for "Custom" and also for any other Category value, including null
            // before any flag is set. In those cases only Custom templates pass.
            return mmt.Category == "Custom";
        }

        /// <summary>
        /// Sub-category lists keep one copy of each value, in the order first met. For example, QA
        /// sub-categories A, B, A give the list AllTemplates, A, B.
        /// </summary>
        private void BuildTemplates(ITemplatePack templatePack)
        {
            List<MaterialsManagementTemplate> templates = new List<MaterialsManagementTemplate>();

            MaterialsManagementTemplate newMMTemplate;
            foreach (LabelTemplate t in templatePack.Templates)
            {
                newMMTemplate = new MaterialsManagementTemplate(t, _currentCassette);
                templates.Add(newMMTemplate);
            }

            // The view is built over a local list, so templates can only be reached through
            // Templates after this point.
            Templates = CollectionViewSource.GetDefaultView(templates);

            var certCats = from mmt in
                               (from MaterialsManagementTemplate mmt in templates
                                where mmt.Category == "CertificationAndCalibration"
                                select mmt)
                           select mmt.SubCategory;

            var qaCats = from mmt in
                             (from MaterialsManagementTemplate mmt in templates
                              where mmt.Category == "QualityAssurance"
                              select mmt)
                         select mmt.SubCategory;

            var certUnique = certCats.Distinct();
            var qaUnique = qaCats.Distinct();

            CertCategories = new ObservableCollection<string>();
            CertCategories.Add(MaterialsManagementLoc.AllTemplates);
            foreach (string s in certUnique)
                CertCategories.Add(s);

            QACategories = new ObservableCollection<string>();
            QACategories.Add(MaterialsManagementLoc.AllTemplates);
            foreach (string s in qaUnique)
                QACategories.Add(s);
        }


        private void UpdateCategories()
        {
            // The flags are tested in priority order, and the first true flag wins. If none is
            // true, Category keeps its previous value. If a UI sets IsCertification before
            // clearing IsAll, Category stays "All" until IsAll becomes false. The next call then
            // switches it to "CertificationAndCalibration".
            if (IsAll)
                Category = "All";
            else if (IsCertification)
                Category = "CertificationAndCalibration";
            else if (IsQualityAssurance)
                Category = "QualityAssurance";
            else if (IsCustom)
                Category = "Custom";

            Templates.Refresh();
        }

        /// <summary>
        /// Builds a separate default view from the given pack and cassette, with no filter
        /// attached. It does not read or change this adapter's Templates, lists or flags.
        /// </summary>
        public ICollectionView getITemplateAdapter(ITemplatePack templatePack, IDZConsumable currentCassette)
        {
            List<ITemplate> templates = new List<ITemplate>();

            MaterialsManagementTemplate newMMTemplate;
            foreach (LabelTemplate t in templatePack.Templates)
            {
                newMMTemplate = new MaterialsManagementTemplate(t, currentCassette);
                templates.Add(newMMTemplate);
            }

            return CollectionViewSource.GetDefaultView(templates);
        }

    }
}
