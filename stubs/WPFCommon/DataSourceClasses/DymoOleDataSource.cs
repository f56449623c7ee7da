// Stand-in for the WPFCommon library: a data file linked to a label (CSV/TXT delimited text, or an
// Excel workbook read with ExcelDataReader); lists its tables and reads one into a DataTable.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using ExcelDataReader;

namespace DYMO.WPFCommon.DataSourceClasses
{
    [Serializable]
    public class DymoOleDataSource : ICloneable
    {
        private const string TextTableName = "Sheet1";

        public DymoOleDataSource(string name, string fileName, string tableName, string delimiter, bool isFirstLineHeader, int maxRows)
        {
            Name = name;
            FileName = fileName;
            TableName = tableName;
            Delimiter = delimiter;
            IsFirstLineHeader = isFirstLineHeader;
            MaxRows = maxRows;
            DefaultColumnName = "Column";
        }

        public string Name { get; set; }

        public string FileName { get; set; }

        public string TableName { get; set; }

        /// <summary>Field separator of a text file; null or empty finds it from the first line.</summary>
        public string Delimiter { get; set; }

        public bool IsFirstLineHeader { get; set; }

        public int MaxRows { get; set; }

        /// <summary>Column names, numbered from 1, when the first line holds no headers.</summary>
        public string DefaultColumnName { get; set; }

        /// <summary>The file's extension in capitals, without the dot (CSV, TXT, XLS, XLSX).</summary>
        public string FileType
        {
            get { return (Path.GetExtension(FileName) ?? string.Empty).TrimStart('.').ToUpperInvariant(); }
        }

        private bool IsExcel
        {
            get { return FileType == "XLS" || FileType == "XLSX" || FileType == "XLSM"; }
        }

        /// <summary>Both kinds of file may carry a header line.</summary>
        public bool IsHeaderLineSupported
        {
            get { return true; }
        }

        /// <summary>Set by the last read when the file held more rows than MaxRows.</summary>
        public bool IsMaximumSupportedRecordExceeded { get; private set; }

        public List<string> TableNames()
        {
            if (!IsExcel)
            {
                return new List<string> { TextTableName };
            }

            var names = new List<string>();
            ReadWorkbook(reader =>
            {
                do
                {
                    names.Add(reader.Name);
                }
                while (reader.NextResult());
            });
            return names;
        }

        /// <summary>The table named TableName as read now, or null when the file can't be opened (in use).</summary>
        public DataTable GetSourceDataTable()
        {
            List<string[]> rows;
            try
            {
                rows = IsExcel ? ReadExcelRows() : ReadTextRows();
            }
            catch (IOException)
            {
                return null;
            }
            return BuildTable(rows);
        }

        private DataTable BuildTable(List<string[]> rows)
        {
            var table = new DataTable(string.IsNullOrEmpty(TableName) ? TextTableName : TableName);
            int columnCount = rows.Count == 0 ? 0 : rows.Max(r => r.Length);
            string[] header = IsFirstLineHeader && rows.Count > 0 ? rows[0] : null;
            for (int c = 0; c < columnCount; c++)
            {
                string columnName = header != null && c < header.Length && !string.IsNullOrWhiteSpace(header[c])
                    ? header[c].Trim()
                    : (DefaultColumnName ?? "Column") + (c + 1);
                string unique = columnName;
                for (int n = 2; table.Columns.Contains(unique); n++)
                {
                    unique = columnName + n;
                }
                table.Columns.Add(unique, typeof(string));
            }

            int first = header != null ? 1 : 0;
            int dataRows = rows.Count - first;
            IsMaximumSupportedRecordExceeded = MaxRows > 0 && dataRows > MaxRows;
            int take = IsMaximumSupportedRecordExceeded ? MaxRows : dataRows;
            for (int r = first; r < first + take; r++)
            {
                var row = table.NewRow();
                for (int c = 0; c < rows[r].Length; c++)
                {
                    row[c] = rows[r][c];
                }
                table.Rows.Add(row);
            }
            return table;
        }

        private List<string[]> ReadTextRows()
        {
            var lines = new List<string>();
            using (var stream = File.Open(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream, Encoding.UTF8, true))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        lines.Add(line);
                    }
                }
            }

            char separator = FindSeparator(lines.FirstOrDefault() ?? string.Empty);
            return lines.Select(l => SplitLine(l, separator)).ToList();
        }

        private char FindSeparator(string firstLine)
        {
            if (!string.IsNullOrEmpty(Delimiter))
            {
                return Delimiter[0];
            }
            char[] candidates = { '\t', ';', ',', '|' };
            char best = candidates.OrderByDescending(c => firstLine.Count(ch => ch == c)).First();
            return firstLine.IndexOf(best) >= 0 ? best : ',';
        }

        /// <summary>Splits one delimited line; double quotes enclose fields, "" inside them is a quote.</summary>
        private static string[] SplitLine(string line, char separator)
        {
            var fields = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        current.Append('"');
                        i++;
                    }
                    else if (ch == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        current.Append(ch);
                    }
                }
                else if (ch == '"')
                {
                    quoted = true;
                }
                else if (ch == separator)
                {
                    fields.Add(current.ToString());
                    current.Clear();
                }
                else
                {
                    current.Append(ch);
                }
            }
            fields.Add(current.ToString());
            return fields.ToArray();
        }

        private List<string[]> ReadExcelRows()
        {
            var rows = new List<string[]>();
            ReadWorkbook(reader =>
            {
                bool found = string.IsNullOrEmpty(TableName) || reader.Name == TableName;
                while (!found && reader.NextResult())
                {
                    found = reader.Name == TableName;
                }
                if (!found)
                {
                    throw new ArgumentException("The workbook has no sheet named " + TableName);
                }
                while (reader.Read())
                {
                    var values = new string[reader.FieldCount];
                    for (int c = 0; c < reader.FieldCount; c++)
                    {
                        values[c] = Convert.ToString(reader.GetValue(c), System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;
                    }
                    if (values.Any(v => v.Length > 0))
                    {
                        rows.Add(values);
                    }
                }
            });
            return rows;
        }

        /// <summary>
        /// Reads the workbook; a file the reader can't read is reported as the data source it stands in for does,
        /// with an InvalidOperationException.
        /// </summary>
        private void ReadWorkbook(Action<IExcelDataReader> read)
        {
            try
            {
                using (var stream = File.Open(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = CreateExcelReader(stream))
                {
                    read(reader);
                }
            }
            catch (ExcelDataReader.Exceptions.ExcelReaderException ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        private static IExcelDataReader CreateExcelReader(Stream stream)
        {
#if !NETFRAMEWORK
            // .NET Framework has the code pages built in
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
#endif
            return ExcelReaderFactory.CreateReader(stream);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            var other = obj as DymoOleDataSource;
            return other != null
                   && string.Equals(FileName, other.FileName, StringComparison.OrdinalIgnoreCase)
                   && TableName == other.TableName
                   && IsFirstLineHeader == other.IsFirstLineHeader;
        }

        public override int GetHashCode()
        {
            return (FileName ?? string.Empty).ToUpperInvariant().GetHashCode();
        }
    }
}
