/*
 * Registers the distribution-panel label type for MEF discovery as an ILabelType. It configures
 * the type as a continuous label that uses the distribution-panel editor, its label factory and
 * auto-mapped data. It also supplies the default number of data columns and checks that a data
 * table has exactly one column per connector.
 */
using System.ComponentModel.Composition;
using System.Data;
using System.Windows.Media.Imaging;
using DYMO.Common;
using DYMO.Common.Shapes;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Misc;
using DYMO.WPFCommon.DataSerialization;
using DYMO.Rhino.DistributionPanel.Resources.LocalizationResources;

namespace DYMO.Rhino.DistributionPanel
{
    [Export(typeof(ILabelType))]
    public class DistPanelLabelType : BaseLabelType<DistPanelEditorState>
    {
        public DistPanelLabelType()
        {
            base.MetadataName = "Distribution Panel";
            this.DisplayName = DistPanelLoc.DistPanel;
            base.LabelLayout = ELabelLayoutType.Continuous;
            base.Editor = "DistributionPanelEditor";
            base.FileExtension = ".DistJob";
            base.LabelFactory = new DistPanelLabelFactory();
            // Data columns are mapped automatically by default, in line with SupportsAutomapping
            // set below.
            base.DefaultDataSerializationDirection = ESerializationDirection.AutoMap;
            TemplateType = ETemplateType.Full;
            this.DataRecallType = DataRecallLauout.Single;
            this.EditorIcon = new BitmapImage(new System.Uri("pack://application:,,,/DYMO.Rhino.DistributionPanel;component/Resources/Images/distribution-panel.png"));
            GroupType = ELabelTypeGroup.Electronic;
            this.ToolBoxItemList = ToolBoxItems.All;
            this.IsAutoLayout = true;
            SupportsAutomapping = true;
        }

        public override string DefaultColumnName => DistPanelLoc.DefaultColumnName;
        public override int DefaultNumberOfColumns
        {
            get
            {
                // Starts from a fresh state's connector count, 24, and replaces it with the count
                // stored in the saved default template. If reading that value throws
                // ArgumentException, the fresh count stands.
                DistPanelEditorState state = new DistPanelEditorState();
                int result = state.NumberOfConnectors;
                try
                {
                    EditorState saveasdefaultitem = this.TemplateService.SaveAsDefaultItem;

                    result = saveasdefaultitem.GetValue<int>(DistPanelEditorState.CONNECTORS);
                }
                catch (System.ArgumentException)
                {
                    ;
                }
                return result;
            }
        }
        /// <summary>
        /// Both entry points cast the editor state to DistPanelEditorState, so any other state type
        /// throws InvalidCastException.
        /// </summary>
        public override DataValidationResult ValidateDataTable(DataTable dataTable, EditorState editorState)
        {
            return ValidateDataInternal(dataTable, false, (DistPanelEditorState)editorState);
        }
        public override DataValidationResult ValidateJobDataTable(DataTable dataTable, EditorState editorState)
        {
            return ValidateDataInternal(dataTable, true, (DistPanelEditorState)editorState);
        }

        private DataValidationResult ValidateDataInternal(DataTable dataTable, bool isJobData, DistPanelEditorState editorState)
        {
            DataValidationResult result = null;
            string caption = null;
            string text = null;

            // The column count must equal the connector count exactly: 24 connectors accept only
            // 24 columns. For non-job data, 23 columns give the too-few texts and 25 give the
            // too-many texts. Job data uses one shared mismatch message for both cases.
            if (dataTable.Columns.Count < editorState.NumberOfConnectors)
            {
                caption = DistPanelLoc.TooFewColumns_Caption;
                text = isJobData ? DistPanelLoc.NonMatchingColumns_JobData : DistPanelLoc.TooFewColumns_Message;
            }
            else if (dataTable.Columns.Count > editorState.NumberOfConnectors)
            {
                caption = DistPanelLoc.TooManyColumns_Caption;
                text = isJobData ? DistPanelLoc.NonMatchingColumns_JobData : DistPanelLoc.TooManyColumns_Message;
            }

            // A caption is set only when there is a mismatch, so its presence selects the failure
            // result over the default one.
            if (!string.IsNullOrEmpty(caption))
            {
                result = new DataValidationResult(false, caption, text, false, false);
            }
            else
            {
                result = DataValidationResult.Default;
            }

            return result;
        }
    }
}
