/*
 * Holds tabular label data as typed columns and rows that convert to and from a
 * System.Data.DataTable and serialize to XML. LabelDataTable owns a LabelDataTableRowCollection
 * whose LabelDataTableColumnCollection is shared by reference with the rows built from it. Each
 * LabelDataTableRow keeps its values in a dictionary keyed by column name and finds columns by
 * their ColumnIndex. Values set through a row's indexers must match the column type exactly or be
 * DBNull. The XML nests the column definitions inside the row collection element, followed by one
 * element per row holding each value as text with its index and universal type name, and reading
 * rebuilds the columns before the rows bind to them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;

namespace DYMO.Rhino.Common.Data
{
    [Serializable]
    public class LabelDataTable
    {
        public LabelDataTable()
        {
            Rows = new LabelDataTableRowCollection();
        }

        /// <summary>
        /// Columns is not serialized separately because the row collection writes it. The property
        /// forwards to Rows.Columns, so replacing it also changes the collection that later rows
        /// are built with.
        /// </summary>
        [XmlIgnore]
        public LabelDataTableColumnCollection Columns
        {
            get { return Rows.Columns; }
            set { Rows.Columns = value; }
        }

        [XmlElement("LabelDataTableRowCollection")]
        public LabelDataTableRowCollection Rows { get; set; }

        /// <summary>
        /// Equality rests entirely on the row collections, which also compare their columns.
        /// </summary>
        public override bool Equals(object obj)
        {
            LabelDataTable table = obj as LabelDataTable;
            if (table == null)
            {
                return false;
            }

            bool result = false;
            if (this.Rows.Equals(table.Rows))
            {
                result = true;
            }

            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The getter builds a new DataTable on every call, so edits to the returned table do not
        /// reach this object and must be written back through the setter.
        /// </summary>
        [XmlIgnore]
        public DataTable DataTable
        {
            get
            {
                DataTable dt = new DataTable();
                // Columns are added in list order, and each row's ObjectValues uses that same
                // order, so cell positions line up with DataColumn positions.
                foreach (LabelDataTableColumn col in Columns)
                {
                    DataColumn dc = new DataColumn(col.Name, col.ColumnValueType);
                    dt.Columns.Add(dc);
                }
                foreach (LabelDataTableRow row in Rows)
                {
                    dt.Rows.Add(row.ObjectValues);
                }
                return dt;
            }
            // The setter clears and refills the existing column collection object in place, so the
            // row collection and new rows keep pointing at the same instance.
            set
            {
                LabelDataTable table = this;

                table.Columns.Clear();
                foreach (DataColumn dc in value.Columns)
                {
                    LabelDataTableColumn col = new LabelDataTableColumn(dc.ColumnName, dc.DataType);
                    // AddToEnd renumbers ColumnIndex from 0 in DataTable column order, and the row
                    // indexer relies on this when ObjectValues assigns by position.
                    table.Columns.AddToEnd(col);
                }
                table.Rows.Clear();
                foreach (DataRow dr in value.Rows)
                {
                    LabelDataTableRow row = new Data.LabelDataTableRow(table.Columns);
                    // Each cell goes through the row's type check. A cell whose runtime type
                    // differs from its column's DataType, other than DBNull, throws
                    // ArgumentException partway through, and the rows added before it stay in
                    // place.
                    row.ObjectValues = dr.ItemArray;
                    table.Rows.Add(row);
                }
            }
        }
    }

    /// <summary>
    /// Represents the structure of a single column in a LabelDataTable. Includes 
    /// the name of the column, its index, and the type of value it stores.
    /// Is IXMLSerializable.
    /// </summary>
    public class LabelDataTableColumn : IXmlSerializable
    {
        /// <summary>
        /// Element and attribute names for the XML form; ReadXml and WriteXml must agree on them.
        /// </summary>
        private const string COLUMN = "LabelDataTableColumn";
        private const string NAME = "Name";
        private const string TYPE = "Type";
        private const string INDEX = "ColumnIndex";

        public LabelDataTableColumn(string name, Type valueType)
        {
            Name = name;
            ColumnValueType = valueType;
        }

        /// <summary>
        /// private constructor used for serialization
        /// </summary>
        private LabelDataTableColumn()
        {
        }

        public string Name { get; set; }
        public int ColumnIndex { get; set; }
        [XmlIgnore]
        public Type ColumnValueType { get; set; }

        public override bool Equals(object obj)
        {
            LabelDataTableColumn column = obj as LabelDataTableColumn;
            if (column == null)
            {
                return false;
            }

            bool result = false;
            if (this.Name.Equals(column.Name))
            {
                // Columns match only when name, ColumnIndex and value type all agree, so the same
                // column at another position is unequal.
                if (this.ColumnIndex.Equals(column.ColumnIndex) && this.ColumnValueType.Equals(column.ColumnValueType))
                {
                    result = true;
                }
            }

            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region IXmlSerializable Members


        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the reader on the column element. It reads the Name, ColumnIndex and Type
        /// attributes and maps the universal type name back to a Type with UniversalType.ToWinType.
        /// ReadElementString then consumes the element and moves the reader past it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToAttribute(NAME);
            Name = reader.Value;

            reader.MoveToAttribute(INDEX);
            ColumnIndex = int.Parse(reader.Value);

            reader.MoveToAttribute(TYPE);
            string universalType = reader.Value;
            ColumnValueType = UniversalType.ToWinType(universalType);

            reader.ReadElementString(COLUMN);
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(COLUMN);

            writer.WriteAttributeString(NAME, Name);

            writer.WriteAttributeString(INDEX, ColumnIndex.ToString());

            // The type is stored as its short Type.Name passed through UniversalType.ToUniversal,
            // the same form that ReadXml feeds to ToWinType.
            writer.WriteAttributeString(TYPE, UniversalType.ToUniversal(ColumnValueType.Name));

            writer.WriteEndElement();
        }

        #endregion
    }

    [Serializable]
    public class LabelDataTableColumnCollection : List<LabelDataTableColumn>, IXmlSerializable
    {
        private const string NAME = "LabelDataTableColumnCollection";

        /// <summary>
        /// Adds the given column to the end of the list. Also sets its
        /// ColumnIndex property to the value of the current Count for
        /// the collection.
        /// </summary>
        public void AddToEnd(LabelDataTableColumn column)
        {
            // The index is taken before Add, so the first column gets 0 and a column appended to a
            // list of three gets 3.
            column.ColumnIndex = this.Count;
            this.Add(column);
        }

        /// <summary>
        /// Creates a new LabelDataTableColumn with the given properties
        /// and adds it to the end of the current list. Also sets its
        /// ColumnIndex property to the value of the current Count for
        /// the collection.
        /// </summary>
        public void AddToEnd(string columnName, Type columnValueType)
        {
            this.AddToEnd(new LabelDataTableColumn(columnName, columnValueType));
        }

        /// <summary>
        /// Creates a new LabelDataTableColumn with the given properties
        /// and adds it to the end of the current list. Also sets its
        /// ColumnIndex property to the value of the current Count for
        /// the collection.
        /// </summary>
        public void AddToEnd<T>(string columnName)
        {
            AddToEnd(columnName, typeof(T));
        }

        /// <summary>
        /// Returns the first column in the collection with the given name. Returns
        /// null if no such column exists.
        /// </summary>
        public LabelDataTableColumn GetColumn(string columnName)
        {
            // Names are compared with string.Equals, which is case-sensitive and ordinal. Returns
            // null when no name matches.
            return this.Find(delegate(LabelDataTableColumn c) { return c.Name.Equals(columnName); });
        }

        /// <summary>
        /// Returns the first colum in the collection with the given ColumnIndex value.
        /// </summary>
        public LabelDataTableColumn GetColumn(int columnIndex)
        {
            // Searches by the stored ColumnIndex, not by list position, and returns null when no
            // column has that index.
            return this.Find(delegate(LabelDataTableColumn c) { return c.ColumnIndex == columnIndex; });
        }

        /// <summary>
        /// Columns are matched by name rather than position. Each column here must equal the first
        /// column of the same name in the other collection, and a missing name yields null, which
        /// fails Equals. Example: {A at 0, B at 1} equals a collection that lists B at 1 before A
        /// at 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            LabelDataTableColumnCollection columns = obj as LabelDataTableColumnCollection;
            if (columns == null)
            {
                return false;
            }

            bool result = false;
            if (this.Count == columns.Count)
            {
                result = true;
                try
                {
                    foreach (LabelDataTableColumn col in this)
                    {
                        if (!col.Equals(columns.GetColumn(col.Name)))
                        {
                            result = false;
                            break;
                        }

                    }
                }
                catch (ArgumentNullException)
                {
                    result = false;
                }
            }

            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the wrapper element and returns at once if it is empty; otherwise it deserializes
        /// each child element as a column until the closing tag. AddToEnd overwrites each
        /// ColumnIndex read from the XML with the column's position, so indices come out as 0, 1, 2
        /// in document order whatever the attributes held.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement(NAME);
            if (isEmpty)
            {
                return;
            }

            while (reader.IsStartElement())
            {
                XmlSerializer xs = new XmlSerializer(typeof(LabelDataTableColumn));
                LabelDataTableColumn ldtc = (LabelDataTableColumn)xs.Deserialize(reader);
                AddToEnd(ldtc);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the child column elements; the enclosing LabelDataTableColumnCollection
        /// element comes from the XmlSerializer that serializes this collection.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (LabelDataTableColumn col in this)
            {
                col.WriteXml(writer);
            }
        }

        #endregion
    }

    public class LabelDataTableRow
    {
        /// <summary>
        /// The column collection this row belongs to, normally the row collection's shared instance
        /// passed in at construction.
        /// </summary>
        private LabelDataTableColumnCollection _columns;
        private const string ROW = "LabelDataTableRow";
        private const string VALUE = "Value";
        private const string INDEX = "ColumnIndex";
        private const string TYPE = "Type";

        public LabelDataTableRow(LabelDataTableColumnCollection columns)
        {
            Columns = columns;
        }

        /// <summary>
        /// Private constructor used for serialization purposes.
        /// </summary>
        private LabelDataTableRow()
        {
        }

        /// <summary>
        /// Setting Columns resets Values to one null entry per column name, which discards every
        /// value held before. Columns that share a name share one entry.
        /// </summary>
        public LabelDataTableColumnCollection Columns
        {
            get { return _columns; }
            set
            {
                _columns = value;
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (LabelDataTableColumn col in _columns)
                {
                    dict[col.Name] = null;
                }
                Values = dict;
            }
        }

        private Dictionary<string, object> Values { get; set; }

        /// <summary>
        /// Finds the column by its ColumnIndex and then uses the column's name as the key, so the
        /// int and string indexers reach the same dictionary entry.
        /// </summary>
        public object this[int index]
        {
            get
            {
                return Values[Columns.GetColumn(index).Name];
            }
            set
            {
                LabelDataTableColumn col = Columns.GetColumn(index);
                if (ValidValue(value, col))
                {
                    Values[col.Name] = value;
                }
            }
        }

        public object this[string columnName]
        {
            get
            {
                // Reads the dictionary directly, so an unknown name throws KeyNotFoundException.
                return Values[columnName];
            }
            set
            {
                LabelDataTableColumn col = Columns.GetColumn(columnName);
                // The type check runs first, and the value is stored only if it passes.
                if (ValidValue(value, col))
                {
                    Values[columnName] = value;
                }
            }
        }

        /// <summary>
        /// Accepts a value whose runtime type is exactly the column's type, or DBNull.Value. Any
        /// other value throws ArgumentException rather than returning false, so callers never get
        /// false. Because the match is exact, an int in a long column or an instance of a subclass
        /// is refused. The value must be non-null, since its GetType is called.
        /// </summary>
        private bool ValidValue(object value, LabelDataTableColumn col)
        {
            bool result = true;
            if (!value.GetType().Equals(col.ColumnValueType)
                && value != DBNull.Value)
            {
                throw new ArgumentException(string.Format("The value for column {0} is the wrong type. {1} was received, {2} was expected",
                    col.Name, value.GetType().ToString(), col.ColumnValueType.ToString()));
            }

            return result;
        }

        public override bool Equals(object obj)
        {
            LabelDataTableRow row = obj as LabelDataTableRow;
            if (row == null)
            {
                return false;
            }

            bool result = false;
            // Rows match when their column collections are equal, they hold the same number of
            // values, and each value equals the other row's value under the same key. Values are
            // compared with object.Equals, so two nulls count as equal.
            if (this.Columns.Equals(row.Columns) && this.Values.Count == row.Values.Count)
            {
                result = true;
                try
                {
                    foreach (string key in Values.Keys)
                    {
                        if (!object.Equals(Values[key], row.Values[key]))
                        {
                            result = false;
                            break;
                        }
                    }
                }
                catch (ArgumentNullException)
                {
                    result = false;
                }
            }

            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region IXmlSerializable Members

        /// <summary>
        /// The row collection calls this after setting Columns. For each Value element it reads the
        /// ColumnIndex, Value and Type attributes, converts the text with
        /// UniversalType.ValueFromString, and stores the result under the name of the column with
        /// that index. The value goes straight into the dictionary and skips the indexer's type
        /// check.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement(ROW);

            while (reader.IsStartElement(VALUE))
            {
                reader.MoveToAttribute(INDEX);
                int index = int.Parse(reader.Value);

                reader.MoveToAttribute(VALUE);
                string universalValue = reader.Value;

                reader.MoveToAttribute(TYPE);
                string universalType = reader.Value;

                // The attributes must be read before this call, because ReadElementString advances
                // the reader past the element.
                reader.ReadElementString(VALUE);

                object value = UniversalType.ValueFromString(universalType, universalValue);
                LabelDataTableColumn column = Columns.GetColumn(index);
                Values[column.Name] = value;
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ROW);
            foreach (LabelDataTableColumn col in Columns)
            {
                writer.WriteStartElement(VALUE);
                writer.WriteAttributeString(INDEX, col.ColumnIndex.ToString());
                // Convert.ToString turns a null value into an empty string and other values into
                // their default text, which ValueFromString must parse back.
                writer.WriteAttributeString(VALUE, Convert.ToString(Values[col.Name]));
                writer.WriteAttributeString(TYPE, UniversalType.ToUniversal(col.ColumnValueType.Name));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// The getter lists values in Columns list order. The setter assigns element i to the
        /// column whose ColumnIndex is i through the checked indexer. Example: with columns Name
        /// (string, index 0) and Qty (int, index 1), {"A", 3} sets Name to "A" and Qty to 3, while
        /// {"A", 3L} throws on Qty.
        /// </summary>
        public object[] ObjectValues
        {
            get
            {
                List<object> values = new List<object>();
                foreach (LabelDataTableColumn column in Columns)
                {
                    values.Add(this[column.Name]);
                }
                return values.ToArray();
            }
            set
            {
                for (int i = 0; i < value.Length; i++)
                {
                    this[i] = value[i];
                }
            }
        }

    }

    public class LabelDataTableRowCollection : List<LabelDataTableRow>, IXmlSerializable
    {
        private const string NAME = "LabelDataTableRowCollection";

        /// <summary>
        /// Creates a new instance of LabelDataTableRowCollection.
        /// Creates a new blank LabelDataTableColumnCollection.
        /// </summary>
        public LabelDataTableRowCollection()
        {
            Columns = new LabelDataTableColumnCollection();
        }

        /// <summary>
        /// Adds a new row to the collection using the most recent version of the 
        /// Columns property.
        /// </summary>
        /// <returns>Returns the newly added row to the collection.</returns>
        public LabelDataTableRow AddRow()
        {
            // The new row holds a reference to the current Columns object. If the Columns property
            // is later replaced, this row keeps the old collection.
            LabelDataTableRow newRow = new LabelDataTableRow(this.Columns);
            this.Add(newRow);
            return newRow;
        }
        public LabelDataTableColumnCollection Columns { get; set; }

        public override bool Equals(object obj)
        {
            LabelDataTableRowCollection rows = obj as LabelDataTableRowCollection;
            if (rows == null)
            {
                return false;
            }

            bool result = false;
            // Rows are compared pairwise in list order, so the same rows in a different order are
            // unequal.
            if (this.Count == rows.Count && this.Columns.Equals(rows.Columns))
            {
                result = true;
                for (int i = 0; i < Count; i++)
                {
                    if (!this[i].Equals(rows[i]))
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region IXmlSerializable Members


        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the reader on the row collection element. The first child is deserialized as the
        /// column collection and replaces Columns. Only then is each remaining child read as a row,
        /// so every new row binds to the columns just read.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement(NAME);
            XmlSerializer xs = new XmlSerializer( Columns.GetType());
            Columns = (LabelDataTableColumnCollection)xs.Deserialize( reader );
            while (reader.IsStartElement())
            {
                LabelDataTableRow row = AddRow();
                row.ReadXml(reader);
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer xs = new XmlSerializer(Columns.GetType());
            XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps XmlSerializer from adding its
            // default xsi and xsd namespace declarations to the column collection element.
            xmlns.Add(string.Empty,string.Empty);
            xs.Serialize(writer, Columns, xmlns);

            foreach (LabelDataTableRow row in this)
            {
                row.WriteXml(writer);
            }
        }


        #endregion
    }
}
