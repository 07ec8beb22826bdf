// Stand-in for HP.Vision.HW.Devices, the maker's device model: only the members CommonBL uses.
using System.Collections.Generic;

namespace HP.Vision.HW.Devices
{
    public interface IDeviceItem
    {
        string DeviceID { get; set; }
        string DeviceInstanceID { get; set; }
        string DUID { get; set; }
        string Name { get; set; }
        string Type { get; set; }
        List<PropertyItem> DeviceProperties { get; }
    }

    public interface IListDevice : IDeviceItem
    {
    }

    public interface IDeviceList : IList<IListDevice>
    {
    }

    public class DeviceList : List<IListDevice>, IDeviceList
    {
    }

    public class DeviceItem : IListDevice
    {
        public DeviceItem()
        {
        }

        /// <summary>
        /// Copy of a device and its properties; a null device gives an empty one.
        /// </summary>
        public DeviceItem(IDeviceItem inComing)
        {
            if (inComing != null)
            {
                DeviceID = inComing.DeviceID;
                DeviceInstanceID = inComing.DeviceInstanceID;
                DUID = inComing.DUID;
                Name = inComing.Name;
                Type = inComing.Type;
                DeviceProperties.AddRange(inComing.DeviceProperties);
            }
        }

        /// <summary>
        /// Copy of a device; every caller passes an empty second argument, which is not used.
        /// </summary>
        public DeviceItem(IDeviceItem inComing, string unused) : this(inComing)
        {
        }

        public string DeviceID { get; set; } = string.Empty;
        public string DeviceInstanceID { get; set; } = string.Empty;
        public string DUID { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public List<PropertyItem> DeviceProperties { get; } = new List<PropertyItem>();
    }

    public class PropertyItem
    {
        public string Name { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public bool IsArray { get; set; }
        public string Value { get; set; } = string.Empty;
        public string[] ValueArray { get; set; } = new string[0];
    }
}
