/*
 * Checks that fail ids and warranty ids decode back to what was encoded, and that a one-character
 * change makes an id invalid. It also checks that result events reach the log with the expected
 * fields. The serial number, born-on date and family are not passed in. They are read from the
 * SMBIOS and Fusion data files that Machine writes and points the environment at. Event tests read
 * the per-test events file or a redirected log file. Tests that swap a shared setting for one case
 * restore it in a finally block, because tests run one at a time against process-wide state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using HP.Vision.HW.Devices;
using HP.Vision.Models.CDX;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities;
using Newtonsoft.Json;
using Xunit;

namespace CommonBL.Tests
{
    public class IdTests
    {
        /// <summary>
        /// Touching Machine first runs its static constructor, which writes the data files and sets
        /// the environment. xUnit builds a new instance per test, so every test gets its own events
        /// path, and that file does not exist until an event is written.
        /// </summary>
        private readonly string events = Machine.NewEventsFile();
        /// <summary>
        /// The date carries seconds so that the decoded TestDate can be compared exactly, down to
        /// the 30 seconds.
        /// </summary>
        private static readonly DateTime TestDate = new DateTime(2026, 12, 10, 13, 45, 30);

        /// <summary>
        /// Wraps one response named "Camera Connectivity Test" into a result for an empty
        /// DeviceItem with no solutions. The response uses resultCode as its result code and
        /// TestDate as both its start and end.
        /// </summary>
        private static BaseDiagnosticResult Result(int resultCode)
        {
            var response = new TaskResponse("Camera Connectivity Test", "", "", TestDate, TestDate, Guid.NewGuid(), "1.0", 0, resultCode, SolutionType.Undefined);
            return new BaseDiagnosticResult(new Dictionary<TaskResponse, List<ISolution>> { { response, new List<ISolution>() } }, new DeviceItem());
        }

        [Fact]
        public async Task SoftwareFailId_DecodesBackToItsParts()
        {
            // The serial and born-on date are passed explicitly here, unlike
            // GenerateSoftwareFailIds, which reads them from the machine.
            string failId = FailIdHelper.GenerateSoftwareFailId("5CD4321XYZ", "01Z005", TestDate, new DateTime(2024, 3, 15));

            var decoded = JsonConvert.DeserializeObject<DecodedInformation>(await new FailIdHelper(failId).DecodeSoftwareFailIdAsync(failId));

            Assert.Matches("^([0-9A-HJ-NP-X]{6}-){4}[0-9A-HJ-NP-X]{3}530$", failId);
            // A lower-case z in the fail code gives the same id, so the fail code's case does not
            // matter on input.
            Assert.Equal(failId, FailIdHelper.GenerateSoftwareFailId("5CD4321XYZ", "01z005", TestDate, new DateTime(2024, 3, 15)));
            Assert.Equal("5CD4321XYZ", decoded.SerialNumber);
            Assert.Equal("01Z005", decoded.Failcode);
            Assert.Equal(TestDate, decoded.TestDate);
            Assert.Equal(new DateTime(2024, 3, 15), decoded.WarrantyStartDate);
        }

        [Fact]
        public async Task SoftwareFailId_WithOneCharacterChanged_IsNotValidAndDecodesToNothing()
        {
            string failId = FailIdHelper.GenerateSoftwareFailId("5CD4321XYZ", "01ZABC", TestDate, new DateTime(2024, 3, 15));
            // Swaps the fourth character for A or B, whichever differs, so the id changes by
            // exactly one symbol inside its first group.
            string changed = failId.Substring(0, 3) + (failId[3] == 'A' ? 'B' : 'A') + failId.Substring(4);
            var helper = new FailIdHelper(changed);

            // The helper is built on the changed id, yet validity is judged by the argument, so
            // the untouched id still passes.
            Assert.True(helper.IsValidSoftwareFailId(failId));
            Assert.False(helper.IsValidSoftwareFailId(changed));
            // An invalid id decodes to an empty string rather than JSON, so callers must check for
            // empty before deserializing.
            Assert.Equal("", await helper.DecodeSoftwareFailIdAsync(changed));
        }

        [Fact]
        public void ConvertResultCodetoErrorCode_PadsToThreeHexDigitsAndRefusesCodesOverFFF()
        {
            // The last three characters are the result code in upper-case hex padded with zeros: 5
            // gives 005 and 0xAB gives 0AB. The first three characters depend on the type and
            // module.
            Assert.Equal("01Z005", FailIdHelper.ConvertResultCodetoErrorCode(5, DiagnosticType.Software, DiagnosticModule.Undefined));
            Assert.Equal("00W0AB", FailIdHelper.ConvertResultCodetoErrorCode(0xAB, DiagnosticType.Hardware, DiagnosticModule.Camera));
            Assert.Equal("01SABC", FailIdHelper.ConvertResultCodetoErrorCode(0xABC, DiagnosticType.Software, DiagnosticModule.Storage));
            // 0x1000 needs four hex digits, so it is refused with an empty string.
            Assert.Equal("", FailIdHelper.ConvertResultCodetoErrorCode(0x1000, DiagnosticType.Software, DiagnosticModule.Storage));
        }

        [Fact]
        public async Task GenerateSoftwareFailIds_UsesTheMachinesSerialNumberAndBornOnDate()
        {
            // Nothing but the result is passed in. The serial and warranty start come from
            // Machine's SMBIOS table, and the test date comes from the response, whose start and
            // end are both TestDate.
            List<string> failIds = new FailIdHelper("").GenerateSoftwareFailIds(Result(0x2A));

            var decoded = JsonConvert.DeserializeObject<DecodedInformation>(await new FailIdHelper("").DecodeSoftwareFailIdAsync(Assert.Single(failIds)));
            Assert.Equal("5CD4321XYZ", decoded.SerialNumber);
            // 0x2A becomes 02A behind the same 01Z prefix that software with an undefined module
            // gave above.
            Assert.Equal("01Z02A", decoded.Failcode);
            Assert.Equal(new DateTime(2024, 3, 15), decoded.WarrantyStartDate);
            Assert.Equal(TestDate, decoded.TestDate);
        }

        [Fact]
        public async Task GenerateSoftwareFailIds_ReadsABornOnDateWithATwoDigitYear()
        {
            string table = Path.Combine(Machine.Folder, "smbios-two-digit-year.json");
            // Uses the same table layout as Machine's smbios.json, holding only the serial number
            // and a born-on date with a two-digit year.
            File.WriteAllText(table, @"{ ""0"": { ""8"": [ ""03/15/24"" ] }, ""1"": { ""7"": [ ""5CD4321XYZ"" ] } }");
            // Keeps the machine's table path so the finally block can restore it for later tests.
            string machineTable = Environment.GetEnvironmentVariable("SMBIOS_TABLE");
            Environment.SetEnvironmentVariable("SMBIOS_TABLE", table);
            try
            {
                List<string> failIds = new FailIdHelper("").GenerateSoftwareFailIds(Result(0x2A));

                var decoded = JsonConvert.DeserializeObject<DecodedInformation>(await new FailIdHelper("").DecodeSoftwareFailIdAsync(Assert.Single(failIds)));
                // 03/15/24 is read as 15 March 2024, the same warranty start as the four-digit
                // date.
                Assert.Equal(new DateTime(2024, 3, 15), decoded.WarrantyStartDate);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SMBIOS_TABLE", machineTable);
            }
        }

        [Fact]
        public void WarrantyId_DecodesBackToItsParts()
        {
            // The arguments are the serial, a failure code, the warranty start year, month and
            // day, the test year, month and day, and 13 as the version.
            string warrantyId = WarrantyIDHelper.EncodeWarrantyID(new WarrantyIDDecodedInformation("5CD4321XYZ", 0x123, 2024, 3, 15, 2026, 12, 10, 13));

            WarrantyIDDecodedInformation decoded = WarrantyIDHelper.DecodeWarrantyID(warrantyId);

            // Expects three groups of six and one of four from the same alphabet, then the version
            // 13 in plain digits.
            Assert.Matches("^[0-9A-HJ-NP-X]{6}-[0-9A-HJ-NP-X]{6}-[0-9A-HJ-NP-X]{6}-[0-9A-HJ-NP-X]{4}13$", warrantyId);
            Assert.Equal("5CD4321XYZ", decoded.SerialNumberString);
            Assert.Equal(0x123, decoded.FailureCode);
            Assert.Equal((2024, 3, 15), (decoded.WSDYear, decoded.WSDMonth, decoded.WSDDay));
            Assert.Equal((2026, 12, 10), (decoded.TDYear, decoded.TDMonth, decoded.TDDay));
            Assert.Equal(13, decoded.Ver);
            // A warranty start in 2064 comes back as zeros for year, month and day.
            decoded = WarrantyIDHelper.DecodeWarrantyID(WarrantyIDHelper.EncodeWarrantyID(new WarrantyIDDecodedInformation("5CD4321XYZ", 0x123, 2064, 3, 15, 2026, 12, 10, 13)));
            Assert.Equal((0, 0, 0), (decoded.WSDYear, decoded.WSDMonth, decoded.WSDDay));
        }

        [Fact]
        public void WarrantyId_WithABadChecksumOrTooShort_DecodesToZeros()
        {
            string warrantyId = WarrantyIDHelper.EncodeWarrantyID(new WarrantyIDDecodedInformation("5CD4321XYZ", 0x123, 2024, 3, 15, 2026, 12, 10, 13));
            // Index 24 is the last character of the four-character group, just before the version.
            // It becomes 0 or 1, whichever differs.
            string changed = warrantyId.Substring(0, 24) + (warrantyId[24] == '0' ? '1' : '0') + warrantyId.Substring(25);

            WarrantyIDDecodedInformation decoded = WarrantyIDHelper.DecodeWarrantyID(changed);

            // A failed check gives the all-empty value. The comparison passes only because
            // WarrantyIDDecodedInformation compares by value.
            Assert.Equal(new WarrantyIDDecodedInformation("", 0, 0, 0, 0, 0, 0, 0, 0), decoded);
            // Twenty characters stop before the last group, which is too short to decode. A null
            // id gives the same zeros.
            Assert.Equal(decoded, WarrantyIDHelper.DecodeWarrantyID(warrantyId.Substring(0, 20)));
            Assert.Equal(decoded, WarrantyIDHelper.DecodeWarrantyID(null));
        }

        [Fact]
        public void EncodePassID_BuildsTheIdFromDateTestAndVersion()
        {
            // 011000 001001011 0001 00000000000101 0001 00000010 00000000000011 0100, checksum 10001011, padded to 75 bits, then "14".
            var info = new PassIDDecodedInformation(2024, 3, 15, 5, 1, "1.2.3.4", "14");

            // The 75 padded bits come out as 15 characters, grouped six, six and three. The last
            // argument, 14, is then appended as is.
            Assert.Equal("C2B200-L82006-J5G14", PassIDHelper.EncodePassID(info));
        }

        [Fact]
        public void EventClass_TakesItsResultFromTheCodesSeverity()
        {
            // The code's leading digit decides the result: 2 gives Pass, 7 gives Cancelled and 8
            // gives Fail.
            Assert.Equal("Pass", new EventClass(Result(208000000).DiagnosticResponse).Result);
            Assert.Equal("Cancelled", new EventClass(Result(708000005).DiagnosticResponse).Result);
            Assert.Equal("Fail", new EventClass(Result(808001001).DiagnosticResponse).Result);
        }

        [Fact]
        public void ConvertToEventPayload_Of134And135_HoldTheirOwnFields()
        {
            // The reply is built by hand rather than from a run, so its TaskID, DUID and return
            // code are known exactly.
            var reply = new CDXDataContract();
            reply.CoreData.TaskName = "CameraConnectivityTest";
            reply.CoreData.TaskID = "ABC";
            reply.CoreData.ReturnCode = 208000000;
            reply.CoreData.DeviceInfo = new DeviceInfo { DUID = "CAM-0" };
            var eventClass = new EventClass(reply);

            // 134 and 135 are event ids, and each one writes its own set of fields.
            string payload134 = eventClass.ConvertToEventPayload(134);
            string payload135 = eventClass.ConvertToEventPayload(135);

            Assert.Contains("TestName = CameraConnectivityTest", payload134);
            Assert.Contains("StartTime = ", payload134);
            Assert.DoesNotContain("SessionID", payload134);
            Assert.DoesNotContain("ReturnCode", payload134);
            Assert.Contains("TaskName = CameraConnectivityTest", payload135);
            // TaskID ABC is written in lower case.
            Assert.Contains("TaskID = abc", payload135);
            Assert.Contains("DUID = CAM-0", payload135);
            // The family is not on the reply; it comes from the 103C_5336AN entry in Machine's
            // SMBIOS table.
            Assert.Contains("Family = 103C_5336AN", payload135);
            Assert.Contains("SessionID = " + CDXCmnData.GetInstance().SessionID, payload135);
            Assert.Contains("ReturnCode = 208000000", payload135);
            // VendorCode is present with an empty value, so its line ends right after the equals
            // sign and space.
            Assert.Contains("VendorCode = " + Environment.NewLine, payload135);
            // Removing UniversalStopTime first keeps that field from matching, so only a bare
            // StopTime field is ruled out.
            Assert.DoesNotContain("StopTime = ", payload135.Replace("UniversalStopTime", ""));
        }

        [Fact]
        public void WriteResultsToEventLog_SendsTheResultsEventToFusion()
        {
            // The event ends up in the per-test file named by CDX_FUSION_EVENTS.
            new ResultManager(Result(208000000)).WriteResultsToEventLog(134);

            string log = File.ReadAllText(events);
            // The log must begin with the event id, so nothing may be written ahead of it.
            Assert.StartsWith("EventID = 134", log);
            Assert.Contains("TestName = Camera Connectivity Test", log);
            Assert.Contains("Result = Pass", log);
        }

        [Fact]
        public void WriteResultsToEventLog_WhereFusionCantTakeIt_LogsTheEventLogsFailure()
        {
            // Saves the shared log file name, then sends log text to a file in the test folder.
            string logFile = CDXCmnData.GetInstance().GetLogFileName();
            CDXCmnData.GetInstance().SetLogFileName(Path.Combine(Machine.Folder, "fallback.log"));
            // Points Fusion's data at a file that does not exist, so the event cannot be written.
            Environment.SetEnvironmentVariable("CDX_FUSION_DATA", Path.Combine(Machine.Folder, "missing.json"));
            try
            {
                new ResultManager(Result(208000000)).WriteResultsToEventLog(135);

                // Nothing reaches the events file; the failure is recorded only in the fallback
                // log.
                Assert.False(File.Exists(events));
                Assert.Contains("Unable to write event to the event log", File.ReadAllText(Path.Combine(Machine.Folder, "fallback.log")));
            }
            finally
            {
                // Restores both shared settings for the tests that follow.
                Environment.SetEnvironmentVariable("CDX_FUSION_DATA", Machine.FusionData);
                CDXCmnData.GetInstance().SetLogFileName(logFile);
            }
        }
    }
}
