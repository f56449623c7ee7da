/*
 * Checks that HardwareIdParser turns a USB hardware ID into a vendor number, a product number and
 * a serial string, and returns true only when it can read them. The vendor and product are read as
 * hexadecimal. A null ID, a missing vendor or a bad hex digit makes it return false.
 */
using DYMO.Printer.Windows.Base.Usb;
using Xunit;

namespace Rhino.Tests.WindowsPrinting
{
    // The printer list names a printer by the vendor, product and serial in its USB instance path.
    public class HardwareIdParserTests
    {
        [Fact]
        public void UsbInstancePathGivesVendorProductAndSerial()
        {
            // The serial is the text after the last backslash, kept as a string, so its leading
            // zero survives.
            Assert.True(HardwareIdParser.ExtractVidAndPidFromHardwareId(@"USB\VID_0922&PID_1001\04070518240", out var vid, out var pid, out var serial));

            Assert.Equal(0x0922, vid);
            Assert.Equal(0x1001, pid);
            Assert.Equal("04070518240", serial);
        }

        [Theory]
        [InlineData(null)]
        [InlineData(@"USB\PID_1001\04070518240")]      // no vendor
        public void IncompletePathIsRefused(string hardwareId)
        {
            // Both the null ID and the ID without a vendor must return false and leave vendor and
            // product at zero.
            Assert.False(HardwareIdParser.ExtractVidAndPidFromHardwareId(hardwareId, out var vid, out var pid, out _));
            Assert.Equal(0, vid);
            Assert.Equal(0, pid);
        }

        [Fact]
        public void IdsAreReadAsHexInAnyCase()
        {
            // Lower-case prefixes and hex letters parse the same as upper case, so 00ab gives
            // 0xAB, which is 171.
            Assert.True(HardwareIdParser.ExtractVidAndPidFromHardwareId(@"usb\vid_0922&pid_00ab\X1", out var vid, out var pid, out _));
            Assert.Equal(0x0922, vid);
            Assert.Equal(0x00AB, pid);

            // A non-hex digit such as G must fail the whole parse rather than yield a partial
            // number.
            Assert.False(HardwareIdParser.ExtractVidAndPidFromHardwareId(@"USB\VID_09G2&PID_1001\X1", out _, out _, out _));
        }
    }
}
