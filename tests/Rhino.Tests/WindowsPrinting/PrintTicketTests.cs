/*
 * Builds minimal print ticket XML by hand and checks how PrintTicket reads its PageMediaSize
 * feature. The selected option name maps to a MediaSize value, and width and height come from the
 * option's scored properties. A custom size option is flagged. A value that is not typed as an
 * integer, or does not parse as one, reads as -1. A ticket that carries a DOCTYPE must be rejected
 * with an XmlException.
 */
using System.Xml;
using DYMO.Printing.Windows;
using Xunit;

namespace Rhino.Tests.WindowsPrinting
{
    // The label manager printers take the tape width and custom page size from the job's print ticket.
    public class PrintTicketTests
    {
        /// <summary>
        /// Declares the namespace prefixes that the option names and xsi:type values below depend
        /// on; the tape options use ns0000.
        /// </summary>
        private const string Head =
            "<psf:PrintTicket xmlns:psf=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework\" " +
            "xmlns:psk=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords\" " +
            "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" " +
            "xmlns:ns0000=\"http://schemas.dymo.com/printing\" version=\"1\">";

        /// <summary>
        /// Only the option name and the width's text and type vary. Height stays fixed at 12000, so
        /// tests can tell that width and height are read separately.
        /// </summary>
        private static string Ticket(string option, string width = "54000", string widthType = "xsd:integer") =>
            Head +
            "<psf:Feature name=\"psk:PageMediaSize\">" +
            $"<psf:Option name=\"{option}\">" +
            $"<psf:ScoredProperty name=\"psk:MediaSizeWidth\"><psf:Value xsi:type=\"{widthType}\">{width}</psf:Value></psf:ScoredProperty>" +
            "<psf:ScoredProperty name=\"psk:MediaSizeHeight\"><psf:Value xsi:type=\"xsd:integer\">12000</psf:Value></psf:ScoredProperty>" +
            "</psf:Option></psf:Feature></psf:PrintTicket>";

        [Fact]
        public void TicketGivesTapeOptionAndPageSize()
        {
            var ticket = new PrintTicket(Ticket("ns0000:OptionDZ12mm"));

            Assert.Equal(PrintTicket.MediaSize.Mm12, ticket.MediaSizeOption);
            Assert.Equal(54000, ticket.MediaSizeWidth);
            Assert.Equal(12000, ticket.MediaSizeHeight);
            Assert.False(ticket.IsCustomMediaSize);
        }

        [Theory]
        [InlineData("ns0000:Option6mm", "Mm6")]
        [InlineData("ns0000:OptionDZ6mm", "Mm6")]
        public void BothTapeOptionNamesGiveTheSameWidth(string option, string expected)
        {
            // The option name with DZ and the one without must give the same enum value, which is
            // compared by its name.
            var ticket = new PrintTicket(Ticket(option));

            Assert.Equal(expected, ticket.MediaSizeOption.ToString());
        }

        [Fact]
        public void CustomMediaSizeIsMarked()
        {
            Assert.True(new PrintTicket(Ticket("psk:CustomMediaSize")).IsCustomMediaSize);
        }

        [Theory]
        [InlineData("54000", "xsd:string")]   // not typed as an integer
        [InlineData("wide", "xsd:integer")]   // not a number
        public void SizeThatIsNoIntegerReadsAsMinusOne(string width, string type)
        {
            // An xsd:string type and unparsable text both give -1, so -1 marks a width that could
            // not be read.
            Assert.Equal(-1, new PrintTicket(Ticket("ns0000:Option12mm", width, type)).MediaSizeWidth);
        }

        [Fact]
        public void TicketWithDocumentTypeIsRefused()
        {
            // The DOCTYPE alone must make the constructor throw, even though a valid ticket
            // follows it.
            var xml = "<?xml version=\"1.0\"?><!DOCTYPE t [<!ENTITY e \"x\">]>" + Ticket("ns0000:Option12mm");

            Assert.Throws<XmlException>(() => new PrintTicket(xml));
        }
    }
}
