using System;
using System.Data;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Misc;

namespace DYMO.Rhino.Services
{
    /// <summary>
    /// Service that provides validation for data
    /// </summary>
    [DYMOServiceExport(typeof(IDataValidationService))]
    public class DataValidationService : IDataValidationService, IDYMOService
    {
        #region Private member

        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<IDataMappingService> _dataMappingService = ServiceLocator.Instance.CreateServiceFromInterface<IDataMappingService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<IEditorStateService> _editorStateService = ServiceLocator.Instance.CreateServiceFromInterface<IEditorStateService>();
        #endregion

        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        private IDataMappingService DataMappingService
        {
            get { return _dataMappingService.Value; }
        }

        private ILabelTypeService LabelTypeService
        {
            get { return _labelTypeService.Value; }
        }

        private IEditorStateService EditorStateService
        {
            get { return _editorStateService.Value; }
        }

        /// <summary>
        /// Validates the job DataTable for automatic data-label mapping when used with specific label type.
        /// </summary>
        /// <param name="dataTable">The DataTable to validate, assumed to be imported before validation.</param>
        /// <returns>DataValidationResult object with the information about the fields that will be mapped to the label.</returns>
        public DataValidationResult ValidateJobDataTable(DataTable dataTable)
        {
            return InternalValidateDataTable(dataTable, true);
        }

        /// <summary>
        /// Validates the DataTable for automatic data-label mapping when used with specific label type.
        /// </summary>
        /// <param name="dataTable">The DataTable to validate, assumed to be imported before validation.</param>
        /// <returns>DataValidationResult object with the information about the fields that will be mapped to the label.</returns>
        public DataValidationResult ValidateDataTable(DataTable dataTable)
        {
            return InternalValidateDataTable(dataTable, false);
        }



        private DataValidationResult InternalValidateDataTable(DataTable dataTable, bool forJobFile)
        {
            DataValidationResult result = forJobFile ? LabelTypeService.CurrentLabelType.ValidateJobDataTable(dataTable, EditorStateService.CurrentEditorState) : LabelTypeService.CurrentLabelType.ValidateDataTable(dataTable, EditorStateService.CurrentEditorState);


            if (LabelTypeService.CurrentLabelType.SupportsAutomapping)
            {
                DataMappingService.AutoMappingOn = result.AutoMappingState;
            }

            // notify system validation done, update the labels
            DataValidatedEvent dataValidatedEvent = EventAggregator.GetEvent<DataValidatedEvent>();
            dataValidatedEvent.Publish(result);

            return result;
        }
    }
}
