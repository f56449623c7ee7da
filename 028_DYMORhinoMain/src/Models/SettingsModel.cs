/*
 * Serves the settings view: it lists every label type from the label type service and resets a
 * label type's custom defaults through the template service. Both services are resolved lazily on
 * first use, not when the model is built.
 */
using System;
using System.Collections.ObjectModel;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.MVVM.Models;

namespace DYMO.Rhino.Main.Models
{
    [DYMOExport(typeof(SettingsModel))]
    public class SettingsModel : BaseModel
    {
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();

        private readonly Lazy<ITemplateService> _templateService = ServiceLocator.Instance.CreateServiceFromInterface<ITemplateService>();

        #region Properties

        /// <summary>
        /// Instance of label type service
        /// </summary>
        private ILabelTypeService LabelTypeService
        {
            get { return _labelTypeService.Value; }
        }

        /// <summary>
        /// /Instance of Template service
        /// </summary>
        private ITemplateService TemplateService
        {
            get { return _templateService.Value; }
        }

        public ObservableCollection<ILabelType> AllLabelApplications
        {
            get { return LabelTypeService.AllLabelTypes; }
        }

       #endregion


        #region Methods
        /// <summary>
        /// The template service does the reset; the WaitCursor is disposed when the using block
        /// ends, even if that call throws.
        /// </summary>
        public void ResetCustomDefaults(ILabelType labelType)
        {
            using (new WaitCursor())
            {
                TemplateService.ResetCustomDefaults(labelType);
            }
        }
        #endregion
    }
}
