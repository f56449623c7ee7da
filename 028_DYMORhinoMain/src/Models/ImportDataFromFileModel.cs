/*
 * Loads a data file chosen for import into a DataTable for preview, and tracks whether its first
 * row may serve as column headers. SetDataFile builds a new DymoOleDataSource, reads its table
 * names, selects the first table and reads it. ChangeTable and the UseFirstRowAsHeaders setter
 * then read the same source again with a new table or header setting, so both need SetDataFile to
 * have created DataSource first. Failures are reported through the boolean result and
 * InvalidFileMessage, with both header flags cleared.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.MVVM.Models;
using DYMO.Prism.Common.Interfaces;
using System.Data;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using System.IO;
using DYMO.Rhino.Main.Resources;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Common.Misc;
using LocalizationResources = DYMO.Rhino.Main.Resources.LocalizationResources;

namespace DYMO.Rhino.Main.Models
{
    /// <summary>
    /// Model for the import data custom dialog;
    /// This model should have no dependencies on the AddIn model data.
    /// </summary>
    public class ImportDataFromFileModel : BaseModel
    {
        #region Private Fields
        /// <summary>
        /// Resolved on first use through SettingsService; only LastBrowsedFolder reads it, so the
        /// folder is kept in application settings and not in this model.
        /// </summary>
        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

        private List<string> _tableNames;
        private DataTable _dataTable;

        private bool _useFirstRowAsHeaders;
        private bool _canUseFirstRowAsHeaders;

        private string _defaultColumnName;
        private string _invalidFileMessage;

        private string _fileType;

        private bool _maximumSupportedRecordExceeded;
        #endregion
        #region Properties

        /// <summary>
        /// Instance of IApplicationSettings
        /// </summary>
        private IApplicationSettings SettingsService
        {
            get { return _applicationSettings.Value; }
        }

        public DymoOleDataSource DataSource { get; set; }

        public List<string> TableNames
        {
            get { return _tableNames; }
            set
            {
                _tableNames = value;
                OnPropertyChanged("TableNames");
            }
        }

        public DataTable DataTable
        {
            get { return _dataTable; }
            set
            {
                _dataTable = value;
                OnPropertyChanged("DataTable");
            }
        }

        public bool UseFirstRowAsHeaders
        {
            get { return _useFirstRowAsHeaders; }
            set
            {
                _useFirstRowAsHeaders = value;
                OnPropertyChanged("UseFirstRowAsHeaders");
                // Each change reads the whole table from the source again so the preview matches
                // the new header choice; DataSource must already exist here.
                DataSource.IsFirstLineHeader = value;
                DataTable = DataSource.GetSourceDataTable();
            }
        }

        public bool CanUseFirstRowAsHeaders
        {
            get { return _canUseFirstRowAsHeaders; }
            set
            {
                _canUseFirstRowAsHeaders = value;
                OnPropertyChanged("CanUseFirstRowAsHeaders");

                // Turning the option off also turns the choice off, and that goes through the
                // UseFirstRowAsHeaders setter, so the table is read again.
                if (!_canUseFirstRowAsHeaders && UseFirstRowAsHeaders)
					UseFirstRowAsHeaders = false;
            }
        }

        public string LastBrowsedFolder
        {
            get { return SettingsService.GetValue<string>(SettingsKeys.LAST_BROWSED_IMPORT_FOLDER); }

            set
            {
                SettingsService.SetValue(SettingsKeys.LAST_BROWSED_IMPORT_FOLDER, value);
            }
        }

        public string DefaultColumnName
        {
            get { return _defaultColumnName; }
            set
            {
                _defaultColumnName = value;
                OnPropertyChanged("DefaultColumnName");
            }
        }

        public string InvalidFileMessage
        {
            get { return _invalidFileMessage; }
            set
            {
                _invalidFileMessage = value;
                OnPropertyChanged("InvalidFileMessage");
            }
        }

        public string FileType
        {
            get { return _fileType; }
            set
            {
                _fileType = value;
                OnPropertyChanged("FileType");
            }
        }

        public bool MaximumSupportedRecordExceeded
        {
            get { return _maximumSupportedRecordExceeded; }
            set { 
				_maximumSupportedRecordExceeded = value;
				OnPropertyChanged("MaximumSupportedRecordExceeded");
			}
        }

        #endregion

        /// <summary>
        /// Sets the source of the data and reads the data file.
        /// </summary>
        /// <param name="fileName"></param>
        public bool SetDataFile(string fileName)
        {
            bool success = true;

            try
            {
                TableNames = null;

                // Set before any work so that every caught failure leaves a message behind; only
                // the IOException handler replaces it. It also stays set when the read succeeds,
                // so only a false result means failure.
                InvalidFileMessage = LocalizationResources.ImportDataLoc.SourceFileReadError;

                // A new source is built on each call. DefaultColumnName is copied in only here, so
                // changing it later takes effect on the next SetDataFile. Constants.DATA_MAX_ROWS
                // is passed as the row limit that MaximumSupportedRecordExceeded later reports on.
                DataSource = new DymoOleDataSource("test", 
                    fileName, 
                    "", 
                    null, 
                    false, 
                    Constants.DATA_MAX_ROWS)
                { DefaultColumnName = DefaultColumnName };

                TableNames = DataSource.TableNames();
                // The first table is previewed by default; an empty list makes this index throw
                // ArgumentOutOfRangeException, which the ArgumentException handler catches and
                // turns into a false result.
                DataSource.TableName = TableNames[0];

                DataTable = DataSource.GetSourceDataTable();

                // A null table is raised as an IOException so it reaches the handler that sets the
                // file-in-use message.
                if (DataTable == null)
                {
                    throw new IOException("File In Use by Another Application");
                }

                FileType = DataSource.FileType;
                MaximumSupportedRecordExceeded = DataSource.IsMaximumSupportedRecordExceeded;

                // The source must support a header line and the table must have more than one row;
                // for example a one-row sheet gives 1 > 1, which is false, so the option is
                // disabled.
                CanUseFirstRowAsHeaders = DataSource.IsHeaderLineSupported && DataTable.Rows.Count > 1;
                if (CanUseFirstRowAsHeaders)
                {
                    // The header choice kept from earlier is applied to the new source and the
                    // table is read a second time, so the user's choice carries over to the next
                    // file.
                    DataSource.IsFirstLineHeader = UseFirstRowAsHeaders;
                    DataTable = DataSource.GetSourceDataTable();
                }
                else
                {
                    // Goes through the setter, so the table is read once more with header use off.
                    UseFirstRowAsHeaders = false;
                }
            }
            catch (OleDbException oleDbException)
            {
                ClearHeaderFlags();
                success = false;
            }
            catch (ArgumentException argumentException)
            {
                ClearHeaderFlags();
                success = false;
            }
            catch (InvalidOperationException invalidOperationException)
            {
                ClearHeaderFlags();
                success = false;
            }
            catch (IOException ioException)
            {
                // Only I/O failures, including the null-table case above, get this more specific
                // message.
                InvalidFileMessage = LocalizationResources.ImportDataLoc.InvalidFileIOException;
                ClearHeaderFlags();
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Clears both header flags after a failed read, without reading the source again.
        /// </summary>
        private void ClearHeaderFlags()
        {
            _useFirstRowAsHeaders = false;
            OnPropertyChanged("UseFirstRowAsHeaders");
            CanUseFirstRowAsHeaders = false;
        }

        /// <summary>
        /// Switches the preview to another table of the current source. Unlike SetDataFile, only
        /// the row count decides CanUseFirstRowAsHeaders here, and when the read returns null the
        /// flag keeps its old value while DataTable becomes null. Exceptions from the source are
        /// not caught in this method.
        /// </summary>
        public void ChangeTable(string tableName)
        {
            DataSource.TableName = tableName;
            DataTable = DataSource.GetSourceDataTable();

            if (DataTable != null)
            {
                CanUseFirstRowAsHeaders = DataTable.Rows.Count > 1;
            }
        }
    }
}
