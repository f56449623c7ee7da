/*
 * Internal contract giving a converter's label element name and cell data tag name.
 */
namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
    internal interface ILabelConverter
    {
        string GetLabelElementName();
        string GetCellDataTagName();
    }
}
