/*
 * Fetches the system device list from the connector as JSON CDXDataContract messages and caches it
 * in the static m_systemDevices. It then filters the cache by device type for a diagnostic module.
 * The list overload clears the cache and then blocks on the single-module overload for each
 * module. The first call fetches every segment and later modules reuse the cache.
 * CollectSystemDevicesProperties sends a GetDeviceProperties request for one device and merges the
 * returned properties into a new DeviceItem. The cache is a plain static List shared by all
 * callers, with no locking in this code.
 */
using Ixvevo.Bridge.Client.SDKs.CDXConnectorSDK;
using HP.Vision.HW.Devices;
using HP.Vision.Models.CDX;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    public class DeviceCollector
    {
        /// <summary>
        /// Cache of all system devices, populated by
        /// GetSystemDevices.
        /// </summary>
        public static List<IDeviceItem> m_systemDevices = new List<IDeviceItem>();

        /// <summary>
        /// Collects the devices for each of the given diagnostic modules.
        /// </summary>
        /// <param name="diagnosticModules"></param>
        /// <returns></returns>
        public static IList<IDeviceItem> GetSystemDevices(IList<DiagnosticModule> diagnosticModules)
        {
            // Clearing forces the first module's call to refetch from the connector instead of
            // reusing devices from an earlier run.
            m_systemDevices.Clear();
            List<IDeviceItem> result = new List<IDeviceItem>();

            foreach (var module in diagnosticModules)
            {
                // .Result blocks until each module's lookup finishes, and exceptions from it
                // arrive wrapped in an AggregateException.
                result.AddRange(GetSystemDevices(module).Result);
            }

            return new List<IDeviceItem>(result);
        }

        /// <summary>
        /// Lists the system devices that belong to the given diagnostic module.
        /// </summary>
        /// <param name="diagnosticModule"></param>
        /// <returns></returns>
        public static async Task<IList<IDeviceItem>> GetSystemDevices(DiagnosticModule diagnosticModule)
        {
            var selectedDevices = new List<IDeviceItem>();
            var deviceTypes = new List<string>();
            var package = new BaseDiagnosticPackage();

            // If writing to the log throws, the log file is redirected under the local app-data
            // path, and logging then continues normally.
            try
            {
                CDXCmnData.GetInstance().LogOut.Normal(0, "==================================================================");
            }
            catch (Exception)
            {
                CDXCmnData.GetInstance().LogOut.SetLogFileName(UwpDectionHelper.GetUWPLocalAppDataFilePath() + @"\HPCDLOG.LOG");
            }
            CDXCmnData.GetInstance().LogOut.Normal(0, "Executing GetSystemDevices...");

            // Each module maps to the device Type names it accepts, compared by exact,
            // case-sensitive string equality at the filter below.
            switch (diagnosticModule)
            {
                case DiagnosticModule.Video:
                    deviceTypes.Add("DisplayAdapter");
                    deviceTypes.Add("Monitor");
                    break;
                case DiagnosticModule.Camera:
                    deviceTypes.Add("Camera");
                    break;
                case DiagnosticModule.HID:
                    deviceTypes.Add("HIDMouse");
                    deviceTypes.Add("HIDKeyboard");
                    break;
                case DiagnosticModule.Storage:
                    deviceTypes.Add("MassStorageNVMe");
                    deviceTypes.Add("MassStorageSata");
                    deviceTypes.Add("MassStorageSCSI");
                    break;
                case DiagnosticModule.CPU:
                    deviceTypes.Add("Processor");
                    break;
                case DiagnosticModule.Motherboard:
                    deviceTypes.Add("Motherboard");
                    break;
                case DiagnosticModule.Network:
                    deviceTypes.Add("NIC");
                    break;
                // An unknown module returns an empty list before any connector call, so the cache
                // stays as it was.
                default:
                    CDXCmnData.GetInstance().LogOut.Error(743, "DiagnosticModule provided had not been accounted for yet inside of DeviceCollector.GetSystemDevices().");
                    return new List<IDeviceItem>();
            }


            // The fetch runs only when the cache is empty. If it finds nothing, the cache stays
            // empty and the next call fetches again.
            if (m_systemDevices.Count == 0)
            {
                var jsonHolder = new CDXDataContract();
                jsonHolder.CoreData.TaskName = "GetInitialDeviceList";
                jsonHolder.CoreData.DeviceInfo = new HP.Vision.Models.CDX.DeviceInfo();
                // DeviceID "0" requests the first segment of the device list, and later requests
                // reuse this same holder with higher IDs.
                jsonHolder.CoreData.DeviceInfo.DeviceID = "0";
                string output = "";
                var jsonData = JsonConvert.SerializeObject(jsonHolder);

                try
                {
                    output = await ConnectorHelper.CDXConnection(jsonData);
                }
                catch (Exception)
                {
                    throw;
                }

                // An empty or null response is logged, and nothing is added to the cache.
                if (output != "" && output != null)
                {
                    var coreDataResult = JsonConvert.DeserializeObject<CoreDataWrapper>(output).CoreData;
                    if (coreDataResult != null && coreDataResult.DeviceInfo != null && coreDataResult.DeviceInfo.DevList != null && coreDataResult.DeviceInfo.DevList.TotalCount > 0)
                    {
                        foreach (var item in coreDataResult.DeviceInfo.DevList.Segment)
                        {
                            IDeviceItem devicesItem = new DeviceItem(item);
                            m_systemDevices.Add(devicesItem);
                        }

                        // TotalCount is used as the number of requests: with TotalCount 3, IDs "1"
                        // and "2" follow the "0" request. Each request blocks on .Result inside
                        // this async method.
                        for (int x = 1; x < coreDataResult.DeviceInfo.DevList.TotalCount; x++)
                        {
                            jsonHolder.CoreData.DeviceInfo.DeviceID = x.ToString();
                            // Unlike the first response, these responses are not checked for null
                            // data before their Segment is read.
                            var temp = JsonConvert.DeserializeObject<CoreDataWrapper>(ConnectorHelper.CDXConnection(JsonConvert.SerializeObject(jsonHolder)).Result);

                            foreach (var item in temp.CoreData.DeviceInfo.DevList.Segment)
                            {
                                IDeviceItem devicesItem = new DeviceItem(item);
                                m_systemDevices.Add(devicesItem);
                            }
                        }
                    }
                }
                else
                {
                    CDXCmnData.GetInstance().LogOut.Error(743, "Couldn't get initial device list in GetSystemDevices().");
                }
            }
           
            // Each cached device whose Type is in the module's list is wrapped in a new
            // DeviceItem(device, "") for the caller.
            foreach (var device in m_systemDevices)
            {
                if (device.Type != null && deviceTypes.Contains(device.Type))
                {
                    selectedDevices.Add(new DeviceItem(device, ""));
                }
            }
            return selectedDevices;
        }

        public static IDeviceItem CollectSystemDevicesProperties(IDeviceItem devItem)
        {
            var propertiesResponse = new CDXDataContract();
            string jsonInputData = "";
            string result = "";
            CDXDataContract devicesPropertiesTask = new CDXDataContract();
            devicesPropertiesTask.CoreData = new CoreData();
            devicesPropertiesTask.CoreData.DeviceInfo = new HP.Vision.Models.CDX.DeviceInfo();
            devicesPropertiesTask.CoreData.TaskName = "GetDeviceProperties";
            // Properties are merged into temp, while devItem stays as the fallback return value.
            DeviceItem temp = new DeviceItem(devItem, "");
            devicesPropertiesTask.CoreData.DeviceInfo.DeviceID = devItem.DeviceID;
            devicesPropertiesTask.CoreData.DeviceInfo.DeviceInstanceID = devItem.DeviceInstanceID;
            devicesPropertiesTask.CoreData.DeviceInfo.DUID = devItem.DUID;
            devicesPropertiesTask.CoreData.DeviceInfo.Name = devItem.Name;


            try
            {
                jsonInputData = devicesPropertiesTask.Serialize();
                // Task.Run with GetResult makes this call synchronous, so the calling thread
                // blocks until the connector answers.
                Task.Run(async () => { result = await ConnectorHelper.CDXConnection(jsonInputData); }).GetAwaiter().GetResult();

                propertiesResponse.Deserialize(result);
                CDXCmnData.GetInstance().LogOut.Dbg3(0, "---- Returned Properties Data ---->:" + propertiesResponse.Serialize());

                //Replace the DeviceProperties in the decive json with the new data we got
                int size = propertiesResponse.CoreData.DeviceInfo.DevProperties.Properties.Count;

                for (int i = 0; i < size; i++)
                {
                    PropertyItem item = new PropertyItem();
                    item.Name = propertiesResponse.CoreData.DeviceInfo.DevProperties.Properties[i].Name;
                    item.Type = propertiesResponse.CoreData.DeviceInfo.DevProperties.Properties[i].Type;
                    item.IsArray = propertiesResponse.CoreData.DeviceInfo.DevProperties.Properties[i].IsArray;
                    // Array properties copy every ValueArray entry. Scalar properties take
                    // ValueArray[0], so scalar values also arrive through ValueArray.
                    if (item.IsArray)
                    {
                        int j = propertiesResponse.CoreData.DeviceInfo.DevProperties.Properties[i].ValueArray.Count;
                        string[] array = new string[j];
                        for (int x = 0; x < j; x++)
                        {
                            array[x] = propertiesResponse.CoreData.DeviceInfo.DevProperties.Properties[i].ValueArray[x];
                        }
                        item.ValueArray = array;
                    }
                    else
                    {
                        item.Value = propertiesResponse.CoreData.DeviceInfo.DevProperties.Properties[i].ValueArray[0];
                    }
                    // A property is added only when DeviceProperties does not already contain an
                    // item equal to it under PropertyItem's equality.
                    if(!temp.DeviceProperties.Contains(item))
                        temp.DeviceProperties.Add(item);
                }

                // The merged copy replaces devItem only when at least one property came back.
                // Otherwise the original item is returned.
                if (size != 0)
                    devItem = new DeviceItem(temp, "");
            }
            catch
            {
                // Any failure during the request or the merge is logged, and devItem is returned
                // as it was passed in.
                CDXCmnData.GetInstance().LogOut.Error(744, "Couldn't retrieve the device properties.");
            }
            return devItem;
        }
    }
}
