/*
 * Reads a printer's capabilities for a given print ticket and keeps six integer page values:
 * origin, extent and resolution. The constructor gets the capabilities XML from
 * PrintCapabilitiesHelper and walks every element. When an element's first attribute names a known
 * psk keyword, it reads the integer that follows through XmlHelper.GetIntValue.
 * LabelManagerPrinter.GetOriginOffset uses the extents and ResolutionX to centre a bitmap.
 */
using DYMO.Printer.Windows.Base;
using DYMO.Printer.Windows.Base.PrintTicketApi;
using System.IO;
using System.Xml;

namespace DYMO.Printing.Windows
{
  class DymoPrinterCapability
  {
    public DymoPrinterCapability(string printTicketXml, string printerName)
    {
      string printCapabilitiesXml = PrintCapabilitiesHelper.Get(printerName, printTicketXml);

      // With DTDs prohibited, the reader throws on a DTD instead of processing it, and the null
      // resolver stops it from loading anything external.
      XmlReaderSettings settings = new XmlReaderSettings()
      {
        DtdProcessing = DtdProcessing.Prohibit,
        XmlResolver = null
      };

      using (XmlReader xmlReader = XmlReader.Create(new StringReader(printCapabilitiesXml), settings))
      {
        while (xmlReader.Read())
        {
          if ((xmlReader.NodeType == XmlNodeType.Element) && xmlReader.MoveToFirstAttribute())
          {
            if (!xmlReader.IsDefault)
            {
              switch (xmlReader.Value)
              {
                case "psk:OriginHeight":
                  OriginHeight = XmlHelper.GetIntValue(xmlReader);
                  break;
                case "psk:OriginWidth":
                  OriginWidth = XmlHelper.GetIntValue(xmlReader);
                  break;
                case "psk:ExtentHeight":
                  ExtentHeight = XmlHelper.GetIntValue(xmlReader);
                  break;
                case "psk:ExtentWidth":
                  ExtentWidth = XmlHelper.GetIntValue(xmlReader);
                  break;
                case "psk:ResolutionX":
                  ResolutionX = XmlHelper.GetIntValue(xmlReader);
                  break;
                case "psk:ResolutionY":
                  ResolutionY = XmlHelper.GetIntValue(xmlReader);
                  break;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Each value stays -1 when its keyword is absent or GetIntValue fails; if a keyword repeats,
    /// the last value read wins.
    /// </summary>
    public int OriginHeight { get; } = -1;

    public int OriginWidth { get; } = -1;

    public int ExtentHeight { get; } = -1;

    public int ExtentWidth { get; } = -1;

    public int ResolutionX { get; } = -1;

    public int ResolutionY { get; } = -1;
  }
}
