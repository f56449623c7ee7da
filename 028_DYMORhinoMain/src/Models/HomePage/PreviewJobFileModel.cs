/*
 * Wraps a job file so its data-merged labels can be previewed one data row at a time. The
 * constructor has the job file service fill in the job file's related data, then stores it and
 * selects row 0. CurrentLabel builds one label object on its first read. On every read it maps the
 * row at LabelIndex into that same object, so each read overwrites the previous row's values.
 * Setting LabelIndex raises change notices for both itself and CurrentLabel, so bound views read
 * the label again and the remapping runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.JobFile;
using DYMO.Rhino.Common.Printers.SupportedPrinters;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.MVVM.Models;

namespace DYMO.Rhino.Main.Models.HomePage
{
    public class PreviewJobFileModel : BaseModel
    {
        private IDZConsumable _cassette;
        private DataTable _dataTable;
        private Label _label;
        private int _labelIndex;
        private readonly Lazy<IJobFileService> _jobFileService = ServiceLocator.Instance.CreateServiceFromInterface<IJobFileService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();

        public PreviewJobFileModel(JobFile jobFile)
        {
            JobFileService.GetSKUAndMore(jobFile);
            JobFile = jobFile;
            LabelIndex = 0;
        }

        private IJobFileService JobFileService => _jobFileService.Value;
        private ISKUService ConsumableService => _consumableService.Value;

        public IDZConsumable Cassette
        {
            get
            {
                if (_cassette != null)
                {
                    return _cassette;
                }
                // First throws if no SKU's LabelID equals the job file's cassette. A match that is
                // not a cassette leaves the cache null, so the lookup runs again on the next read.
                var selectedCassette = ConsumableService.AllSKUs.First(c => c.LabelID == JobFile.Cassette);
                _cassette = selectedCassette.ConsumableType == EConsumableType.Cassette ? selectedCassette as IDZConsumable : null;
                return _cassette;
            }
        }

        public LabelColors LabelColors => Cassette?.Colors ?? new LabelColors();

        protected DataTable DataTable => _dataTable ?? (_dataTable = JobFile.DataTable.DataTable);

        public Label CurrentLabel
        {
            get
            {
                var firstRun = false;
                if (_label == null)
                {
                    _label = JobFileService.LabelFromJobFile(JobFile);
                    firstRun = true;
                }
                // LabelIndex must lie between 0 and NumberOfLabels minus 1, or the Rows indexer
                // throws; the setter does no range check.
                DataMappingHelper.MapData(_label, DataTable.Rows[LabelIndex], JobFile.DataMappings, false);
                if (firstRun == true)
                {
                    // The preview update runs only after the first mapping, when the label has
                    // just been built.
                    JobFileService.UpdateLabelAfterMapDataForPreview(_label, JobFile);
                }
                return _label;
            }
        }

        public int LabelIndex
        {
            get => _labelIndex;
            set
            {
                _labelIndex = value;
                OnPropertyChanged(nameof(LabelIndex));
                OnPropertyChanged(nameof(CurrentLabel));
            }
        }

        public int NumberOfLabels => JobFile.DataTable.Rows.Count;

        public JobFile JobFile { get; set; }

        /// <summary>
        /// A new list with new printer objects is built on every read.
        /// </summary>
        public List<IGenericPrinter<IConsumable>> SupportedPrinters => new List<IGenericPrinter<IConsumable>> { new XTL300Printer(), new XTL500Printer() };
    }
}
