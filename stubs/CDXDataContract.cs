// Stand-in for HP.Vision.Models.CDX, the maker's CDX data-contract library: only the members CommonBL uses.
using System.Collections.Generic;
using HP.Vision.HW.Devices;
using Newtonsoft.Json;

namespace HP.Vision.Models.CDX
{
    public class CDXDataContract
    {
        public CDXDataContract()
        {
            CoreData = new CoreData();
        }

        /// <summary>
        /// Deep copy of the incoming contract.
        /// </summary>
        public CDXDataContract(CDXDataContract inComing) : this()
        {
            Deserialize(inComing.Serialize());
        }

        public CoreData CoreData { get; set; }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public void Deserialize(string json)
        {
            CoreData = JsonConvert.DeserializeObject<CDXDataContract>(json).CoreData;
        }
    }

    public class CoreData
    {
        public string TaskName { get; set; } = string.Empty;
        public string TaskID { get; set; } = string.Empty;
        public string TaskVersion { get; set; } = string.Empty;
        public string TestID { get; set; } = string.Empty;
        public string TimeStamp { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public string Result { get; set; } = string.Empty;
        public int ReturnCode { get; set; }
        public string ReturnMessage { get; set; } = string.Empty;
        public StateInfo StateInfo { get; set; } = new StateInfo();
        public DiagnosticInfo DiagnosticInfo { get; set; } = new DiagnosticInfo();
        public DeviceInfo DeviceInfo { get; set; }
        public UIRendering UIRendering { get; set; }
    }

    public class StateInfo
    {
        public StateInfo()
        {
        }

        public StateInfo(StateInfo inComing)
        {
            State = inComing.State;
            Progress = inComing.Progress;
            StartTime = inComing.StartTime;
        }

        public string State { get; set; } = string.Empty;
        public int Progress { get; set; }
        public string StartTime { get; set; } = string.Empty;
    }

    public class DiagnosticInfo
    {
        public string DiagnosticID { get; set; } = string.Empty;
        public string DiagnosticComponent { get; set; } = string.Empty;
        public string DiagnosticActivationRequirement { get; set; } = string.Empty;
    }

    public class DeviceInfo
    {
        public string DeviceID { get; set; } = string.Empty;
        public string DeviceInstanceID { get; set; } = string.Empty;
        public string DUID { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public DeviceSegmentList DevList { get; set; }
        public DeviceProperties DevProperties { get; set; }
    }

    /// <summary>
    /// One segment of the machine's device list, and how many devices there are in all.
    /// </summary>
    public class DeviceSegmentList
    {
        public int TotalCount { get; set; }
        public List<DeviceItem> Segment { get; set; } = new List<DeviceItem>();
    }

    public class DeviceProperties
    {
        public List<DeviceProperty> Properties { get; set; } = new List<DeviceProperty>();
    }

    public class DeviceProperty
    {
        public string Name { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public bool IsArray { get; set; }
        public List<string> ValueArray { get; set; } = new List<string>();
    }

    public class UIRendering
    {
        public string Message { get; set; } = string.Empty;
    }
}
