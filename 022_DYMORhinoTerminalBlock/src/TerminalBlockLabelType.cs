/*
 * Registers the terminal-block label type, with its editor name, file extension, icon, factory and
 * data layout, and checks imported data tables against the editor state. Both validation entry
 * points cast the state and share one check that the table has exactly one column per block. The
 * default column count comes from the saved default template when a value is stored there.
 */
using System;
using System.Data;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.TerminalBlock.Resources.LocalizationResources;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Misc;
using System.Windows.Media.Imaging;
using DYMO.Rhino.TerminalBlock.Properties;
using DYMO.WPFCommon.DataSerialization;

#nullable disable

namespace DYMO.Rhino.TerminalBlock
{
    [DYMOExport(typeof(ILabelType), false)]
    public class TerminalBlockLabelType : BaseLabelType<TerminalBlockEditorState>
    {
        public override string DefaultColumnName => TerminalBlockLoc.DefaultColumnName;

        /// <inheritdoc/>
        public override int DefaultNumberOfColumns
        {
            get
            {
                int defaultValue = 8; // that's the default value in the editor state
                // Only a missing saved value (ArgumentException) falls back to 8; any other
                // exception from the template service reaches the caller.
                try
                {
                    defaultValue = TemplateService.SaveAsDefaultItem.GetValue<int>(nameof(TerminalBlockEditorState.NumberOfBlocks));
                }
                catch (ArgumentException)
                {
                    // Ignore if the value isn't set, we'll use the default
                }
                return defaultValue;
            }
        }

        public TerminalBlockLabelType()
        {
            MetadataName = "Terminal Block";
            DisplayName = Properties.Resources.LabelType;
            LabelLayout = ELabelLayoutType.TerminalBlock;
            // Must match the name the editor state passes to its base constructor and the view
            // model's export attribute, since these pair this label type with its editor.
            Editor = "TerminalBlockEditor";
            FileExtension = ".TBJob";
            SupportsAutomapping = true;
            IsAutoLayout = true;
            // There is one factory instance per label type, so its separator counter persists
            // across rebuilds.
            LabelFactory = new TerminalBlockLabelFactory();
            TemplateType = ETemplateType.Portrait;
            EditorIcon = new BitmapImage(
                    new Uri(
                        @"pack://application:,,,/DYMO.Rhino.TerminalBlock;component/Resources/Images/terminal-block.png"));
            GroupType = ELabelTypeGroup.Multi;
            ToolBoxItemList = ToolBoxItems.MultiField;
            DataRecallType = DataRecallLauout.Preffered;
            DefaultDataSerializationDirection = ESerializationDirection.Vertical;
        }

        public override DataValidationResult ValidateDataTable(DataTable dataTable, EditorState editorState)
        {
            // An editor state of another type makes this cast throw InvalidCastException.
            TerminalBlockEditorState state = (TerminalBlockEditorState)editorState;
            return ValidateDataInternal(dataTable, false, state);
        }

        public override DataValidationResult ValidateJobDataTable(DataTable dataTable, EditorState editorState)
        {
            TerminalBlockEditorState state = (TerminalBlockEditorState)editorState;
            return ValidateDataInternal(dataTable, true, state);
        }

        private DataValidationResult ValidateDataInternal(DataTable dataTable, bool isJobData, TerminalBlockEditorState editorState)
        {
            string caption = null;
            string message = null;

            // The count must match exactly: with 8 blocks, 7 columns takes this branch and 10
            // takes the next. Job data gets one shared message for both cases.
            if (dataTable.Columns.Count < editorState.NumberOfBlocks)
            {
                caption = TerminalBlockLoc.TooFewColumns_Caption;
                message = isJobData ? TerminalBlockLoc.NonMatchingColumns_JobData : TerminalBlockLoc.TooFewColumns_Message;
            }
            else if (dataTable.Columns.Count > editorState.NumberOfBlocks)
            {
                caption = TerminalBlockLoc.TooManyColumns_Caption;
                message = isJobData ? TerminalBlockLoc.NonMatchingColumns_JobData : TerminalBlockLoc.TooManyColumns_Message;
            }

            // A caption is set only on a mismatch, so an empty one means the table fits.
            if (string.IsNullOrEmpty(caption))
            {
                return DataValidationResult.Default;
            }

            return new DataValidationResult(false, caption, message, false, false);
        }
    }
}
