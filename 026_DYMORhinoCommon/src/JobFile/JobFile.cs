using System;
using System.Xml.Serialization;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Labels;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino.Common.JobFile
{
    [Serializable]
    [XmlRoot("JobFile")]
    public class JobFile
    {
        public JobFile()
        {
            LabelLayout = new LabelLayout();
            DataTable = new LabelDataTable();
            DataMappings = new DataMappingListCollection();
        }

        /// <summary>
        /// Label ID of the cassette (consumable) the job was made for.
        /// </summary>
        public string Cassette { get; set; }

        public EConsumableType ConsumableType { get; set; }

        /// <summary>
        /// The editor state; its EditorName names the label type's editor.
        /// </summary>
        public EditorState EditorState { get; set; }

        public LabelLayout LabelLayout { get; set; }

        public LabelDataTable DataTable { get; set; }

        public DataMappingListCollection DataMappings { get; set; }
    }
}
