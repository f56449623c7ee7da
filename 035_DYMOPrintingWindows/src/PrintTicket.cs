/*
 * Scans a print ticket XML string for media-size settings: whether a custom size is chosen, its
 * width and height, and which named tape option is selected. As in DymoPrinterCapability, only the
 * first attribute of each element is compared with known names, and integers are read through
 * XmlHelper.GetIntValue. LabelManagerPrinter uses MediaSizeOption to pick per-model origin
 * offsets, and uses the custom width and height to resize the dev mode paper.
 */
using System.IO;
using System.Xml;

namespace DYMO.Printing.Windows
{
  //
  // Print ticket XML parser
  //
  class PrintTicket
  {
    public enum MediaSize
    {
      PreSized,
      Mm6,
      Mm9,
      Mm12,
      Mm18,
      Mm24,
      Mm41,
      Mm54,
      Unknown = 127
    }

    public PrintTicket(string printTicketXml)
    {
      XmlReaderSettings settings = new XmlReaderSettings()
      {
        DtdProcessing = DtdProcessing.Prohibit,
        XmlResolver = null
      };

      using (XmlReader xmlReader = XmlReader.Create(new StringReader(printTicketXml), settings))
      {
        while (xmlReader.Read())
        {
          if ((xmlReader.NodeType == XmlNodeType.Element) && xmlReader.MoveToFirstAttribute())
          {
            if (!xmlReader.IsDefault)
            {
              switch (xmlReader.Value)
              {
                case "psk:CustomMediaSize":
                  IsCustomMediaSize = true;
                  break;
                case "psk:MediaSizeWidth":
                  MediaSizeWidth = XmlHelper.GetIntValue(xmlReader);
                  break;
                case "psk:MediaSizeHeight":
                  MediaSizeHeight = XmlHelper.GetIntValue(xmlReader);
                  break;
                // Names are compared as literal strings with the prefix included, so only the
                // "ns0000" prefix matches. DZ and plain forms map to the same size, and 41 and 54
                // mm exist only in DZ form.
                case "ns0000:OptionPreSized":
                  MediaSizeOption = MediaSize.PreSized;
                  break;
                case "ns0000:OptionDZ6mm":
                case "ns0000:Option6mm":
                  MediaSizeOption = MediaSize.Mm6;
                  break;
                case "ns0000:OptionDZ9mm":
                case "ns0000:Option9mm":
                  MediaSizeOption = MediaSize.Mm9;
                  break;
                case "ns0000:OptionDZ12mm":
                case "ns0000:Option12mm":
                  MediaSizeOption = MediaSize.Mm12;
                  break;
                case "ns0000:OptionDZ18mm":
                case "ns0000:Option18mm":
                  MediaSizeOption = MediaSize.Mm18;
                  break;
                case "ns0000:OptionDZ24mm":
                case "ns0000:Option24mm":
                  MediaSizeOption = MediaSize.Mm24;
                  break;
                case "ns0000:OptionDZ41mm":
                  MediaSizeOption = MediaSize.Mm41;
                  break;
                case "ns0000:OptionDZ54mm":
                  MediaSizeOption = MediaSize.Mm54;
                  break;
              }
            }
          }
        }
      }
    }

    public bool IsCustomMediaSize { get; }

    public int MediaSizeWidth { get; }

    public int MediaSizeHeight { get; }

    /// <summary>
    /// When the ticket names no recognised option, this stays PreSized, the enum's zero value, not
    /// Unknown.
    /// </summary>
    public MediaSize MediaSizeOption { get; }
  }
}
