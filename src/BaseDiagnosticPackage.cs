/*
 * Runs diagnostics against devices, turns their outcomes into result objects, and logs through the
 * shared CDXCmnData log. The constructor first chooses where that log file goes. A run starts at
 * RunDiagnosticAsync, at the CoreData overloads or at the device-list overload. Prerequisites are
 * checked first: Fusion must be running and new enough. A device list is then taken from the
 * caller or built once and cached in DevList, and the diagnostic runs on each device in turn while
 * the caller blocks on its task. Each per-device result gets a logged overall verdict and is
 * written to the event log. A failed prerequisite becomes a single result built from
 * Return_Codes.xml, and RunDiagnosticAsync turns exceptions into an error result.
 */
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Diagnostics;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities;
using HP.Vision.HW.Devices;
using HP.Vision.Models.CDX;
using HP.Vision.Utils.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL
{
    public class BaseDiagnosticPackage : IDiagnosticAPI
    {

        /// <summary>
        /// Relative name, so it is resolved against the process's current working directory and not
        /// the assembly folder.
        /// </summary>
        private const string CONFIG_FILENAME = "cdx_config.xml";
        private const string LOG_FILENAME = "HPCDLOG.LOG";
        private const string LOG_PATH_NODE = @"config/LogPath";
        /// <summary>
        /// Static, so it is shared by every instance and by concurrent runs. RunDiagnostic resets
        /// it to 0 and increments it before each device, making it 1-based while that device's
        /// diagnostic runs.
        /// </summary>
        public static int DeviceNumber = 0;

        /// <summary>
        /// When true, the Fusion version gate in AreFusionPrerequisitesMet and the old-Fusion
        /// single-empty-device fallback in PopulateDeviceList are bypassed.
        /// </summary>
        private bool isDebug = false;

        /// <summary>
        /// Fusion version last read; used to check the prerequisites of a diagnostic.
        /// </summary>
        public static Version FusionVersion = new Version(0, 0, 0, 0);
        public string Name { get; set; }
        /// <summary>
        /// Used as the start time of every synthetic TaskResponse this class builds, so those
        /// responses span from construction to the moment of failure.
        /// </summary>
        public DateTime SessionStartTime { get; }
        /// <summary>
        /// Stamped only into responses from ErrorDiagnosticResult; the prerequisite failure
        /// responses use Guid.Empty instead.
        /// </summary>
        public Guid SessionGuid { get; }

        /// <summary>
        /// Fallback log file used when a configured or program-data directory cannot be confirmed
        /// to exist.
        /// </summary>
        private const string DEFAULT_PATH = @"C:\Windows\Logs\HpFus\HPCDLOG.LOG";

        /// <summary>
        /// Filled lazily by PopulateDeviceList and reused afterwards. Once set, later runs without
        /// an explicit device list get the same devices whatever the diagnostic.
        /// </summary>
        public DeviceList DevList { get; set; }
        public EventClass EventClass { get; set; }
        /// <summary>
        /// Passed to DeviceCollector.GetSystemDevices when the device list is built.
        /// </summary>
        public DiagnosticModule Module { get; set; }

        public BaseDiagnosticPackage()
        {
            this.Name = "Base Diagnostic Package";
            SessionStartTime = DateTime.UtcNow;
            SessionGuid = Guid.NewGuid();
            Module = DiagnosticModule.Undefined;
            // Chooses the log location in priority order: UWP local app data, then LogPath from
            // cdx_config.xml, then the program-data folder for TPA execution. If none applies,
            // including a config file without a LogPath node, the log file name is left as it was.
            if (UwpDectionHelper.IsRunningAsUwp())
            {
                CDXCmnData.GetInstance().LogOut.SetLogFileName(UwpDectionHelper.GetUWPLocalAppDataFilePath() + "\\" + LOG_FILENAME);
                return;
            }
            if (File.Exists(CONFIG_FILENAME))
            {
                XmlDocument configXml = new XmlDocument();
                // With no resolver, external resources referenced from the XML (DTDs, entities)
                // are not fetched while loading.
                configXml.XmlResolver = null;
                configXml.Load(CONFIG_FILENAME);
                if (configXml.SelectSingleNode(LOG_PATH_NODE) != null)
                {
                    string logPath = configXml.SelectSingleNode(LOG_PATH_NODE).InnerText;
                    // CreateDirectory throws on failure rather than returning a non-existing
                    // result, and nothing in this branch catches it. A bad LogPath therefore makes
                    // the constructor throw, unlike the TPA branch below.
                    if (Directory.Exists(logPath))
                    {
                        CDXCmnData.GetInstance().LogOut.SetLogFileName(Path.Combine(logPath,LOG_FILENAME));
                    } else if (Directory.CreateDirectory(logPath).Exists) 
                    {
                        CDXCmnData.GetInstance().LogOut.SetLogFileName(Path.Combine(logPath, LOG_FILENAME));
                    } else
                    {
                        CDXCmnData.GetInstance().LogOut.SetLogFileName(DEFAULT_PATH);
                    }
                    return;
                }

            } else if (UtilitiesHelper.IsTPAExecution(isDebug))
            {
                // Exceptions from building or creating this folder are logged and swallowed, so
                // construction still succeeds with the log name unchanged.
                try
                {
                    string path = Environment.ExpandEnvironmentVariables("%programdata%") + @"\HP\ExternalApps\Diagnostics\Logs";
                    if (Directory.Exists(path))
                    {
                        CDXCmnData.GetInstance().LogOut.SetLogFileName(Environment.ExpandEnvironmentVariables(path + @"\" + LOG_FILENAME));
                    }
                    else if (Directory.CreateDirectory(path).Exists)
                    {
                        CDXCmnData.GetInstance().LogOut.SetLogFileName(Environment.ExpandEnvironmentVariables(path + @"\" + LOG_FILENAME));
                    }
                    else
                    {
                        CDXCmnData.GetInstance().LogOut.SetLogFileName(DEFAULT_PATH);
                    }
                }
                catch (Exception e)
                {
                    CDXCmnData.GetInstance().LogOut.Error(555223, "Exception Thrown in BaseDiagnosticPackage constructor, " + e.Message, 0);
                }
                CDXCmnData.GetInstance().LogOut.Dbg3(0, "Exiting BaseDiagnosticPackage()", 0);
            }
        }

        /// <summary>
        /// Call method to get current fusion log file name.
        /// </summary>
        /// <returns>Log file name</returns>
        public string GetLogFileName()
        {
            // Reads from the process-wide CDXCmnData singleton, so every package instance reports
            // the same file.
            return CDXCmnData.GetInstance().LogOut.GetLogFileName();
        }

        /// <summary>
        /// Call method to get current severity level of the log.
        /// </summary>
        /// <returns>Severity level as integer</returns>
        public int SystemSeverityLevel()
        {
            // The logger's severity enum is exposed as its underlying integer.
            return (int)CDXCmnData.GetInstance().LogOut.SystemSeverityLevel();
        }

        /// <summary>
        /// Call method to set current fusion log file name.
        /// </summary>
        public void SetLogFileName(string inComing)
        {
            // Changes the singleton logger, so it affects every package instance and every later
            // log line.
            CDXCmnData.GetInstance().LogOut.SetLogFileName(inComing);
        }

        /// <summary>
        /// Call method to set fusion log severity.
        /// </summary>
        public void SetLogSeverity(int inComing)
        {
            // Also process-wide; the integer is handed to the logger unchanged.
            CDXCmnData.GetInstance().LogOut.SetLogSeverity(inComing);
        }

        /// <summary>
        /// Runs the diagnostic on a background task. On error, returns an error result.
        /// </summary>
        /// <param name="diagnostic">IDiagnostic to run</param>
        public async Task<IList<BaseDiagnosticResult>> RunDiagnosticAsync(IDiagnostic diagnostic, IDeviceList devList = null, IProgress<int> progress = null, string instance = "")
        {
            // Only a thin async wrapper: the synchronous device-list RunDiagnostic runs on a
            // thread-pool task so the caller is not blocked while diagnostics block on their own
            // tasks.
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering RunDiagnosticAsync(IDiagnostic)", 0);
            IList<BaseDiagnosticResult> results = new List<BaseDiagnosticResult>();
            try
            {
                CDXCmnData.GetInstance().LogOut.Dbg2(555220, "Starting Task.Run()", 0);
                results = await Task.Run<IList<BaseDiagnosticResult>>(() =>
                {
                    return RunDiagnostic(diagnostic, devList, progress, instance);
                });
                CDXCmnData.GetInstance().LogOut.Dbg2(555221, "Result count:" + results.Count, 0);
            }
            catch (Exception e)
            {
                // On exception, results is still the empty list created above, because the await
                // never assigned it. The returned list then holds just this one error result.
                LogItem logItem = CDXCmnData.GetInstance().LogOut.Error(555222, "Exception Thrown in BaseDiagnosticPackage.RunDiagnosticAsync, " + e.Message, 0);
                IDeviceItem device = null;
                if (devList != null)
                {
                    // The error result is tied to a copy of the first device when a list was
                    // supplied, otherwise to no device.
                    device = new DeviceItem((IDeviceItem)devList[0], "");
                }
                BaseDiagnosticResult diagnosticResult = ErrorDiagnosticResult(logItem.LogMessage, device);
                results.Add(diagnosticResult);
            }
            return results;
        }

        /// <summary>
        /// Runs the diagnostic designated by the CoreData object passed in. Returns a CoreData object for each result.
        /// </summary>
        /// <param name="inCore">CoreData Object to Diagnostic and Devices</param>
        public List<CoreData> RunDiagnostic(CoreData inCore, IDeviceList devList = null)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering RunDiagnostic(CoreData)", 0);
            // Resolves the diagnostic by reflection from inCore.TaskName. The result may be null
            // when inCore is null or the created object is not an IDiagnostic, and it is passed on
            // as is.
            IDiagnostic diagnostic = GetDiagnosticFromCoreData(inCore);
            var coreList = new List<CoreData>();
            // Each per-device result maps to one CoreData, so a diagnostic run on three devices
            // yields three entries.
            foreach (BaseDiagnosticResult result in RunDiagnostic(diagnostic, devList))
            {
                CoreData core = GetCoreDataFromDiagnosticResult(result);
                coreList.Add(core);
            }
            return coreList;
        }

        /// <summary>
        /// Checks to see if Fusion Prerequisites are met, then preps devices and runs diagnostic.
        /// </summary>
        /// <param name="diagnostic">IDiagnostic</param>
        /// <returns>IList of BaseDiagnosticResult</returns>
        public virtual IList<BaseDiagnosticResult> RunDiagnostic(IDiagnostic diagnostic, IDeviceList devList = null, IProgress<int> progress = null, string instance = "")
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering RunDiagnostic(IDiagnostic)", 0);
            IList<BaseDiagnosticResult> results = new List<BaseDiagnosticResult>();
            // Placeholder result. If the prerequisites fail, AreFusionPrerequisitesMet replaces it
            // through ref with a specific failure result, and that single result is what gets
            // returned.
            BaseDiagnosticResult currentResult = GetDefaultDiagnosticResult();
            if (AreFusionPrerequisitesMet(diagnostic, ref currentResult))
            {
                
                    CDXCmnData.GetInstance().LogOut.Dbg2(555222, "Fusion Prerequisites Met.", 0);

                // A null devList falls back to PopulateDeviceList, which builds DevList only on
                // its first call and returns the cached list afterwards.
                if (devList == null)
                {
                    CDXCmnData.GetInstance().LogOut.Dbg2(555223, "Device list OLD population method being called.", 0);
                    devList = PopulateDeviceList(diagnostic);
                }
                CDXCmnData.GetInstance().LogOut.Dbg2(555224, "Device list populated.", 0);

                // Each call restarts the shared counter, so DeviceNumber is 1 for the first
                // device, 2 for the second, and so on.
                DeviceNumber = 0;
                foreach (IDeviceItem device in devList)
                {
                    DeviceNumber++;
                    CDXCmnData.GetInstance().LogOut.Dbg2(555225, "Device: " + device.Name, 0);
                    // Without progress the two-argument overload is used, which calls the
                    // diagnostic's RunDiagnosticAsync(device) and so does not pass instance.
                    if(progress != null)
                    {
                        currentResult = RunDiagnostic(diagnostic, device, progress, instance);
                    } else { 
                        currentResult = RunDiagnostic(diagnostic, device);
                    }
                    // One result per device in list order; an empty device list therefore returns
                    // an empty list even though the prerequisites passed.
                    results.Add(currentResult);
                    CDXCmnData.GetInstance().LogOut.Dbg2(555226, JsonConvert.SerializeObject(currentResult.DiagnosticResponse), 0);
                }
            }
            else
            {
                // currentResult here is either the default placeholder or the failure result set
                // by AreFusionPrerequisitesMet.
                results.Add(currentResult);
                CDXCmnData.GetInstance().LogOut.Warn(557220, "Fusion prerequisites not met. Unable to run diagnostic", 0);
            }

            return results;
        }

        /// <summary>
        /// Runs the diagnostic on a single device and logs the overall result.
        /// </summary>
        /// <param name="diagnostic">IDiagnostic</param>
        /// <returns>BaseDiagnosticResult</returns>
        public BaseDiagnosticResult RunDiagnostic(IDiagnostic diagnostic, IDeviceItem device)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering RunDiagnostic(IDiagnostic, IDeviceItem)", 0);

            // Blocks on the diagnostic's task. Any exception surfaces wrapped in an
            // AggregateException and propagates to the caller, where RunDiagnosticAsync catches
            // it.
            BaseDiagnosticResult baseResult = diagnostic.RunDiagnosticAsync(device).Result;
            // The verdict is only logged; the caller receives the raw result.
            var overallResult = GetOverallResult(baseResult);
            CDXCmnData.GetInstance().LogOut.Normal(0, String.Format("Overall Result for {0}: {1}", device.Name, overallResult), 0);
            ResultManager resultsManager = new ResultManager(baseResult);
            resultsManager.WriteResultsToEventLog(135);
            return baseResult;
        }

        public BaseDiagnosticResult RunDiagnostic(IDiagnostic diagnostic, IDeviceItem device, IProgress<int> progress = null, string instance = "")
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering RunDiagnostic(IDiagnostic, IDeviceItem)", 0);

            // Same flow as the overload above, but forwards progress and instance to the
            // diagnostic.
            BaseDiagnosticResult baseResult = diagnostic.RunDiagnosticAsync(device, progress, instance).Result;
            var overallResult = GetOverallResult(baseResult);
            CDXCmnData.GetInstance().LogOut.Normal(0, String.Format("Overall Result for {0}: {1}", device.Name, overallResult), 0);
            ResultManager resultsManager = new ResultManager(baseResult);
            resultsManager.WriteResultsToEventLog(135);
            return baseResult;
        }

        /// <summary>
        /// Checks that Fusion is running and that its version meets the minimum version of the diagnostic.
        /// </summary>
        /// <returns>boolean</returns>
        protected bool AreFusionPrerequisitesMet(IDiagnostic diagnostic, ref BaseDiagnosticResult diagnosticResult)
        {

            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering AreFusionPrerequisitesMet()", 0);
            bool fusionPrereqsMet = true;
            // When the shared SkipFusionVersionCheck flag is set, both checks are skipped and the
            // method returns true without touching diagnosticResult or FusionVersion.
            if (!CDXCmnData.GetInstance().SkipFusionVersionCheck)
            {
                // On failure isFusionRunning has already put a not-running result into
                // diagnosticResult.
                if (!isFusionRunning(diagnostic, ref diagnosticResult))
                {
                    CDXCmnData.GetInstance().LogOut.Warn(557221, "Requisite fusion services not running", 0);
                    fusionPrereqsMet = false;
                }
                try
                {
                    // Updates the static FusionVersion that PopulateDeviceList later reads for its
                    // old-Fusion test.
                    FusionVersion = UtilitiesHelper.GetFusionVersionViaWMI();
                } catch(Exception ex)
                {
                   CDXCmnData.GetInstance().LogOut.Error(558220, ex.Message, 0);
                   FusionVersion = new Version(0,0,0,0);
                }
                FusionVersionChecker fusionVersionChecker = new FusionVersionChecker(FusionVersion, diagnostic.MinimumFusionVersion);
                // fusionPrereqsMet guards this branch so that a not-running result set above is
                // not overwritten by a too-old result.
                if (!isDebug && fusionPrereqsMet && !fusionVersionChecker.isSupported())
                {
                    List<ISolution> solutions = new List<ISolution>() { };
                    // Looks the code up by its six-digit, zero-padded text and then puts the 708
                    // prefix in front of the returned Code string.
                    Utilities.ReturnCodes.ReturnCode returnCode = GetReturnCodeFromXML(ConvertDiagnosticResultCodetoString(DiagnosticResultCode.FusionTooOld));
                    returnCode.Code = "708" + returnCode.Code;
                    // The description from the XML is used as a format string: {0} receives the
                    // detected version and {1} the diagnostic's minimum.
                    returnCode.ErrorDescription = string.Format(returnCode.ErrorDescription, FusionVersion, diagnostic.MinimumFusionVersion);
                    TaskResponse taskResponse = new TaskResponse(diagnostic.Name, diagnostic.Description, returnCode.ErrorDescription, SessionStartTime, DateTime.UtcNow, Guid.Empty, string.Empty, 5, returnCode.CodeAsInt, SolutionType.Undefined);
                    diagnosticResult = new BaseDiagnosticResult(new Dictionary<TaskResponse, List<ISolution>> { { taskResponse, solutions } }, new DeviceItem());
                    fusionPrereqsMet = false;
                }
            }

            return fusionPrereqsMet;
        }

        /// <summary>
        /// Proactively fills DevList if device list was never populated.
        /// <para/> Diagnostics without a device, or an old Fusion, get a single empty device; some diagnostics get only the first system device.
        /// </summary>
        /// <param name="diagnostic">IDiagnostic</param>
        /// <returns>Fills DevList and returns IDeviceList</returns>
        private IDeviceList PopulateDeviceList(IDiagnostic diagnostic)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering PopulateDeviceList()", 0);
            bool fusionTooOld = FusionVersion.Minor <= 54;
            bool skipFusionVersionCheck = CDXCmnData.GetInstance().SkipFusionVersionCheck || isDebug;
            // Building happens only once per instance. Later calls skip this block and return the
            // existing list, even for a different diagnostic.
            if (DevList == null)
            {
                DevList = new DeviceList();
                // A diagnostic without a device, or a too-old Fusion when version checks are not
                // skipped, gets exactly one empty DeviceItem so the run loop still executes once.
                if (IsADiagnosticWithoutADevice(diagnostic) || (fusionTooOld && !skipFusionVersionCheck))
                {
                    DevList.Add(new DeviceItem());
                }
                else
                {
                    DevList.Clear();
                    // Blocks on device collection for the current Module.
                    IList<IDeviceItem> listDevices = DeviceCollector.GetSystemDevices(this.Module).Result;

                    // Exact, case-sensitive name match; these diagnostics run against only the
                    // first collected device instead of all of them.
                    if (diagnostic.Name == "Cpu Speed Test" || diagnostic.Name == "CPU Stress Task" || diagnostic.Name == "CPU Extended Stress Task" || diagnostic.Name == "WMI CPU Temperature Read" || diagnostic.Name == "WMI Fan Speed Read" || diagnostic.Name == "Mouse Touchpad Pointer Test" || diagnostic.Name == "Mouse Touchpad Scroll Test" || diagnostic.Name == "Mouse Touchpad Drag & Drop Test" || diagnostic.Name == "Keyboard Test")
                    {
                        IDeviceItem device = listDevices.FirstOrDefault();
                        // Each device is cast to IListDevice to fit DeviceList; a device of
                        // another type makes the cast throw InvalidCastException.
                        DevList.Add((IListDevice)device);
                    }
                    else
                    {
                        foreach (IDeviceItem device in listDevices)
                        {
                            // Every collected device is added in collection order, so the
                            // diagnostic runs once per device.
                            DevList.Add((IListDevice)device);
                        }
                    }
                }

            }
            return DevList;

        }

        /// <summary>
        /// True only when the diagnostic's Name exactly matches a key in the table below; the
        /// boolean values are not read.
        /// </summary>
        private bool IsADiagnosticWithoutADevice(IDiagnostic diagnostic)
        {
            bool isIt = false;
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering IsDiagnosticWithoutDevice()", 0);
            Dictionary<string, bool> diagnosticsWithoutDevices = new Dictionary<string, bool>
            {
                { "Battery Health Test", true },
                { "AC Adapter Test", true },
                { "Audio service diagnostic", true },
                { "Network Connectivity Incident diagnostic", true },
                { "Network Web Incident diagnostic", true },
                { "Network DNS Incident diagnostic", true },
                { "Network Sharing Incident diagnostic", true }
            };
            if (diagnosticsWithoutDevices.ContainsKey(diagnostic.Name))
            {
                isIt = true;
            }
            return isIt;
        }

        /// <summary>
        /// Pads non-negative codes with leading zeros to six characters, the form the return-code
        /// lookup in AreFusionPrerequisitesMet uses. For example 42 becomes "000042", while -5
        /// stays "-5" and 1234567 stays as is.
        /// </summary>
        private string ConvertDiagnosticResultCodetoString(DiagnosticResultCode resultCode)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering ConvertDiagnosticResultCodetoString()", 0);
            int intResult = (int)resultCode;
            int numChars = 6;
            string returnValue = intResult.ToString();
            if (intResult >= 0)
            { // negative values are not padded.
                while (returnValue.Length < numChars)
                { returnValue = "0" + returnValue; }
            }
            return returnValue;
        }

        /// <summary>
        /// Runs each diagnostic of the list in turn.
        /// </summary>
        /// <param name="diagnostics">IList of IDiagnostic passed in from user application.</param>
        public async Task RunDiagnostics(IList<IDiagnostic> diagnostics)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering RunDiagnostics(IList<IDiagnostic>)", 0);

            foreach (IDiagnostic item in diagnostics)
            {
                await item.RunDiagnosticAsync();
            }
        }

        /// <summary>
        /// Builds a new parser over Return_Codes.xml, a relative path, on every call and returns
        /// its entry for codeStr.
        /// </summary>
        private Utilities.ReturnCodes.ReturnCode GetReturnCodeFromXML(string codeStr)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering GetReturnCodeFromXML()", 0);
            var returnCodeParser = new Utilities.ReturnCodes.ReturnCodeParser("Return_Codes.xml");
            var returnCode = returnCodeParser.GetReturnForCode(codeStr);
            CDXCmnData.GetInstance().LogOut.Normal(0, "Successfully loaded return_codes.xml", 0);
            return returnCode;
        }

        /// <summary>
        /// Calculates the overall results of the diagnostics.
        /// </summary>
        /// <param name="diagnosticResult">IDiagnosticResult</param>
        /// <returns>Enum value of OverallResult</returns>
        protected OverallResult GetOverallResult(BaseDiagnosticResult diagnosticResult)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering GetOverallResult()", 0);
            var overallResult = OverallResult.Successful;
            var successfulCount = 0;

            if (diagnosticResult != null && diagnosticResult.TaskResponses != null)
            {
                foreach (var response in diagnosticResult.TaskResponses)
                {
                    if (response.Key.StatusId == 0)
                    {
                        successfulCount++;
                    }
                }
            }

            if (successfulCount == 0)
            {
                overallResult = OverallResult.Fail;
            }
            else if (successfulCount != diagnosticResult.TaskResponses.Count)
            {
                overallResult = OverallResult.CompletedWithErrors;
            }

            return overallResult;
        }

        /// <summary>
        /// Returns no diagnostic list; always null.
        /// </summary>
        /// <returns>CoreData object</returns>
        public CoreData GetDiagnosticListAsync()
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering GetDiagnosticListAsync()", 0);
            return null;
        }

        /// <summary>
        /// Runs each diagnostic described in the list.
        /// </summary>
        /// <param name="inList">List of CoreData objects containing the list of diagnostics to run</param>
        /// <returns>List of CoreData objects with both the result codes/messages and devices, if necessary</returns>
        public List<CoreData> RunDiagnostics(List<CoreData> inList)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering RunDiagnostics(IList<CoreData>)", 0);
            var returnList = new List<CoreData>();

            foreach (CoreData core in inList)
            {
                returnList.AddRange(RunDiagnostic(core));
            }
            return returnList;
        }

        private IDiagnostic GetDiagnosticFromCoreData(CoreData coreData)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering GetDiagnosticFromCoreData", 0);
            if (coreData == null)
            {
                return null;
            }

            // The cast yields null when TaskName names a type that is not an IDiagnostic, which is
            // why the null check follows.
            var returnClass = GetInstance(coreData.TaskName) as IDiagnostic;
            if (returnClass != null)
            {
                return returnClass;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The name is taken relative to BaseDiagnostic's namespace, so callers pass it without
        /// that prefix. Type.GetType returns null for a name it cannot resolve, and
        /// Activator.CreateInstance then throws. The type also needs a public parameterless
        /// constructor.
        /// </summary>
        public object GetInstance(string strFullyQualifiedName)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering GetInstance", 0);
            var pdNamespace = typeof(BaseDiagnostic).Namespace + ".";

            return Activator.CreateInstance(Type.GetType(pdNamespace + strFullyQualifiedName));
        }

        /// <summary>
        /// Most fields come from DiagnosticResponse; TaskVersion comes from the first key the
        /// TaskResponses dictionary enumerates.
        /// </summary>
        protected CoreData GetCoreDataFromDiagnosticResult(BaseDiagnosticResult result)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering GetCoreDataFromDiagnosticResult", 0);
            return new CoreData
            {
                TimeStamp = result.DiagnosticResponse.EndTime.ToString(),
                TaskName = result.DiagnosticResponse.Name,
                TaskID = result.DiagnosticResponse.TestId.ToString(),
                TaskVersion = result.TaskResponses.Keys.FirstOrDefault().Version,
                ReturnCode = result.DiagnosticResponse.ResultCode,
                ReturnMessage = result.DiagnosticResponse.ErrorDescription,
                Result = result.DiagnosticResponse.StatusId.ToString()
            };
        }

        /// <summary>
        /// Maps results one-to-one in list order using GetCoreDataFromDiagnosticResult.
        /// </summary>
        protected List<CoreData> GetCoreDataListFromDiagnosticResultList(List<BaseDiagnosticResult> results)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering GetCoreDataListFromDiagnosticResultList", 0);
            var list = new List<CoreData>();
            foreach (BaseDiagnosticResult result in results)
            {
                CoreData core = GetCoreDataFromDiagnosticResult(result);
                list.Add(core);
            }
            return list;
        }

        /// <summary>
        /// Gives RunDiagnostic a non-null result to return even when no prerequisite check replaces
        /// it.
        /// </summary>
        protected BaseDiagnosticResult GetDefaultDiagnosticResult()
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering GetDefaultDiagnosticResult", 0);
            TaskResponse taskResponse = new TaskResponse("Default", "Default task response to avoid null exceptions.", "", SessionStartTime, DateTime.UtcNow, new Guid(), "", 5, 708000003, SolutionType.Undefined);
            return new BaseDiagnosticResult(new Dictionary<TaskResponse, List<ISolution>> { { taskResponse, new List<ISolution>() } }, new DeviceItem());
        }

        /// <summary>
        /// When Fusion is not running, result is replaced through ref with a single response built
        /// from the FusionNotRunning return code. That code is looked up by its plain decimal text,
        /// without the six-digit padding the too-old lookup uses.
        /// </summary>
        protected bool isFusionRunning(IDiagnostic diagnostic, ref BaseDiagnosticResult result)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering isFusionRunning", 0);
            bool isRunning = true;
            if (!UtilitiesHelper.IsFusionRunning())
            {
                List<ISolution> solutions = new List<ISolution>() { };
                Dictionary<TaskResponse, List<ISolution>> responses = new Dictionary<TaskResponse, List<ISolution>>();
                Utilities.ReturnCodes.ReturnCode returnCode = GetReturnCodeFromXML(((int)DiagnosticResultCode.FusionNotRunning).ToString());
                TaskResponse taskResponse = new TaskResponse(diagnostic.Name, diagnostic.Description, returnCode.ErrorDescription, SessionStartTime, DateTime.UtcNow, Guid.Empty, string.Empty, 5, returnCode.CodeAsInt, SolutionType.Undefined);
                responses.Add(taskResponse, solutions);
                result = new BaseDiagnosticResult(responses, new DeviceItem());
                isRunning = false;
            }
            CDXCmnData.GetInstance().LogOut.Normal(0, "Is Fusion running? " + isRunning, 0);
            return isRunning;
        }

        /// <summary>
        /// Blocks on the solution's task, then writes its result to the event log the same way a
        /// diagnostic run does.
        /// </summary>
        protected BaseDiagnosticResult RunSolution(ISolution solution)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering RunSolution", 0);
            BaseDiagnosticResult solutionResult = null;
            solutionResult = solution.RunSolutionAsync().Result;
            var overallResult = GetOverallResult(solutionResult);
            var resultsManager = new ResultManager(solutionResult);
            CDXCmnData.GetInstance().LogOut.Dbg2(44120, "Prepping write to event log from RunSolution", 0);
            resultsManager.WriteResultsToEventLog(135);
            return solutionResult;
        }

        /// <summary>
        /// Refreshes the shared FusionVersion first, and a failed WMI read is not caught here,
        /// unlike in AreFusionPrerequisitesMet.
        /// </summary>
        public bool IsSupported(IDiagnostic diagnostic)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(0, "Entering IsSupported", 0);
            FusionVersion = UtilitiesHelper.GetFusionVersionViaWMI();
            FusionVersionChecker checker = new FusionVersionChecker(diagnostic);
            return checker.isSupported();
        }

        /// <summary>
        /// Uses -1 for both status and code, and this package's Name and SessionGuid, so the result
        /// can be told apart from real diagnostic output.
        /// </summary>
        protected BaseDiagnosticResult ErrorDiagnosticResult(string errorMessage, IDeviceItem currentDevice)
        {
            TaskResponse taskResponse = new TaskResponse(Name, "ErrorDiagnosticResult", errorMessage, SessionStartTime, DateTime.UtcNow, SessionGuid, "N/A", -1, -1, SolutionType.Undefined);
            List<ISolution> solutions = new List<ISolution>();

            return new BaseDiagnosticResult(new Dictionary<TaskResponse, List<ISolution>> { { taskResponse, solutions } },
                currentDevice);
        }
    }
}
