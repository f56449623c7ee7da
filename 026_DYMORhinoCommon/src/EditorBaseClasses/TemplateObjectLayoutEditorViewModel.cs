/*
 * Adds label template handling to the object layout editor view model. Initialize selects the
 * default template for the current label type, applies a saved default length when one exists, and
 * subscribes to the home page events that decide when the template help balloon appears. Template
 * changes refresh the list of fixed object names that the preview ignores. SaveTemplate writes the
 * current template to an XML file the user chooses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Resources.Localization;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Common.EditorBaseClasses
{
    public class TemplateObjectLayoutEditorViewModel<T, U> : ObjectLayoutEditorViewModel<T, U>
        where T : TemplateObjectLayoutEditorState, new()
        where U : ObjectLayoutEditorModel<T>, new()
    {
        /// <summary>
        /// Limits the template help balloon to one showing per Initialize.
        /// </summary>
        private bool _isFirstOpen = true;
        /// <summary>
        /// Each service is obtained from its Lazy only when the matching property below is first
        /// read.
        /// </summary>
        private readonly Lazy<ITemplateService> _templateService = ServiceLocator.Instance.CreateServiceFromInterface<ITemplateService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<ILabelService> _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>();
        private readonly Lazy<IJobFileService> _jobFileService = ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>();

        private IEnumerable<string> _previewIgnoreList;
        private bool _showTemplateHelpBalloon;
        private ITemplateService TemplateService
        {
            get { return _templateService.Value; }
        }
        private ILabelTypeService LabelTypeService
        {
            get { return _labelTypeService.Value; }
        }
        private ISKUService ConsumableService
        {
            get { return _consumableService.Value; }
        }
        private ILabelService LabelService
        {
            get { return _labelService.Value; }
        }
        private IJobFileService JobFileService
        {
            get { return _jobFileService.Value; }
        }

        public IEnumerable<string> PreviewIgnoreList
        {
            get { return _previewIgnoreList; }
            set
            {
                _previewIgnoreList = value;
                OnPropertyChanged("PreviewIgnoreList");
            }
        }

        public bool ShowTemplateHelpBalloon
        {
            get
            {
                return _showTemplateHelpBalloon;
            }
            set
            {
                _showTemplateHelpBalloon = value;
                OnPropertyChanged("ShowTemplateHelpBalloon");
            }
        }
        public override void Initialize()
        {
            base.Initialize();

            _isFirstOpen = true;
            ShowTemplateHelpBalloon = false;

            EventAggregator.GetEvent<HomePageClosedEvent>().Subscribe(HomePageClosed);

            EventAggregator.GetEvent<HomePageToggledEvent>().Subscribe(HomePageToggled);

            ILabelType currentLabelType = LabelTypeService.CurrentLabelType;
            LabelTemplate def = TemplateService.GetTemplates(currentLabelType).GetDefaultTemplate();
            if (def == null)
            {
                // Without a default template, setup stops here, but the home page subscriptions
                // made above stay in place.
                return;
            }
            SetIgnoreList(def);
            TemplateService.CurrentTemplate = def;

            // SetDefaultTemplateOptions
            EditorState saveAsTemplateOption = null;
            // Any exception while reading SaveAsDefaultItem is swallowed and treated as having no
            // saved default.
            try
            {
                saveAsTemplateOption = TemplateService.SaveAsDefaultItem;
            }
            catch { }

            if (saveAsTemplateOption != null && !ConsumableService.CurrentSKU.IsDieCut)
            {
                // The current leader/trailer value is added to the saved length. Example: a saved
                // length of 50 with a leader/trailer of 10 sets LabelLength to 60. Die-cut stock
                // skips this whole step.
                LabelLength = saveAsTemplateOption.GetValue<double>("LabelLength") + EditorState.CurrentLeaderTrailerValue();

                // The label and the template colors are refreshed only after the new length is
                // applied.
                LabelService.UpdateLabel();

                TemplateService.UpdateColors();
            }
        }

        protected void OnTemplateChanged(ITemplate newTemplate)
        {
            if (newTemplate != null)
            {
                CloseTemplatePopup();
                SetIgnoreList(newTemplate.LabelTemplate);
                // The template assignment is wrapped in BeginBulkEditorStateChanges and
                // EndBulkEditorStateChanges on the model, and the two calls must stay paired.
                _model.BeginBulkEditorStateChanges();
                TemplateService.CurrentTemplate = newTemplate.LabelTemplate;
                _model.EndBulkEditorStateChanges();
            }
        }
        protected TemplatePack AvailableTemplates
        {
            get
            {
                return TemplateService.AvailableTemplates;
            }
        }

        private void SetIgnoreList(LabelTemplate labelTemplate)
        {
            // Example: a FixedObjectNames value of "Logo,,Title," gives ["Logo", "Title"]. The
            // template's properties must contain this entry.
            PreviewIgnoreList = labelTemplate.Properties["FixedObjectNames"].Split(',').Where(s => !string.IsNullOrEmpty(s)).ToList();
        }

        private void HomePageClosed(bool state)
        {
            // Acts only when the home page closes with a false state and no job file path is set.
            if (!state)
            {
                // If home page hidden without loading any file => open label templates
                if (string.IsNullOrEmpty(JobFileService.JobFileFullPath))
                {
                    ShowTemplateUi();
                }
            }
        }

        private void HomePageToggled(bool state)
        {
            // Toggled => true
            if (state)
            {
                ShowTemplateHelpBalloon = false;
            }
        }

        private void ShowTemplateUi()
        {
            // After the first showing, later calls do nothing until Initialize resets the flag.
            if (!_isFirstOpen)
            {
                return;
            }

            _isFirstOpen = false;

            ShowTemplateHelpBalloon = true;
        }

        private DelegateCommand _saveTemplateCommand;

        public ICommand SaveTemplateCommand
        {
            get
            {
                return _saveTemplateCommand ?? (_saveTemplateCommand = new DelegateCommand(SaveTemplate));
            }
        }

        private void SaveTemplate()
        {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "xml files (*.xml)|*.xml";
            // A cancelled dialog writes nothing. The using block disposes the writer, which
            // flushes the output to the file.
            if (sfd.ShowDialog() == true)
            {
                using (var xw = System.Xml.XmlWriter.Create(sfd.FileName))
                {
                    // The current template writes its own content inside a LabelTemplate root
                    // element.
                    xw.WriteStartElement("LabelTemplate");

                    TemplateService.CurrentTemplate.WriteXml(xw);

                    xw.WriteEndElement();
                }
            }
        }
    }
}
