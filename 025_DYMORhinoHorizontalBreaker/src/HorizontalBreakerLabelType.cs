namespace DYMO.Rhino.HorizontalBreaker
{
    using DYMO.Common;
    using DYMO.Rhino.Common;
    using DYMO.Rhino.Common.Enums;
    using DYMO.Rhino.Common.EditorBaseClasses;
    using DYMO.Rhino.Common.Interfaces;
    using DYMO.Rhino.Common.Misc;
    using DYMO.Rhino.HorizontalBreaker.Resources.LocalizationResources;
    using DYMO.WPFCommon.DataSerialization;
    using System;
    using System.ComponentModel.Composition;
    using System.Data;
    using System.Linq;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Defines the HBreaker Label Type
    /// </summary>
    [Export(typeof(ILabelType))]
    public class HorizontalBreakerLabelType : BaseLabelType<HorizontalBreakerEditorState>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the HorizontalBreakerLabelType class.
        /// </summary>
        public HorizontalBreakerLabelType()
        {
            MetadataName = "Horizontal Breaker";
            DisplayName = HBreakerLoc.LabelType;

            LabelLayout = ELabelLayoutType.Horizontal;
            Editor = "HorizontalBreakerEditor";
            IsAutoLayout = true;
            SupportsAutomapping = true;

            FileExtension = ".HBreakerJob";

            LabelFactory = new HorizontalBreakerLabelFactory();

            ToolBoxItemList = ToolBoxItems.None;
            DefaultDataSerializationDirection = ESerializationDirection.None;
            TemplateType = ETemplateType.Numbering;
            DataRecallType = DataRecallLauout.List;

            this.EditorIcon = new BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.HorizontalBreaker;component/Resources/Images/hbreaker.png", UriKind.RelativeOrAbsolute));

            this.GroupType = ELabelTypeGroup.Industrial;
        }
        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Gets the DefaultColumnName
        /// </summary>
        public override string DefaultColumnName
        {
            get { return HBreakerLoc.DefaultColumnName; }
        }

        /// <summary>
        /// Gets the Default number of Columns
        /// </summary>
        public override int DefaultNumberOfColumns
        {
            get
            {
                const int DEFAULT_BREAKER_NUMBER = 5;
                var numberOfColumns = DEFAULT_BREAKER_NUMBER; // as a safeguard, revert to default we are DEFAULT_BREAKER_NUMBER if we cannot calculate value
                try
                {
                    var editorState = this.TemplateService.SaveAsDefaultItem;
                    var breakerString = editorState.GetValue<string>("BreakerListString");
                    numberOfColumns = breakerString.Split(new char[] { '|' }).Count();
                }
                catch (ArgumentException)
                {
                    // safeguard
                }

                return numberOfColumns;
            }
        }

        #endregion // Properties

        /// <summary>
        /// Checks whether the data table has required columns
        /// </summary>
        /// <param name="dataTable">Data to be checked</param>
        /// <returns>Validation Result</returns>
        public override DataValidationResult ValidateDataTable(DataTable dataTable, EditorState editorState)
        {
            return this.ValidateDataInternal(dataTable, false, (HorizontalBreakerEditorState)editorState);
        }

        /// <summary>
        /// Checks whether the job data table has required columns
        /// </summary>
        /// <param name="dataTable">Data to be checked</param>
        /// <returns>Validation Result</returns>
        public override DataValidationResult ValidateJobDataTable(DataTable dataTable, EditorState editorState)
        {
            return this.ValidateDataInternal(dataTable, true, (HorizontalBreakerEditorState)editorState);
        }

        /// <summary>
        /// Checks whether the data table has required columns
        /// </summary>
        /// <param name="dataTable">Data to be checked</param>
        /// <param name="isJobData">Indicate whether we are using job data or not</param>
        /// <returns>Validation Result</returns>
        private DataValidationResult ValidateDataInternal(DataTable dataTable, bool isJobData, HorizontalBreakerEditorState editorState)
        {
            DataValidationResult retValue = null;

            string caption = null;
            string message = null;

            if (dataTable.Columns.Count < editorState.BreakerList.Count)
            {
                caption = HBreakerLoc.TooFewColumns_Caption;
                message = isJobData ? HBreakerLoc.NonMatchingColumns_JobData : HBreakerLoc.TooFewColumns_Message;
            }
            else if (dataTable.Columns.Count > editorState.BreakerList.Count)
            {
                caption = HBreakerLoc.TooManyColumns_Caption;
                message = isJobData ? HBreakerLoc.NonMatchingColumns_JobData : HBreakerLoc.TooManyColumns_Message;
            }

            if (!string.IsNullOrEmpty(caption))
            {
                retValue = new DataValidationResult(false, caption, message, false, false);
            }
            else
            {
                retValue = DataValidationResult.Default;
            }

            return retValue;
        }
    }
}
