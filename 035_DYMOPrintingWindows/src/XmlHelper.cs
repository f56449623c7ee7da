using System.Globalization;
using System.Xml;

namespace DYMO.Printing.Windows
{
  //
  // Xml helper methods
  //
  public static class XmlHelper
  {
    //
    // Extract int value from xml node
    //
    public static int GetIntValue(this XmlReader reader)
    {
      // Read value element
      if (!reader.Read()) return -1;

      // Check element
      if (!reader.MoveToFirstAttribute())
        return -1;
      if (reader.Value != "xsd:integer")
        return -1;

      // Read int value
      if (!reader.Read() || !int.TryParse(reader.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int value))
        return -1;

      return value;
    }
  }
}
