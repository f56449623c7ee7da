using System.Collections.Generic;
using System.Linq;
using System.Data;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services;
using DYMO.DLS.Runtime;
using DYMO.Labels.Runtime;
using LocalizationResources = DYMO.Rhino._110Block.Resources.LocalizationResources;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Misc;
using DYMO.WPFCommon.DataSerialization;
using System;
using System.Windows.Media.Imaging;

namespace DYMO.Rhino._110Block
{
    [DYMOExport(typeof(ILabelType), false)]
    public class _110BlockLabelType : BaseLabelType<_110BlockEditorState>
    {

        public _110BlockLabelType()
        {
            this.MetadataName = "110 Block";
            this.DisplayName = LocalizationResources._110BlockLoc._110Block;
            this.LabelLayout = ELabelLayoutType.neNoneDelimitedArray;
            this.Editor = "110BlockEditor";
            this.IsAutoLayout = true;
            this.SupportsAutomapping = true;
            this.FileExtension = ".110Job";
            this.LabelFactory = new _110BlockLabelFactory();
            this.DefaultDataSerializationDirection = ESerializationDirection.Xml;
            this.TemplateType = ETemplateType.None;
            this.DataRecallType = DataRecallLauout.Column;
            this.EditorIcon = new BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.110Block;component/Resources/Images/110-block.png"));
            this.GroupType = ELabelTypeGroup.Tape;
            this.ToolBoxItemList = ToolBoxItems.None;
            this.TemplateType = ETemplateType.MainAndAlternate;
            SetExcludedSKUs();
        }

        private void SetExcludedSKUs()
        {   IEnumerable<string> skus = ConsumableService.GetComsumableListbyDriverName<IDZConsumable>("RHINO 6000")
                .Where(x => x.LabelWidth == ELabelWidth.Tiny)
                .Select(x => x.LabelID);
            ExcludedSKUs.AddRange(skus);
        }

        /// <summary>
        /// The default name for first data field for automaping when user creates a new job with this label type
        /// </summary>
        public override string DefaultColumnName
        {
            get
            {
                return LocalizationResources._110BlockLoc.DefaultColumnName;
            }
        }
        
        /// <summary>
        /// The default number of columns for automaping when user creates a new job with this label type
        /// </summary>
        public override int DefaultNumberOfColumns
        {
            get
            {
                _110BlockEditorState defaultEditorState = new _110BlockEditorState();
                int numberOfColumn = defaultEditorState.NumberOfBlocks;

                try
                {
                    if (TemplateService.SaveAsDefaultItem.GetValue<EBlockType>(_110BlockEditorState.BLOCK_TYPE) == EBlockType.Thin)
                        numberOfColumn = 10;
                }
                catch (ArgumentException)
                {
                }

                return numberOfColumn;
            }
        }

        /// <summary>
        /// The validation of number of columns when user creates a new job with this label type
        /// </summary>
        public override DataValidationResult ValidateDataTable(DataTable dataTable, EditorState editorState)
        {
            return ValidateDataInternal(dataTable, false, (_110BlockEditorState)editorState);
        }

        /// <summary>
        /// The validation of number of columns when user edits existing job with this label type
        /// </summary>
        public override DataValidationResult ValidateJobDataTable(DataTable dataTable, EditorState editorState)
        {
            return ValidateDataInternal(dataTable, true, (_110BlockEditorState)editorState);
        }

        /// <summary>
        /// The validation of the columns against the number of blocks of this label type
        /// </summary>
        private static DataValidationResult ValidateDataInternal(DataTable dataTable, bool isJobData, _110BlockEditorState editorState)
        {
            string caption = null, message = null;

            if (dataTable.Columns.Count < editorState.NumberOfBlocks)
            {
                caption = LocalizationResources._110BlockLoc.TooFewColumns_Caption;
                message = isJobData ? LocalizationResources._110BlockLoc.NonMatchingColumns_JobData : LocalizationResources._110BlockLoc.TooFewColumns_Message;
            }
            else if (dataTable.Columns.Count > editorState.NumberOfBlocks)
            {
                caption = LocalizationResources._110BlockLoc.TooManyColumns_Caption;
                message = isJobData ? LocalizationResources._110BlockLoc.NonMatchingColumns_JobData : LocalizationResources._110BlockLoc.TooManyColumns_Message;
            }

            if (string.IsNullOrEmpty(caption))
            {
                // By default it is expected that the number of columns equals to the number of blocks defined for the current label type. 
                return DataValidationResult.Default;
            }
            else
            {
                return new DataValidationResult(false, caption, message);
            }
        }
    }
}
