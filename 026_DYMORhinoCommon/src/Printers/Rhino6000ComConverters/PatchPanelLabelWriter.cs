/*
 * Supplies the patch-panel tag names to the writer chain. The result is a PATCH_PANEL element
 * whose SETTINGS hold DISTANCE, VERTICAL_LINES and PORT_COUNT, and whose CONTENT holds one PORT
 * element per port.
 */
namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
  using DYMO.Common;
  using DYMO.Rhino.Common.Templates;

  internal class PatchPanelLabelWriter : MultiCellLabelWriter, ILabelConverter, IMultiCellLabelConverter
  {
    public PatchPanelLabelWriter(int resX, int resY, string labelName, LabelTemplate template, MeasureUnits units)
        : base(resX, resY, labelName, template, units)
    { }


    public string GetLabelElementName()
    {
      return "PATCH_PANEL";
    }

    public override string GetCellDataTagName()
    {
      return "PORT";
    }

    public string GetCellLengthTagName()
    {
      return "DISTANCE";
    }

    public string GetEditorStateCellName()
    {
      return "Port_";
    }

    public string GetCellCountTagName()
    {
      return "PORT_COUNT";
    }

    public string GetSeparatorTagName()
    {
      return "VERTICAL_LINES";
    }


    public override bool GetHasBarcodeHumanReadable()
    {
      return true;
    }

  }

}
