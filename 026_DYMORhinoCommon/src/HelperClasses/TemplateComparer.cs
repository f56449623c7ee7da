/*
 * Orders LabelTemplate objects for a grid view by comparing the string each stores under
 * PropertyName in its Properties, reversing the comparison when Direction is descending.
 */
using System.Collections;
using System.ComponentModel;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.Rhino.Common.HelperClasses
{
    public class TemplateComparer : IComparer, IGridViewComparer
    {
        public ListSortDirection Direction { get; set; }

        public string PropertyName { get; set; }

        /// <summary>
        /// A null first property value throws, while a null second value sorts first in ascending
        /// order. CompareTo uses the current culture's rules.
        /// </summary>
        public virtual int Compare(object x, object y)
        {
            string str1 = (x as LabelTemplate).Properties[PropertyName];
            string str2 = (y as LabelTemplate).Properties[PropertyName];
            return Direction == ListSortDirection.Ascending ? str1.CompareTo(str2) : str2.CompareTo(str1);
        }
    }
}
