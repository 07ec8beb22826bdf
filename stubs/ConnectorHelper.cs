// Stand-in for Ixvevo.Bridge.Client.SDKs.CDXConnectorSDK.ConnectorHelper: the Fusion service, answering from a data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using HP.Vision.HW.Devices;
using HP.Vision.Models.CDX;
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.CDXConnectorSDK
{
    public static class ConnectorHelper
    {
        /// <summary>
        /// The machine as Fusion sees it: its devices and the answers of its tasks.
        /// </summary>
        private class FusionData
        {
            public List<DeviceItem> Devices { get; set; } = new List<DeviceItem>();
            public Dictionary<string, CoreData> Tasks { get; set; } = new Dictionary<string, CoreData>();
        }

        /// <summary>
        /// Sends a serialized CDXDataContract to Fusion and returns its serialized reply.
        /// </summary>
        public static Task<string> CDXConnection(string json)
        {
            return Task.Run(() =>
            {
                var data = JsonConvert.DeserializeObject<FusionData>(File.ReadAllText(
                    Environment.GetEnvironmentVariable("CDX_FUSION_DATA") ?? Path.Combine(Path.GetDirectoryName(typeof(ConnectorHelper).Assembly.Location), "fusion.json")));
                var reply = new CDXDataContract();
                reply.Deserialize(json);
                CoreData core = reply.CoreData;
                core.StateInfo.State = "Complete";
                core.TimeStamp = DateTime.UtcNow.ToString("o");

                switch (core.TaskName)
                {
                    case "GetInitialDeviceList":
                        int index = int.Parse(core.DeviceInfo.DeviceID);
                        core.DeviceInfo.DevList = new DeviceSegmentList { TotalCount = data.Devices.Count };
                        if (index < data.Devices.Count)
                        {
                            var device = new DeviceItem(data.Devices[index]);
                            device.DeviceProperties.Clear();
                            core.DeviceInfo.DevList.Segment.Add(device);
                        }
                        break;
                    case "GetDeviceProperties":
                        core.DeviceInfo.DevProperties = new DeviceProperties();
                        foreach (PropertyItem item in data.Devices.First(d => d.DeviceID == core.DeviceInfo.DeviceID).DeviceProperties)
                        {
                            core.DeviceInfo.DevProperties.Properties.Add(new DeviceProperty
                            {
                                Name = item.Name,
                                Type = item.Type,
                                IsArray = item.IsArray,
                                ValueArray = item.IsArray ? item.ValueArray.ToList() : new List<string> { item.Value }
                            });
                        }
                        break;
                    case "WriteEventLog":
                        File.AppendAllText(Environment.GetEnvironmentVariable("CDX_FUSION_EVENTS") ?? Path.Combine(Path.GetTempPath(), "fusion-events.log"),
                            "EventID = " + core.TaskID + Environment.NewLine + core.ReturnMessage + Environment.NewLine);
                        core.Result = "ExecutionPassed";
                        break;
                    default:
                        if (data.Tasks.TryGetValue(core.TaskName, out CoreData answer))
                        {
                            core.Result = answer.Result;
                            core.ReturnCode = answer.ReturnCode;
                            core.ReturnMessage = answer.ReturnMessage;
                        }
                        else
                        {
                            core.Result = "ExecutionFailed";
                            core.ReturnMessage = "Unknown task: " + core.TaskName;
                        }
                        break;
                }
                return reply.Serialize();
            });
        }
    }
}
