/*
 * Converts a legacy label XML file into a fresh JobFile. Read loads the file and copies font,
 * outline and unit settings from COMMON_SETTINGS into editor-state properties. It then passes the
 * label's own SETTINGS element to an overridable hook and turns every CONTENT element into one
 * data-table row plus one data mapping. Subclasses supply the label element and cell tag names.
 * LabelReader gets them by casting itself to ILabelConverter and IMultiCellLabelConverter, so a
 * concrete reader must implement whichever interface its path reaches. The units read from the
 * common settings are kept in a field for the multi-cell hook to use later.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Common.delegates;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.JobFile;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
    #region --------------   LabelReader  --------------------------------------

    public class LabelReader
    {
        protected readonly string _labelPath;
        protected readonly string _templatePath;
        protected readonly float _resX;
        protected readonly float _resY;
        protected readonly string _editorName;
        /// <summary>
        /// A copy of the current culture's number format with "." as the decimal separator, so
        /// dot-written numbers can be parsed under any culture.
        /// </summary>
        protected readonly NumberFormatInfo _ni;
        /// <summary>
        /// Replaced by each Read; null until the first Read runs.
        /// </summary>
        protected JobFile.JobFile _jobFile;
        /// <summary>
        /// Set while reading COMMON_SETTINGS and used afterward to convert lengths, so it only
        /// means something once that step has run.
        /// </summary>
        protected MeasureUnits _readUnits;
        protected TextStyle _txtStyle;

        public LabelReader(string labelPath, string templatePath, float resX, float resY, string editorName)
        {
            _labelPath = labelPath;
            _templatePath = templatePath;
            _resX = resX;
            _resY = resY;
            _editorName = editorName;
            // Cloning gives a writable copy; a culture's own NumberFormat can be read-only, and
            // changing the shared object would affect every other user of the culture.
            _ni = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            _ni.NumberDecimalSeparator = ".";
        }

        /// <summary>
        /// The job file the last Read made.
        /// </summary>
        public JobFile.JobFile JobFile => _jobFile;

        /// <summary>
        /// Each call starts a new job file, so JobFile reflects only the last call. Common settings
        /// are read before the label-specific ones because they set _readUnits, which the
        /// multi-cell hook needs. If COMMON_SETTINGS or the label element is missing, the indexer
        /// gives null and the readers below throw NullReferenceException.
        /// </summary>
        public void Read() {
            // reset job file
            _jobFile = new JobFile.JobFile();
            _jobFile.EditorState = new EditorState(_editorName);
			var doc = new System.Xml.XmlDocument();
			doc.SafeLoadLegacy(_labelPath);

			_jobFile.EditorState.EditorName = _editorName;

			ReadCommonLabelPropertiesForAutoLayout((XmlElement)doc.DocumentElement["COMMON_SETTINGS"]);
			ReadSpecificLabelPropertiesForAutoLayout((XmlElement)doc.DocumentElement[((ILabelConverter)this).GetLabelElementName()]);
			
			// read template
            if (File.Exists(_templatePath))	{
				var templateDoc = new System.Xml.XmlDocument();
                templateDoc.SafeLoadLegacy(_templatePath);
			}

			// read data from label doc
            ReadData((XmlElement)doc.DocumentElement[((ILabelConverter)this).GetLabelElementName()]) ;
        }
		
		/// <summary>
		/// Each of FONT_FACE, FONT_SIZE, BOLD, ITALIC, UNDERLINE, BOX and UNITS must exist as a
		/// child element, or the indexer returns null and InnerText throws. Flags compare against
		/// the exact text "true", so "True" reads as false. Only the FONT_SIZE "auto" check ignores
		/// case.
		/// </summary>
		protected virtual void ReadCommonLabelPropertiesForAutoLayout(XmlElement commonSettingsElem)
		{
			string faceName = commonSettingsElem["FONT_FACE"].InnerText;
            double fontSize = DeviceFont.GetFontSizeFromDeviceFontSize(commonSettingsElem["FONT_SIZE"].InnerText);

			_jobFile.EditorState.AddProperty<bool>("FontBold", commonSettingsElem["BOLD"].InnerText == "true");
			_jobFile.EditorState.AddProperty<double>("FontSize", fontSize);
			_jobFile.EditorState.AddProperty<bool>("FontAutoSize", commonSettingsElem["FONT_SIZE"].InnerText.ToLower() == "auto");
			_jobFile.EditorState.AddProperty<bool>("FontItalic", commonSettingsElem["ITALIC"].InnerText == "true");
			_jobFile.EditorState.AddProperty<bool>("FontUnderline", commonSettingsElem["UNDERLINE"].InnerText == "true");
			// BOX alone drives these three editor properties, so all three always get the same
			// value.
			_jobFile.EditorState.AddProperty<bool>("ForeColorHueScale", commonSettingsElem["BOX"].InnerText == "true");
			_jobFile.EditorState.AddProperty<bool>("OutlineLabel", commonSettingsElem["BOX"].InnerText == "true");
			_jobFile.EditorState.AddProperty<bool>("OutlineObject", commonSettingsElem["BOX"].InnerText == "true");
			// Any value other than exactly "inch", including an empty string, falls to Metric.
			_readUnits = commonSettingsElem["UNITS"].InnerText == "inch" ? MeasureUnits.Inches : MeasureUnits.Metric;
		}

		/// <summary>
		/// SETTINGS is optional; without it no label-specific properties are added.
		/// </summary>
		protected virtual void ReadSpecificLabelPropertiesForAutoLayout(XmlElement labelElem)
		{
		    if (labelElem["SETTINGS"] != null)
		        ReadSpecificLabelPropertiesForAutoLayout2((XmlElement) labelElem["SETTINGS"]);
		}

		/// <summary>
		/// Empty hook; overrides call it first and then read their own tags from SETTINGS.
		/// </summary>
		protected virtual void ReadSpecificLabelPropertiesForAutoLayout2(XmlElement settingsElem)
		{
		}

		/// <summary>
		/// The table and mappings are created only when missing, so rows are appended to any that
		/// already exist. Only direct CONTENT children count; siblings such as SETTINGS are
		/// skipped, and each CONTENT yields exactly one row.
		/// </summary>
		protected virtual void ReadData(XmlElement labelElem) {
            if (_jobFile.DataTable == null)
                _jobFile.DataTable = new LabelDataTable();
            if (_jobFile.DataMappings == null)
                _jobFile.DataMappings = new DataMappingListCollection();
			foreach (XmlNode node in labelElem.ChildNodes) {
                if (node.Name != "CONTENT")
                    continue;

			    ReadDataRow(node);
			}
		}

        /// <summary>
        /// Adds one row and one empty DataMapping per call, so a mapping is added alongside every
        /// row. An empty cell tag name marks a single-cell label: the first TEXT of the CONTENT
        /// goes to column 0. Otherwise each child carrying the cell tag fills a column named from
        /// the cell name and a 1-based count. The count includes matching children only, so other
        /// elements in between do not shift the numbers.
        /// </summary>
        protected virtual void ReadDataRow(XmlNode contentElem)
        {
            string dataTagName = ((ILabelConverter)this).GetCellDataTagName();
            LabelDataTableRow newRow = _jobFile.DataTable.Rows.AddRow();
            var dataMapping = new DataMapping();
            _jobFile.DataMappings.Add(dataMapping);

            if (dataTagName == "")
            {
                newRow[0] = ReadDataCell(contentElem);
                return;
            }

            int cellIndex = 0;
            foreach (XmlNode node in contentElem.ChildNodes)
            {
                if (node.Name != dataTagName)
                    continue;

                string colName = string.Format("{0}_{1}",
                        ((IMultiCellLabelConverter)this).GetEditorStateCellName(), (cellIndex + 1));
                var col =
                    new LabelDataTableColumn(
                        string.Format("{0}_{1}", ((IMultiCellLabelConverter) this).GetEditorStateCellName(), (cellIndex + 1)),
                        typeof (string));

                // The column is added through the new row only when the table has none of that
                // name, so the same cell name appearing in several CONTENT elements is not added
                // twice.
                if (_jobFile.DataTable.Columns.Count == 0 || !_jobFile.DataTable.Columns.Any( c=> c.Name == colName))
                {
                    newRow.Columns.AddToEnd(col);
                }
                newRow[colName] = ReadDataCell(node);
                
                cellIndex++;
            }
        }

        /// <summary>
        /// Returns the inner text of the first TEXT child and ignores any later ones; with no TEXT
        /// child the cell is an empty string.
        /// </summary>
        private string ReadDataCell(XmlNode node)
        {
            string result = string.Empty;
            foreach (XmlElement elem in node.ChildNodes) {
                if (elem.Name != "TEXT")
                    continue;

                result = elem.InnerText;
                
                break;
            }
            return result;
        }
    }

    #region --------------   OneCellLabelReader  -------------------------------

    /// <summary>
    /// Single-cell base. Its empty cell tag name sends ReadDataRow down the column-0 path, so the
    /// IMultiCellLabelConverter cast is never reached. The constructor is protected, so only
    /// subclasses create instances, and GetLabelElementName returns empty until overridden.
    /// </summary>
    class OneCellLabelReader : LabelReader, ILabelConverter
    {
        protected OneCellLabelReader(string labelPath, string templatePath, float resX, float resY, string editorState)
            : base(labelPath, templatePath, resX, resY, editorState)
        {
        }
        #region ILabelConverter Members

        public string GetCellDataTagName() {
            return "";
        }

        public virtual string GetLabelElementName()
        {
            return "";
        }

        #endregion <ILabelConverter>

		protected override void ReadSpecificLabelPropertiesForAutoLayout2(XmlElement settingsElem)
		{
			base.ReadSpecificLabelPropertiesForAutoLayout2(settingsElem);
		}

        protected virtual void SetLengthElemValue(float value) {
        }
    }

    #endregion <OneCellLabelReader>

    #region --------------   MultiCellLabelReader  -----------------------------

    /// <summary>
    /// Adds port count, center-to-center distance and the separator flag from SETTINGS. It
    /// implements neither converter interface itself, so a concrete subclass must implement both
    /// for the casts here and in LabelReader to succeed.
    /// </summary>
    class MultiCellLabelReader : LabelReader
    {
        public MultiCellLabelReader(string labelPath, string templatePath, float resX, float resY, string editorState)
            : base(labelPath, templatePath, resX, resY, editorState)
        {
        }
		/// <summary>
		/// Each tag is optional and skipped when absent. The distance is converted to twips with
		/// _readUnits, which is why common settings must be read first. Separators are on only for
		/// the exact text "true".
		/// </summary>
		protected override void ReadSpecificLabelPropertiesForAutoLayout2(XmlElement settingsElem)
		{
            base.ReadSpecificLabelPropertiesForAutoLayout2(settingsElem);

			XmlNode node = settingsElem[((IMultiCellLabelConverter)this).GetCellCountTagName()];
            if (node != null)
                _jobFile.EditorState.AddProperty<int>("NumberOfPorts", VC.AsInt32(node.InnerText));

            node = settingsElem[((IMultiCellLabelConverter)this).GetCellLengthTagName()];
            if (node != null)
                _jobFile.EditorState.AddProperty<double>("CenterToCenterDistance", Tools.UnitsToTwips(VC.AsFloat(node.InnerText), _readUnits));
            
			node = settingsElem[((IMultiCellLabelConverter)this).GetSeparatorTagName()];
            if (node != null)
                _jobFile.EditorState.AddProperty<bool>("Separators", node.InnerText == "true");
		}
	}

    #endregion < MultiCellLabelReader >

    #endregion

    #region ---------- Specific label readers -----------------------------------

    #region --------------   GeneralLabelReader    -----------------------------

    /// <summary>
    /// Reads the GENERAL element into the GeneralEditor state as a single-cell label.
    /// </summary>
    class GeneralLabelReader : OneCellLabelReader
    {
        public GeneralLabelReader(string labelPath, string templatePath, float resX, float resY)
            : base(labelPath, templatePath, resX, resY, "GeneralEditor")
        {
        }

        public override string GetLabelElementName()
        {
            return "GENERAL";
        }
        public string GetLengthTagName() {
            return "";
        }
    }

    #endregion

	#region --------------  PatchPanelLabelReader ------------------------------

	/// <summary>
	/// Patch-panel reader: its data lives in PATCH_PANEL with one PORT per cell, and PORT_COUNT,
	/// DISTANCE and VERTICAL_LINES give port count, distance and separators.
	/// </summary>
	class PatchPanelLabelReader : MultiCellLabelReader, ILabelConverter, IMultiCellLabelConverter
	{
		public PatchPanelLabelReader(string labelPath, string templatePath, float resX, float resY)
            :base(labelPath, templatePath, resX, resY, "PatchPanelEditor") {
		}

        public string GetLengthTagName() {
            return "";
        }

        #region ILabelConverter Members
        
        public string GetLabelElementName() {
            return "PATCH_PANEL";
        }

        public string GetCellDataTagName() {
            return "PORT";
        }
        #endregion <ILabelConverter>

        #region IMultiCellLabelConverter Members

        public string GetCellLengthTagName() {
            return "DISTANCE";
        }

        public string GetCellCountTagName() {
            return "PORT_COUNT";
        }
        public string GetSeparatorTagName() {
            return "VERTICAL_LINES";
        }

        /// <summary>
        /// The trailing underscore plus the "_" that ReadDataRow inserts gives column names such as
        /// "Port__1" and "Port__2".
        /// </summary>
        public string GetEditorStateCellName() {
            return "Port_";
        }
        #endregion <IMultiCellLabelConverter>
	}

	#endregion

    #endregion
}
