/*
 * Runs the diagnostic package against the Fusion data file that Machine writes. It covers finding
 * devices by module, running a diagnostic on each matching device, mapping replies to statuses and
 * writing one event per result. The run tests set SkipFusionVersionCheck on the shared CDXCmnData
 * instance so that no Fusion process is needed. One test clears the flag to see the not-running
 * and too-old results, then sets it back. Status mapping is checked both from the leading digit of
 * a nine-digit return code and from Fusion's result text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using HP.Vision.HW.Devices;
using HP.Vision.Models.CDX;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Diagnostics;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities.ReturnCodes;
using Xunit;

namespace CommonBL.Tests
{
    public class PackageTests
    {
        /// <summary>
        /// Each test instance gets its own events file, which exists only once an event is written.
        /// </summary>
        private readonly string events = Machine.NewEventsFile();

        /// <summary>
        /// Subclasses only to reach the protected GetOverallResult.
        /// </summary>
        private class Package : BaseDiagnosticPackage
        {
            public OverallResult Overall(BaseDiagnosticResult result) => GetOverallResult(result);
        }

        /// <summary>
        /// statusId is what GetOverallResult counts. The result code defaults to 208000000, which
        /// maps to Pass.
        /// </summary>
        private static TaskResponse Response(int statusId, int resultCode = 208000000)
        {
            return new TaskResponse("Test", "", "", DateTime.UtcNow, DateTime.UtcNow, Guid.NewGuid(), "1.0", statusId, resultCode, SolutionType.Undefined);
        }

        private static BaseDiagnosticResult Result(params TaskResponse[] responses)
        {
            // Each response becomes its own dictionary key with an empty solution list, attached
            // to an empty DeviceItem.
            return new BaseDiagnosticResult(responses.ToDictionary(r => r, r => new List<ISolution>()), new DeviceItem());
        }

        [Fact]
        public async Task RunDiagnosticAsync_RunsOnEachDeviceOfTheModuleAndWritesEachEvent()
        {
            // The flag lives on a shared singleton and stays set after the test.
            CDXCmnData.GetInstance().SkipFusionVersionCheck = true;
            var package = new BaseDiagnosticPackage { Module = DiagnosticModule.Camera };

            // Machine's Fusion data lists the front camera, a processor and the IR camera, so only
            // the two cameras are run, in that order.
            var results = await package.RunDiagnosticAsync(new CameraConnectivityTestDiagnostic());

            Assert.Equal(new[] { "Front Camera", "IR Camera" }, results.Select(r => r.Device.Name));
            Assert.All(results, r => Assert.Equal(0, r.DiagnosticResponse.StatusId));
            Assert.All(results, r => Assert.Equal("The camera answered.", r.DiagnosticResponse.ErrorDescription));
            string log = File.ReadAllText(events);
            // Split gives one more piece than there are matches, so two events yield three pieces.
            Assert.Equal(2, log.Split("EventID = 135").Length - 1);
            Assert.Contains("TaskName = CameraConnectivityTest", log);
            Assert.Contains("ReturnCode = 208000000", log);

            // The synchronous RunDiagnostic gives the same two results.
            Assert.Equal(2, package.RunDiagnostic(new CameraConnectivityTestDiagnostic()).Count);
        }

        [Fact]
        public void RunDiagnostics_RunsTheDiagnosticNamedInEachRequest()
        {
            CDXCmnData.GetInstance().SkipFusionVersionCheck = true;
            var package = new BaseDiagnosticPackage { Module = DiagnosticModule.Camera };
            // The diagnostic to run is named by the type name before the comma.
            var request = new CoreData { TaskName = "CameraConnectivityTestDiagnostic, Example" };

            List<CoreData> replies = package.RunDiagnostics(new List<CoreData> { request, request });

            // Two requests times two cameras gives four replies.
            Assert.Equal(4, replies.Count);
            Assert.All(replies, c => Assert.Equal(208000000, c.ReturnCode));
            // Result comes back as the text 0, not the ExecutionPassed text in Fusion's data.
            Assert.All(replies, c => Assert.Equal("0", c.Result));
            Assert.All(replies, c => Assert.Equal("The camera answered.", c.ReturnMessage));
        }

        [Fact]
        public void RunDiagnostic_WithoutTheSkip_GivesOneFusionNotRunningOrFusionTooOldResult()
        {
            CDXCmnData.GetInstance().SkipFusionVersionCheck = false;
            string fusion = Path.Combine(Machine.Folder, "HpFusion");
            // Copies /bin/sleep under the name HpFusion so that a process from that file can be
            // started; this needs a Unix-like system.
            File.Copy("/bin/sleep", fusion, true);
            Process running = null;
            // Assert.Single holds even with two cameras configured, because a failed check gives
            // one result rather than one per device.
            TaskResponse Run() => Assert.Single(new BaseDiagnosticPackage { Module = DiagnosticModule.Camera }.RunDiagnostic(new CameraConnectivityTestDiagnostic())).DiagnosticResponse;
            try
            {
                // No process from the copied file is running yet.
                var response = Run();
                Assert.Equal(1, response.ResultCode);
                Assert.Equal("The Fusion service is not running.", response.ErrorDescription);

                // The argument 60 keeps sleep alive for the rest of the test.
                running = Process.Start(fusion, "60");
                response = Run();
                Assert.Equal(708000006, response.ResultCode);
                Assert.Equal("Fusion version 0.0.0.0 is older than the minimum version 1.53.3332.0.", response.ErrorDescription);
                Assert.False(File.Exists(events));
            }
            finally
            {
                // Kills the process if it started and sets the skip back for the other tests.
                running?.Kill();
                CDXCmnData.GetInstance().SkipFusionVersionCheck = true;
            }
        }

        [Fact]
        public void BaseDiagnostic_CreatesTheConfiguredLogFolderWithItsVariablesExpanded()
        {
            string logFile = CDXCmnData.GetInstance().GetLogFileName();
            Environment.SetEnvironmentVariable("CDX_TEST_LOGS", Path.Combine(Machine.Folder, "logs"));
            // config.xml goes in the working directory, where the diagnostic's constructor reads
            // it. %CDX_TEST_LOGS% has to be expanded from the environment before the folder is
            // created.
            File.WriteAllText("config.xml", "<config><LogPath>%CDX_TEST_LOGS%</LogPath></config>");
            try
            {
                new CameraConnectivityTestDiagnostic();

                Assert.True(Directory.Exists(Path.Combine(Machine.Folder, "logs")));
            }
            finally
            {
                // Deletes config.xml so later diagnostics do not pick it up, and restores the log
                // file name saved at the start.
                File.Delete("config.xml");
                CDXCmnData.GetInstance().SetLogFileName(logFile);
            }
        }

        /// <summary>
        /// Listing IDiagnostic again lets the explicit RunDiagnosticAsync replace the inherited one
        /// for calls made through the interface.
        /// </summary>
        private class FailingDiagnostic : CameraConnectivityTestDiagnostic, IDiagnostic
        {
            Task<BaseDiagnosticResult> IDiagnostic.RunDiagnosticAsync() => throw new InvalidOperationException("The diagnostic failed.");
        }

        [Fact]
        public async Task RunDiagnostics_OfDiagnostics_CanBeAwaitedAndPassesOnTheirFailure()
        {
            // No module is set, unlike the run tests above.
            var package = new BaseDiagnosticPackage();

            await package.RunDiagnostics(new List<IDiagnostic> { new CameraConnectivityTestDiagnostic() });
            // The exception thrown by a diagnostic reaches the caller with its original type and
            // message.
            var failure = await Assert.ThrowsAsync<InvalidOperationException>(() => package.RunDiagnostics(new List<IDiagnostic> { new FailingDiagnostic() }));
            Assert.Equal("The diagnostic failed.", failure.Message);
        }

        [Fact]
        public async Task GetSystemDevices_PagesThroughFusionsListAndKeepsTheModulesTypes()
        {
            // Results come grouped by module in the order asked, CAM-0 and CAM-1 before CPU-0,
            // even though the processor sits between the cameras in Fusion's list.
            var devices = DeviceCollector.GetSystemDevices(new List<DiagnosticModule> { DiagnosticModule.Camera, DiagnosticModule.CPU });

            Assert.Equal(new[] { "CAM-0", "CAM-1", "CPU-0" }, devices.Select(d => d.DUID));
            // Battery has no device in Fusion's data, so the list is empty rather than null.
            Assert.Empty(await DeviceCollector.GetSystemDevices(DiagnosticModule.Battery));
        }

        [Fact]
        public async Task CollectSystemDevicesProperties_AddsFusionsPropertiesToTheDevice()
        {
            IDeviceItem camera = (await DeviceCollector.GetSystemDevices(DiagnosticModule.Camera)).First();

            // Both a plain Value property and an array property are copied from Fusion's data onto
            // the camera.
            IDeviceItem device = DeviceCollector.CollectSystemDevicesProperties(camera);

            Assert.Equal("Acme", device.DeviceProperties.Single(p => p.Name == "Vendor").Value);
            Assert.Equal(new[] { "720p", "480p" }, device.DeviceProperties.Single(p => p.Name == "Modes").ValueArray);
        }

        [Fact]
        public void FusionVersionChecker_ComparesMajorThenMinor()
        {
            var minimum = new Version(FusionReleaseConstants.MINIMUM_CDX_FUSION_VERSION);

            Assert.True(new FusionVersionChecker(new Version(1, 53, 0, 0), minimum).isSupported());
            Assert.True(new FusionVersionChecker(new Version(2, 0), minimum).isSupported());
            Assert.False(new FusionVersionChecker(new Version(1, 52, 9999, 0), minimum).isSupported());
            Assert.False(new FusionVersionChecker(new Version(0, 99), minimum).isSupported());
        }

        [Fact]
        public void GetOverallResult_CountsTheSuccessfulResponses()
        {
            // Counts each response's StatusId: all zero gives Successful, a mix gives
            // CompletedWithErrors, and none zero gives Fail.
            var package = new Package();

            Assert.Equal(OverallResult.Successful, package.Overall(Result(Response(0), Response(0))));
            Assert.Equal(OverallResult.CompletedWithErrors, package.Overall(Result(Response(0), Response(1))));
            Assert.Equal(OverallResult.Fail, package.Overall(Result(Response(1))));
        }

        [Fact]
        public void ExecuteFusionCall_GivesTheTaskResponseOfFusionsReply()
        {
            // The reply comes from the CameraConnectivityTest entry in Machine's Fusion data.
            var task = new CameraConnectivityTask(new DeviceItem { DeviceID = "0", DUID = "CAM-0" });

            TaskResponse response = task.Execute();

            Assert.Equal("CameraConnectivityTest", response.Name);
            Assert.Equal(208000000, response.ResultCode);
            Assert.Equal("The camera answered.", response.ErrorDescription);
            // The DUID is taken from the device passed in.
            Assert.Equal("CAM-0", response.DUID);
            // StartTime must be set, and EndTime must not be before it.
            Assert.True(response.EndTime >= response.StartTime && response.StartTime > DateTime.MinValue);
        }

        [Fact]
        public void BaseDiagnosticResult_WithAnEventClassAndNoTaskResponses_IsBuiltWithAnEmptyList()
        {
            TaskResponse response = Response(0);
            var eventClass = new EventClass(response);

            // Both constructors that take an EventClass leave TaskResponses empty rather than
            // null.
            Assert.Empty(new BaseDiagnosticResult(new DeviceItem(), response, eventClass).TaskResponses);
            Assert.Empty(new BaseDiagnosticResult(new Dictionary<TaskResponse, List<ISolution>>(), new DeviceItem(), eventClass).TaskResponses);
        }

        /// <summary>
        /// A nonzero return code decides by its leading digit: 2 gives 0, 7 or 8 gives 1, 4 gives
        /// 5, and 9 gives -1. A zero code falls back to the result text.
        /// </summary>
        [Theory]
        [InlineData(208000000, "", 0)]
        [InlineData(708000005, "", 1)]
        [InlineData(808001001, "", 1)]
        [InlineData(408000000, "", 5)]
        [InlineData(908000000, "", -1)]
        [InlineData(0, "ExecutionPassed", 0)]
        [InlineData(0, "Skipped", 5)]
        [InlineData(0, "Aborted", 4)]
        [InlineData(0, "PreConditionsFailed", 1)]
        [InlineData(0, "InstallationPassed", 2)]
        [InlineData(0, "PostConditionsFailed", 3)]
        [InlineData(0, "Unknown", -1)]
        public void BaseDiagnosticResult_TakesItsStatusFromTheCodesSeverityOrTheResultText(int returnCode, string result, int statusId)
        {
            var reply = new CDXDataContract();
            reply.CoreData.TaskName = "CameraConnectivityTest";
            reply.CoreData.ReturnCode = returnCode;
            reply.CoreData.Result = result;
            reply.CoreData.DeviceInfo = new DeviceInfo { DUID = "CAM-0", Name = "Front Camera" };

            var fromReply = new BaseDiagnosticResult(reply);
            // The extra ReturnCode supplies the description but leaves the status to the reply.
            var withCode = new BaseDiagnosticResult(reply, new ReturnCode("000005", errorDescription: "Warning text"));

            Assert.Equal(statusId, fromReply.DiagnosticResponse.StatusId);
            Assert.Equal(statusId, withCode.DiagnosticResponse.StatusId);
            // The device name is taken from the reply's DeviceInfo.
            Assert.Equal("Front Camera", fromReply.Device.Name);
            Assert.Equal("Warning text", withCode.DiagnosticResponse.Description);
        }
    }
}
