/*
 * Tests the data types that job files carry: the XML round trip and value equality of
 * LabelDataTable, a job file with an empty table, and the cloning and equality of DataAggregator.
 * Each round trip serializes with XmlSerializer to a string and reads it back. The test then
 * compares the contents and uses Equals to compare values.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using DYMO.Rhino.Common.Data;
using Xunit;

namespace Rhino.Tests.RhinoCommon
{
    public class LabelDataTableTests
    {
        /// <summary>
        /// Two string columns and two rows. Every call builds equal content, so a test changes one
        /// cell to make two tables differ.
        /// </summary>
        private static DataTable Table()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Count", typeof(string));
            table.Rows.Add("Panel A", "12");
            table.Rows.Add("Panel B", "24");
            return table;
        }

        [Fact]
        public void DataTable_RoundTripsThroughTheJobFilesXml()
        {
            var labelTable = new LabelDataTable { DataTable = Table() };
            var serializer = new XmlSerializer(typeof(LabelDataTable));
            var text = new StringWriter();
            serializer.Serialize(text, labelTable);

            var read = (LabelDataTable)serializer.Deserialize(new StringReader(text.ToString()));
            DataTable back = read.DataTable;

            // Column names, their order and the cell values all survive serialization.
            Assert.Equal(new[] { "Name", "Count" }, new[] { back.Columns[0].ColumnName, back.Columns[1].ColumnName });
            Assert.Equal("Panel B", back.Rows[1][0]);
            Assert.Equal("24", back.Rows[1][1]);
            // read is a new object, so this equality must come from comparing the table contents.
            Assert.Equal(labelTable, read);
        }

        [Fact]
        public void Tables_WithOtherValues_AreNotEqual()
        {
            var one = new LabelDataTable { DataTable = Table() };
            DataTable changed = Table();
            // One changed cell, "12" to "13", is enough to make the tables unequal.
            changed.Rows[0][1] = "13";
            var other = new LabelDataTable { DataTable = changed };

            Assert.NotEqual(one, other);
        }

        [Fact]
        public void AJobsEmptyTable_RoundTrips_AndWhatFollowsItIsKept()
        {
            var serializer = new XmlSerializer(typeof(DYMO.Rhino.Common.JobFile.JobFile));
            var text = new StringWriter();
            // No table is set on this job, and DataMappings comes after the table in the written
            // XML.
            serializer.Serialize(text, new DYMO.Rhino.Common.JobFile.JobFile
            {
                Cassette = "C1",
                DataMappings = new DYMO.WPFCommon.DataSourceClasses.DataMappingListCollection { AutoMappingOn = true }
            });

            var read = (DYMO.Rhino.Common.JobFile.JobFile)serializer.Deserialize(new StringReader(text.ToString()));

            // The table is read back with no columns. AutoMappingOn is still true, so reading the
            // empty table didn't swallow the element after it.
            Assert.Empty(read.DataTable.Columns);
            Assert.True(read.DataMappings.AutoMappingOn);
        }

        [Fact]
        public void RowsWithUnsetValues_CompareAndSave()
        {
            var one = new LabelDataTable();
            // AddRow leaves the Name cell unset in both tables, and the two still compare equal.
            one.Columns.AddToEnd<string>("Name");
            one.Rows.AddRow();
            var other = new LabelDataTable();
            other.Columns.AddToEnd<string>("Name");
            other.Rows.AddRow();

            Assert.Equal(one, other);

            var serializer = new XmlSerializer(typeof(LabelDataTable));
            var text = new StringWriter();
            serializer.Serialize(text, one);
            var read = (LabelDataTable)serializer.Deserialize(new StringReader(text.ToString()));
            // An unset cell is read back as an empty string.
            Assert.Equal("", read.Rows[0]["Name"]);
        }
    }

    public class DataAggregatorTests
    {
        [Fact]
        public void Clone_CopiesTheTable_AndEqualsTheOriginal()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Rows.Add("A");
            var aggregator = new DataAggregator(table, null);

            var clone = (DataAggregator)aggregator.Clone();

            // Clone copies the DataTable instead of sharing it. Changing the clone's cell to "B"
            // makes the two unequal and leaves the original at "A".
            Assert.NotSame(table, clone.DataTable);
            Assert.Equal(aggregator, clone);
            clone.DataTable.Rows[0][0] = "B";
            Assert.NotEqual(aggregator, clone);
            Assert.Equal("A", table.Rows[0][0]);
        }

        [Fact]
        public void EmptyAggregators_AreEqual_AndNullIsNoMatch()
        {
            var empty = new DataAggregator(null, null);

            // Two aggregators with no table compare equal. Comparing with null gives false rather
            // than throwing.
            Assert.Equal(empty, (DataAggregator)empty.Clone());
            Assert.False(new DataAggregator(new DataTable(), null).Equals(null));
        }
    }
}
