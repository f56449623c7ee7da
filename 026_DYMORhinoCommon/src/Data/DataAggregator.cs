/*
 * Pairs a DataTable with a DymoOleDataSource link, either of which may be null, and gives the pair
 * deep copying and value equality. Clone copies the table with DataTable.Copy and the link through
 * the link's own Clone. Equals compares links with their Equals and tables with
 * DataTableComparer.Compare, and picks which comparisons to run from which of this instance's two
 * members are present.
 */
using System;
using System.Data;
using DYMO.Common;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino.Common.Data
{
    public class DataAggregator : ICloneable
    {
        public DataAggregator(DataTable table, DymoOleDataSource linkSource)
        {
            DataTable = table;
            LinkSource = linkSource;
        }

        public DataTable DataTable { get; private set; }

        public DymoOleDataSource LinkSource { get; private set; }

        /// <summary>
        /// A null member stays null in the copy. The link's clone is cast with as, so a Clone
        /// result of any other type becomes a null link.
        /// </summary>
        public object Clone()
        {
            if (LinkSource == null && DataTable == null)
            {
                return new DataAggregator(null, null);
            }

            if (DataTable != null && LinkSource == null)
            {
                return new DataAggregator(DataTable.Copy(), null);
            }
            
            return new DataAggregator(DataTable == null ? null : DataTable.Copy(), LinkSource.Clone() as DymoOleDataSource);
        }

        public override bool Equals(object obj)
        {
            DataAggregator dataAggregator = obj as DataAggregator;
            if( dataAggregator == null )
            {
                return false;
            }

            bool result = false;
            // The cases follow this instance's members. With both set, the links and the tables
            // must both be equal. With only the table, the other link must be null and the tables
            // equal. With only the link, the other table must be null and the links equal. With
            // neither, the other must have neither.
            if( LinkSource != null && DataTable != null )
            {
                if( LinkSource.Equals( dataAggregator.LinkSource) )
                {
                    result = DataTableComparer.Compare( DataTable, dataAggregator.DataTable);
                }
            }
            else if( LinkSource == null && DataTable != null )
            {
                if( dataAggregator.LinkSource == null )
                {
                    result = DataTableComparer.Compare( DataTable, dataAggregator.DataTable );
                }
                else
                {
                    result = false;
                }
            }
            else if( LinkSource != null && DataTable == null )
            {
                if (dataAggregator.DataTable != null)
                {
                    result = false;
                }
                else
                {
                    result = LinkSource.Equals( dataAggregator.LinkSource );
                }
            }
            else
            {
                result = dataAggregator.LinkSource == null && dataAggregator.DataTable == null;
            }

            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
