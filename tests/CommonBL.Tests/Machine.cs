using System;
using System.IO;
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
        /// <summary>
        /// The folder name holds a new Guid, so every run writes into its own folder and never
        /// reads files left by an earlier run.
        /// </summary>
        public static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "commonbl-tests-" + Guid.NewGuid())).FullName;
        public static readonly string FusionData = Path.Combine(Folder, "fusion.json");

        static Machine()
        {
            // Devices 0 and 2 are cameras and device 1 is a processor. The camera tests expect
            // both cameras, in this order.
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
            // Each call gives a new file, so a test sees only its own events. The file stays
            // absent until an event is written.
            string events = Path.Combine(Folder, Guid.NewGuid() + ".log");
            Environment.SetEnvironmentVariable("CDX_FUSION_EVENTS", events);
            return events;
        }
    }
}
