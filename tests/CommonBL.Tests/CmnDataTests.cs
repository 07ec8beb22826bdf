/*
 * xUnit tests of CDXCmnData as returned by GetInstance: the family and vendor strings, the default
 * contract, parsing a return code from text, and look-ups in its device collection. A new events
 * file is made before each test.
 */
using HP.Vision.HW.Devices;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL;
using Xunit;

namespace CommonBL.Tests
{
    public class CmnDataTests
    {
        public CmnDataTests()
        {
            Machine.NewEventsFile();
        }

        [Fact]
        public void CDXCmnData_ReadsFamilyAndVendorFromSmbios()
        {
            Assert.Equal("103C_5336AN", CDXCmnData.GetInstance().FamilyID);
            Assert.Equal("HP", CDXCmnData.GetInstance().BIOSVendor);
        }

        [Fact]
        public void DefaultDataContract_IsAWarningOfTheCommonComponent()
        {
            var contract = CDXCmnData.GetInstance().DefaultDataContract();

            Assert.Equal("DEFAULT", contract.CoreData.TaskName);
            // The code is SCCNNNNNN with severity 7 (Warn), component 02, and 0x088B76 = 559990,
            // giving 702559990.
            Assert.Equal(702000000 + 0x088B76, contract.CoreData.ReturnCode);
            Assert.Equal(802000001, CDXCmnData.GetInstance().ConvertLogReturnCodeToInt("802000001"));
            // Text that is not a number gives -1, not an exception.
            Assert.Equal(-1, CDXCmnData.GetInstance().ConvertLogReturnCodeToInt("Unknown"));
        }

        [Fact]
        public void DeviceLookUps_FindDevicesOfTheCollection()
        {
            var data = CDXCmnData.GetInstance();
            // The collection is set here in full, so the expected indices do not depend on what
            // other tests left in it.
            data.DeviceCollection = new DeviceList
            {
                new DeviceItem { DeviceID = "cam", DeviceInstanceID = "USB\\CAM0" },
                new DeviceItem { DeviceID = "cpu", DeviceInstanceID = "ACPI\\CPU0" },
                new DeviceItem { DeviceID = "CAM", DeviceInstanceID = "USB\\CAM1" }
            };

            // Matching on DeviceID ignores case: "Cam" finds "cam" at 0 and "CAM" at 2, in
            // collection order, and skips "cpu".
            Assert.Equal(new[] { 0, 2 }, data.FindIndicesInDeviceCollection("Cam"));
            // Matching on DeviceInstanceID also ignores case: "usb\cam1" finds "USB\CAM1" at 2,
            // and an ID that is not there gives -1.
            Assert.Equal(2, data.FindIndexInDeviceCollection("usb\\cam1"));
            Assert.Equal(-1, data.FindIndexInDeviceCollection("usb\\cam9"));
        }
    }
}
