using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using HP.Vision.HW.Devices;
using HP.Vision.Models.CDX;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities;
using Xunit;

// The stand-ins read their data files from process-wide settings: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommonBL.Tests
{
    /// <summary>
    /// The machine the tests run on, as the Fusion and SMBIOS stand-ins see it.
    /// </summary>
    public static class Machine
    {
        public static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "commonbl-tests-" + Guid.NewGuid())).FullName;
        public static readonly string FusionData = Path.Combine(Folder, "fusion.json");

        static Machine()
        {
            File.WriteAllText(FusionData, @"{
  ""Devices"": [
    { ""DeviceID"": ""0"", ""DeviceInstanceID"": ""USB\\CAM0"", ""DUID"": ""CAM-0"", ""Name"": ""Front Camera"", ""Type"": ""Camera"",
      ""DeviceProperties"": [ { ""Name"": ""Vendor"", ""Type"": ""String"", ""Value"": ""Acme"" },
                             { ""Name"": ""Modes"", ""Type"": ""String"", ""IsArray"": true, ""ValueArray"": [ ""720p"", ""480p"" ] } ] },
    { ""DeviceID"": ""1"", ""DeviceInstanceID"": ""ACPI\\CPU0"", ""DUID"": ""CPU-0"", ""Name"": ""Processor"", ""Type"": ""Processor"" },
    { ""DeviceID"": ""2"", ""DeviceInstanceID"": ""USB\\CAM1"", ""DUID"": ""CAM-1"", ""Name"": ""IR Camera"", ""Type"": ""Camera"" }
  ],
  ""Tasks"": { ""CameraConnectivityTest"": { ""Result"": ""ExecutionPassed"", ""ReturnCode"": 208000000, ""ReturnMessage"": ""The camera answered."" } }
}");
            File.WriteAllText(Path.Combine(Folder, "smbios.json"), @"{ ""0"": { ""4"": [ ""HP"" ], ""8"": [ ""03/15/2024"" ] }, ""1"": { ""7"": [ ""5CD4321XYZ"" ], ""26"": [ ""103C_5336AN"" ] } }");
            Environment.SetEnvironmentVariable("CDX_FUSION_DATA", FusionData);
            Environment.SetEnvironmentVariable("SMBIOS_TABLE", Path.Combine(Folder, "smbios.json"));
        }

        /// <summary>
        /// Points Fusion's events at a new file and returns its path.
        /// </summary>
        public static string NewEventsFile()
        {
            string events = Path.Combine(Folder, Guid.NewGuid() + ".log");
            Environment.SetEnvironmentVariable("CDX_FUSION_EVENTS", events);
            return events;
        }
    }
}

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Diagnostics
{
    /// <summary>
    /// Sends its task for one device to Fusion, as a module's task does.
    /// </summary>
    public class CameraConnectivityTask : BaseTask
    {
        private readonly IDeviceItem device;

        public CameraConnectivityTask(IDeviceItem device, string name = "CameraConnectivityTest")
        {
            this.device = device;
            Name = name;
        }

        public CDXDataContract Reply { get; private set; }

        public override TaskResponse Execute()
        {
            var request = new CDXDataContract();
            request.CoreData.TaskName = Name;
            request.CoreData.DeviceInfo = new DeviceInfo { DeviceID = device.DeviceID, DUID = device.DUID };
            Reply = ExecuteFusionCall(request);
            return GetTaskResponse(Reply);
        }

        public override string Name { get; set; }
        public override string Description { get; set; } = "Checks that the camera answers.";
        public override DateTime StartTime { get; set; }
        public override DateTime EndTime { get; set; }
    }

    /// <summary>
    /// A module's diagnostic: the result of Fusion's reply for each device.
    /// </summary>
    public class CameraConnectivityTestDiagnostic : BaseDiagnostic
    {
        public override string Name => "Camera Connectivity Test";
        public override string Description => "Checks that each camera answers.";

        public override Task<BaseDiagnosticResult> RunDiagnosticAsync(IDeviceItem device)
        {
            var task = new CameraConnectivityTask(device);
            task.Execute();
            var reply = new BaseDiagnosticResult(task.Reply);
            return Task.FromResult(new BaseDiagnosticResult(
                new Dictionary<TaskResponse, List<ISolution>> { { reply.DiagnosticResponse, new List<ISolution>() } }, device));
        }
    }
}
