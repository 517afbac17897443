using Caltavex.Common.Device;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>
    /// Device control splits a device's instance id into vendor, model and serial and builds the
    /// ids of device groups from them.
    /// </summary>
    public class DevicePortIdTests
    {
        [Fact]
        public void UsbInstanceIdIsSplitAndRebuilt()
        {
            string vendor, model, hardwareId, serial, rest;
            PortId.RestrictedPort port;
            PortId.Extract(@"USB\VID_0781&PID_5567\4C530001231219115374", out vendor, out model, out hardwareId, out serial, out rest, out port);

            Assert.Equal(PortId.RestrictedPort.USB, port);
            Assert.Equal("0781", vendor);
            Assert.Equal("5567", model);
            Assert.Equal(@"USB\VID_0781&PID_5567", hardwareId);
            Assert.Equal("4C530001231219115374", serial);
            Assert.Equal(@"USB\VID_0781&PID_5567\4C530001231219115374", PortId.FormatInstanceId(port, vendor, model, serial));
        }

        [Fact]
        public void UsbIdsAreFourHexDigits()
        {
            Assert.Empty(PortId.Validate(PortId.RestrictedPort.Usb, "0781", "5567", null));
            Assert.Equal(PortId.ValidationFailure.TooLong, PortId.Validate(PortId.RestrictedPort.Usb, "07811", "5567", null)[PortId.ValidationError.Vendor]);
            Assert.Equal(PortId.ValidationFailure.InvalidCharacters, PortId.Validate(PortId.RestrictedPort.Usb, "0781", "55G7", null)[PortId.ValidationError.Model]);
        }
    }
}
