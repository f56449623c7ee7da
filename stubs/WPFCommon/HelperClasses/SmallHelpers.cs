// Stand-in for the WPFCommon library: small helper contracts named by the program's code.
using System.ComponentModel;

namespace DYMO.WPFCommon.HelperClasses
{
    /// <summary>A comparer a grid view's column header sorts with: the property compared and the direction.</summary>
    public interface IGridViewComparer
    {
        ListSortDirection Direction { get; set; }

        string PropertyName { get; set; }
    }

    /// <summary>Base of descriptors of an item of type T (the program derives its own, e.g. print descriptors).</summary>
    public class ItemDescriptor<T>
    {
    }
}
