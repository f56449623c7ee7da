/*
 * Names the cell length, count and separator tags and an editor-state cell; it does not extend
 * ILabelConverter.
 */
namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
    internal interface IMultiCellLabelConverter
    {
        string GetCellLengthTagName();
        string GetCellCountTagName();
        string GetSeparatorTagName();
        string GetEditorStateCellName();
    }
}
