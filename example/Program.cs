// Plays the host's part: runs a camera diagnostic through CommonBL on the devices the Fusion stand-in (stubs/fusion.json) reports.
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

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Diagnostics
{
    /// <summary>
    /// Sends its task for one device to Fusion.
    /// </summary>
    public class CameraConnectivityTask : BaseTask
    {
        /// <summary>
        /// The device whose identity is copied into each request built by Execute.
        /// </summary>
        private readonly IDeviceItem device;

        public CameraConnectivityTask(IDeviceItem device)
        {
            this.device = device;
        }

        /// <summary>
        /// Set by Execute to whatever ExecuteFusionCall returns; it stays null until Execute has
        /// run, and RunDiagnosticAsync reads it right after that call.
        /// </summary>
        public CDXDataContract Reply { get; private set; }

        public override TaskResponse Execute()
        {
            var request = new CDXDataContract();
            request.CoreData.TaskName = Name;
            // Only four identity fields of the device (DeviceID, DUID, Name, Type) go into the
            // request; any other device data is not sent.
            request.CoreData.DeviceInfo = new DeviceInfo { DeviceID = device.DeviceID, DUID = device.DUID, Name = device.Name, Type = device.Type };
            // The reply is kept on the task as well as turned into the returned response, so
            // callers can reach the full reply and not just the TaskResponse.
            Reply = ExecuteFusionCall(request);
            return GetTaskResponse(Reply);
        }

        /// <summary>
        /// Sent as the request's TaskName; the setter lets a caller send the same task under
        /// another name.
        /// </summary>
        public override string Name { get; set; } = "CameraConnectivityTest";
        public override string Description { get; set; } = "Checks that the camera answers.";
        public override DateTime StartTime { get; set; }
        public override DateTime EndTime { get; set; }
    }

    public class CameraConnectivityTestDiagnostic : BaseDiagnostic
    {
        public override string Name => "Camera Connectivity Test";
        public override string Description => "Checks that each camera answers.";

        /// <summary>
        /// The result of Fusion's reply for the device, so that its status comes from the reply.
        /// </summary>
        public override Task<BaseDiagnosticResult> RunDiagnosticAsync(IDeviceItem device)
        {
            var task = new CameraConnectivityTask(device);
            // The TaskResponse this returns is dropped; the result is built from task.Reply
            // instead.
            task.Execute();
            // Wrapping the reply is only a way to get its DiagnosticResponse; this object is not
            // returned.
            var reply = new BaseDiagnosticResult(task.Reply);
            // The new result maps that response to an empty solution list and carries the device,
            // which Main prints by its name.
            return Task.FromResult(new BaseDiagnosticResult(
                new Dictionary<TaskResponse, List<ISolution>> { { reply.DiagnosticResponse, new List<ISolution>() } }, device));
        }
    }

    public static class Program
    {
        public static async Task Main()
        {
            string events = Path.Combine(Path.GetTempPath(), "commonbl-example-events.log");
            // File.Delete does nothing when the file is absent, so the log printed at the end
            // starts empty for this run.
            File.Delete(events);
            Environment.SetEnvironmentVariable("CDX_FUSION_EVENTS", events);
            // The Fusion version check reads WMI, which is Windows only.
            CDXCmnData.GetInstance().SkipFusionVersionCheck = true;

            var package = new BaseDiagnosticPackage { Module = DiagnosticModule.Camera };
            foreach (BaseDiagnosticResult result in await package.RunDiagnosticAsync(new CameraConnectivityTestDiagnostic()))
            {
                Console.WriteLine("{0}: status {1}, result code {2}, {3}", result.Device.Name, result.DiagnosticResponse.StatusId,
                    result.DiagnosticResponse.ResultCode, result.DiagnosticResponse.ErrorDescription);
            }

            // TaskName takes the "TypeName, AssemblyName" form, using the type's short name
            // without its namespace, e.g. "CameraConnectivityTestDiagnostic, " followed by this
            // program's assembly name.
            var request = new CoreData { TaskName = typeof(CameraConnectivityTestDiagnostic).Name + ", " + typeof(Program).Assembly.GetName().Name };
            foreach (CoreData core in package.RunDiagnostics(new List<CoreData> { request }))
            {
                Console.WriteLine("{0}: result {1}, return code {2}, {3}", core.TaskName, core.Result, core.ReturnCode, core.ReturnMessage);
            }

            Console.WriteLine("Events Fusion received:");
            // Reads the same path that was placed in CDX_FUSION_EVENTS at the start.
            Console.WriteLine(File.ReadAllText(events));
        }
    }
}
