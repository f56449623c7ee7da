/*
 * Registers the patch-panel label type through MEF and fixes its file extensions, layout mode,
 * factory, template adapter and icon. Imported data must have exactly one column per port:
 * ValidateDataTable and ValidateJobDataTable share one check and differ only in the message shown.
 * AllLabels hands back either the single label or the parts made by PatchPanelLabelSplitter,
 * depending on SingleLabel. The template picker shown beside the editor is built lazily on first
 * use.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Misc;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.PatchPanel.Resources.LocalizationResources;
using DYMO.Rhino.PatchPanel.TemplateAdaptor;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DYMO.WPFCommon.Controls.FilterControl;
using DYMO.WPFCommon.DataSerialization;
using Label = DYMO.DLS.Runtime.Label;


namespace DYMO.Rhino.PatchPanel
{
    /// <summary>
    /// The MEF export lets the host discover this class as an ILabelType.
    /// </summary>
    [Export(typeof(ILabelType))]
    public class PatchPanelLabelType : BaseLabelType<PatchPanelEditorState>
    {
        UserControl rightControlProperty;
      
        public PatchPanelLabelType()
        {
            MetadataName = "Patch Panel";
            DisplayName = PatchPanelResources.LabelType;
            LabelLayout = ELabelLayoutType.Endless;
            Editor = "PatchPanelEditor";
            IsAutoLayout = true;
            SupportsAutomapping = true;


            FileExtension = ".PPJob";
            TemplateExtension = ".PPTemplate";

            // One factory instance serves every layout built for this label type.
            LabelFactory = new PatchPanelLabelFactory();
            ToolBoxItemList = ToolBoxItems.None;
            DataRecallType = DataRecallLauout.Prompt;
            DefaultDataSerializationDirection = ESerializationDirection.VerticalTtoB;
            EditorIcon =
                new BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.PatchPanel;component/Resources/Images/patch-panel.png"));
            GroupType = ELabelTypeGroup.Electronics;
            TemplateType = ETemplateType.XML;
            PatchPanelTemplateAdapter = new PatchPanelTemplateAdapter();
            SupportsMultiLabel = true;

        }

        public override string DefaultColumnName
        {
            get { return PatchPanelResources.DefaultColumnName; }
        }

        /// <summary>
        /// Starts from the port count of a newly built editor state and replaces it with the
        /// NumberOfPorts value saved in the template service's default item when that read
        /// succeeds.
        /// </summary>
        public override int DefaultNumberOfColumns
        {
            get
            {
                var editorState = new PatchPanelEditorState();
                int DefaultColumnCount = editorState.NumberOfPorts;
                try
                {
                   var state = this.TemplateService.SaveAsDefaultItem;
                   DefaultColumnCount = state.GetValue<int>("NumberOfPorts");
                    
                }
                catch (ArgumentException)
                { }
                // An ArgumentException from the lookup is swallowed, so the editor-state default
                // is returned instead.
                return DefaultColumnCount;
            }
        }

        public override DataValidationResult ValidateDataTable(DataTable dataTable, EditorState editorState)
        {
            return ValidateDataInternal(dataTable, false, (PatchPanelEditorState)editorState);
        }

        public override DataValidationResult ValidateJobDataTable(DataTable dataTable, EditorState editorState)
        {
            return ValidateDataInternal(dataTable, true, (PatchPanelEditorState)editorState);
        }

        /// <summary>
        /// Data passes only when its column count equals NumberOfPorts. With 24 ports, 20 columns
        /// choose the too-few message and 30 columns the too-many message, while job data gets the
        /// same mismatch message in both cases.
        /// </summary>
        private DataValidationResult ValidateDataInternal(DataTable dataTable, bool isJobData, PatchPanelEditorState editorState)
        {
            DataValidationResult result = null;
                string caption = null;
                string message = null;

                if (dataTable.Columns.Count < editorState.NumberOfPorts)
                {
                    caption = PatchPanelResources.TooFewColumns_Caption;
                    message = isJobData
                                  ? PatchPanelResources.NonMatchingColumns_JobData
                                  : PatchPanelResources.TooFewColumns_Message;
                }
                else if (dataTable.Columns.Count > editorState.NumberOfPorts)
                {
                    caption = PatchPanelResources.TooManyColumns_Caption;
                    message = isJobData
                                  ? PatchPanelResources.NonMatchingColumns_JobData
                                  : PatchPanelResources.TooManyColumns_Message;
                }

                // A caption is set only on a mismatch, so an empty caption means the data passed
                // and the shared Default result is returned.
                if (!string.IsNullOrEmpty(caption))
                {
                    result = new DataValidationResult(false, caption, message, false, true);
                }
                else
                {
                    result = DataValidationResult.Default;
                }
           
            return result;
        }

        /// <summary>
        /// With SingleLabel set, the base behaviour is kept; otherwise the die-cut label is split
        /// and the parts are returned as a list.
        /// </summary>
        public override List<Label> AllLabels(Label label)
        {
            if (EditorState.SingleLabel)
            {
                return base.AllLabels(label);
            }

            return PatchPanelLabelSplitter.Split(label as DieCutLabel).ToList();
        }

       
      
        public override UserControl rightControl
        {
            get
            {

                // The picker is created once, with the type's EditorIcon so that drag data can
                // carry it; the setter can replace it.
                if (rightControlProperty == null)
                {
                    rightControlProperty = new DisplayTemplate(EditorIcon);
                }
                return rightControlProperty;
            }
            set
            {
                rightControlProperty = value;
            }
        }
    }
}
