using System;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows.Media.Imaging;
using DYMO.Common;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.VerticalBreaker.Resources.LocalizationResources;
using DYMO.WPFCommon.DataSerialization;
using DYMO.WPFCommon.Utils;
using DYMO.Rhino.Common.Misc;

namespace DYMO.Rhino.VerticalBreaker
{
    /// <summary>
    /// Registers the vertical breaker label type for discovery through MEF as an ILabelType. The
    /// constructor fills in the editor name, layout, file extension, factory, icon and template
    /// group. The default column count comes from the saved default template. Imported data tables
    /// and job data tables are both checked by requiring exactly one column per breaker.
    /// </summary>
    [Export(typeof(ILabelType))]
    public class VerticalBreakerLabelType : BaseLabelType<VerticalBreakerEditorState>
    {
        public VerticalBreakerLabelType()
        {
            MetadataName = "Vertical Breaker";
            DisplayName = VBreakerLoc.LabelType;
            LabelLayout = ELabelLayoutType.CustomCustom2_A;
            Editor = "VerticalBreakerEditor";
            IsAutoLayout = true;
            SupportsAutomapping = true;
            FileExtension = ".VBreakerJob";
            // The label factory lays out the stacked breaker text boxes for this type.
            LabelFactory = new VerticalBreakerLabelFactory();
            TemplateType = ETemplateType.BreakerVertical;
            ToolBoxItemList = ToolBoxItems.All;
            DataRecallType = DataRecallLauout.LongLabel;
            DefaultDataSerializationDirection = ESerializationDirection.Row;
            EditorIcon = new BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.VerticalBreaker;component/Resources/Images/vbreaker.png"));
            GroupType = ELabelTypeGroup.Custom2;
        }

        public override string DefaultColumnName
        {
            get { return VBreakerLoc.DefaultColumnName; }
        }

        public override int DefaultNumberOfColumns
        {
            get
            {
                // Five is used when the saved default has no usable breaker list string, and it
                // matches the state's default breaker count.
                int numberOfColumns = 5;

                try
                {
                    EditorState editorState = TemplateService.SaveAsDefaultItem;

                    string breakerListString = editorState.GetValue<string>("BreakerListString");

                    // Breakers are stored as '|'-separated entries, so "a|b|c" yields 3 columns.
                    numberOfColumns = breakerListString.Split(new[] { '|' }).Count();
                }
                catch (ArgumentException)
                {
                }
                return numberOfColumns;
            }
        }

        public override DataValidationResult ValidateDataTable(DataTable dataTable, EditorState editorState)
        {
            return ValidateDataInternal(dataTable, false, (VerticalBreakerEditorState)editorState);
        }

        public override DataValidationResult ValidateJobDataTable(DataTable dataTable, EditorState editorState)
        {
            return ValidateDataInternal(dataTable, true, (VerticalBreakerEditorState)editorState);
        }

        /// <summary>
        /// The data table must have exactly as many columns as there are breakers. For example, 4
        /// columns against 5 breakers selects the too-few caption. For job data, both mismatch
        /// cases share one non-matching message. When no caption was set the counts are equal, and
        /// the default result is returned.
        /// </summary>
        private DataValidationResult ValidateDataInternal(DataTable dataTable, bool isJobData, VerticalBreakerEditorState editorState)
        {
            DataValidationResult validationResult = null;
            string caption = null;
            string message = null;

            if (dataTable.Columns.Count < editorState.BreakerList.Count)
            {
                caption = VBreakerLoc.TooFewColumns_Caption;
                message = isJobData ? VBreakerLoc.NonMatchingColumns_JobData : VBreakerLoc.TooFewColumns_Message;
            }
            else if (dataTable.Columns.Count > editorState.BreakerList.Count)
            {
                caption = VBreakerLoc.TooManyColumns_Caption;
                message = isJobData ? VBreakerLoc.NonMatchingColumns_JobData : VBreakerLoc.TooManyColumns_Message;
            }

            if (!String.IsNullOrEmpty(caption))
            {
                validationResult = new DataValidationResult(false, caption, message, false, false);
            }
            else
            {
                validationResult = DataValidationResult.Default;
            }

            return validationResult;
        }
    }
}
