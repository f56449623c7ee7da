// Stand-in for the WPFCommon library: compares two data tables by columns (names, types) and cell values.
using System.Data;

namespace DYMO.WPFCommon.DataSourceClasses
{
    public static class DataTableComparer
    {
        public static bool Compare(DataTable first, DataTable second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }
            if (first == null || second == null)
            {
                return false;
            }
            if (first.Columns.Count != second.Columns.Count || first.Rows.Count != second.Rows.Count)
            {
                return false;
            }
            for (int c = 0; c < first.Columns.Count; c++)
            {
                if (first.Columns[c].ColumnName != second.Columns[c].ColumnName
                    || first.Columns[c].DataType != second.Columns[c].DataType)
                {
                    return false;
                }
            }
            for (int r = 0; r < first.Rows.Count; r++)
            {
                for (int c = 0; c < first.Columns.Count; c++)
                {
                    if (!Equals(first.Rows[r][c], second.Rows[r][c]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
