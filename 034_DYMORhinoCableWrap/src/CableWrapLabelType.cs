/*
 * Registers the cable-wrap label type with MEF as an ILabelType. It is described as a continuous,
 * auto-layout wrap label that is edited by "CableWrapEditor", saved with the .WrapJob extension
 * and built by CableWrapLabelFactory. Imported data tables and job data tables go through the same
 * validation, which accepts only tables with at most one column. Warnings for tables with more
 * columns use text from CableWrapResources.
 */
using System;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows.Media.Imaging;
using DYMO.Common;
using DYMO.Rhino.CableWrap.Resources.LocalizationResources;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Misc;
using DYMO.WPFCommon.DataSerialization;


namespace DYMO.Rhino.CableWrap
{
    [Export(typeof(ILabelType))]
    public class CableWrapLabelType : BaseLabelType<CableWrapEditorState>
    {
        public CableWrapLabelType()
        {
            MetadataName = "Cable Wrap";
            DisplayName = CableWrapResources.LabelType;
            LabelLayout = ELabelLayoutType.Continuous;
            Editor = "CableWrapEditor";
            IsAutoLayout = true;
            SupportsAutomapping = true;
            FileExtension = ".WrapJob";
            LabelFactory = new CableWrapLabelFactory();
            ToolBoxItemList = ToolBoxItems.None;
            EditorIcon = new BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.CableWrap;component/Resources/Images/cable-wrap.png"));
            GroupType = ELabelTypeGroup.Wrap;
            TemplateType = ETemplateType.SameLabels;
            DataRecallType = DataRecallLauout.HorizontalLocked;
            DefaultDataSerializationDirection = ESerializationDirection.Horizontal;
        }

        public override DataValidationResult ValidateDataTable(DataTable dataTable, EditorState editorState)
        {
            // The cast throws InvalidCastException if the state passed in is not a
            // CableWrapEditorState. Job validation below does the same.
            return ValidateDataInternal(dataTable, false, (CableWrapEditorState)editorState);
        }

        public override DataValidationResult ValidateJobDataTable(DataTable dataTable, EditorState editorState)
        {
            return ValidateDataInternal(dataTable, true, (CableWrapEditorState)editorState);
        }

        private DataValidationResult ValidateDataInternal(DataTable dataTable, bool isJobData, CableWrapEditorState editorState)
        {
            DataValidationResult result = null;

            string WarningTitle = null;
            string WarningMessage = null;

            // A table with zero or one column passes. With two or more columns, the warning text
            // depends on whether the table came from job data or from an import.
            if (dataTable.Columns.Count > 1)
            {
                WarningTitle = CableWrapResources.Warning;
                WarningMessage = isJobData ?
                    CableWrapResources.NonMatchingColumns_JobData :
                    CableWrapResources.TooManyColumns_Message;
            }

            // A title is set only by the column check, so its presence decides between the warning
            // result and the default result.
            if (!string.IsNullOrEmpty(WarningTitle))
            {
                // The warning result carries false flags together with the chosen title and
                // message. Otherwise the shared DataValidationResult.Default is returned.
                result = new DataValidationResult(false, WarningTitle, WarningMessage, false, false);
            }
            else
            {
                result = DataValidationResult.Default;
            }
            return result;
        }
    }
}
