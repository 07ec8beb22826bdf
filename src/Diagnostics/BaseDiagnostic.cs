/*
 * Provides the shared base for diagnostics. Its constructor points the process-wide logger at a
 * log file chosen by the running environment, and the public log helpers forward to that same
 * logger singleton. The parameterless RunDiagnosticAsync runs GenericTest on a thread-pool thread
 * and wraps its single response, with no solutions, in a BaseDiagnosticResult for a blank device.
 * The device-taking overloads throw NotSupportedException unless a derived class overrides them.
 */
using HP.Vision.HW.Devices;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HP.Vision.Models.CDX;
using System.IO;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities.ReturnCodes;
using System.Xml;
using System.Net.NetworkInformation;
using System.Net.Http;
using HP.CDX.Utils.MgrTran;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Diagnostics
{
    public abstract class BaseDiagnostic : IDiagnostic
    {
        /// <summary>
        /// This is always false while the base constructor runs, because no derived constructor
        /// body has executed yet, so the TPA check below always receives false.
        /// </summary>
        protected bool isDebug = false;

        #region Members and Properties

        /// <summary>
        /// Stays -1 unless a derived class overrides it.
        /// </summary>
        public virtual int DiagnosticId { get; } = -1;

        public virtual  Version MinimumFusionVersion { get; set; } = new Version(FusionReleaseConstants.MINIMUM_CDX_FUSION_VERSION);

        public abstract string Name { get; }

        public abstract string Description { get; }

        public virtual bool CancellationPending { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Chooses the log file in priority order: the UWP local app data folder, then the LogPath
        /// node of config.xml in the working directory, then the program-data diagnostics folder
        /// when UtilitiesHelper.IsTPAExecution says so. If config.xml exists without a LogPath
        /// node, or no branch applies, the logger keeps whatever file it already had.
        /// logComponentName is not used here.
        /// </summary>
        public BaseDiagnostic(string logComponentName = "BaseDiagnostic")
        {
            if (UwpDectionHelper.IsRunningAsUwp())
            {
                CDXCmnData.GetInstance().LogOut.SetLogFileName($@"{UwpDectionHelper.GetUWPLocalAppDataFilePath()}\VendorCDLOG.LOG");
            }
            else if (File.Exists("config.xml"))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load("config.xml");

                if (doc.SelectSingleNode("config/LogPath") != null)
                {
                    // Environment variables in the configured path are expanded, and a missing
                    // folder is created before use; the fixed Windows logs path is used only if
                    // the folder still reports as absent.
                    string logPath = Environment.ExpandEnvironmentVariables(doc.SelectSingleNode("config/LogPath").InnerText);
                    if (Directory.Exists(logPath))
                    {
                        CDXCmnData.GetInstance().LogOut.SetLogFileName($@"{logPath}\VendorCDLOG.LOG");
                    }
                    else if (Directory.CreateDirectory(logPath).Exists)
                    {
                        CDXCmnData.GetInstance().LogOut.SetLogFileName($@"{logPath}\VendorCDLOG.LOG");
                    }
                    else
                    {
                        CDXCmnData.GetInstance().LogOut.SetLogFileName(@"C:\Windows\Logs\VendorFus\VendorCDLOG.LOG");
                    }
                }
            }
            else if (UtilitiesHelper.IsTPAExecution(isDebug))
            {
                string varLogDiagPath = Environment.ExpandEnvironmentVariables("%programdata%") + @"\Vendor\ExternalApps\Diagnostics\Logs";
                if (Directory.Exists(varLogDiagPath))
                {
                    CDXCmnData.GetInstance().LogOut.SetLogFileName(Environment.ExpandEnvironmentVariables($@"{varLogDiagPath}\VendorCDLOG.LOG"));
                }
                else if (Directory.CreateDirectory(varLogDiagPath).Exists)
                {
                    CDXCmnData.GetInstance().LogOut.SetLogFileName(Environment.ExpandEnvironmentVariables($@"{varLogDiagPath}\VendorCDLOG.LOG"));
                }
                else
                {
                    CDXCmnData.GetInstance().LogOut.SetLogFileName(@"C:\Windows\Logs\VendorFus\VendorCDLOG.LOG");
                }
            }
        }

        #endregion

        #region Actions (Overridable)

        /// <summary>
        /// These helpers act on the shared logger singleton, so a change made through one
        /// diagnostic affects all others in the process.
        /// </summary>
        public string GetLogFileName()
        {
            return CDXCmnData.GetInstance().LogOut.GetLogFileName();
        }

        public int SystemSeverityLevel()
        {
            return (int)CDXCmnData.GetInstance().LogOut.SystemSeverityLevel();
        }

        public void SetLogFileName(string inComing)
        {
            CDXCmnData.GetInstance().LogOut.SetLogFileName(inComing);
        }

        public void SetLogSeverity(int inComing)
        {
            CDXCmnData.GetInstance().LogOut.SetLogSeverity(inComing);
        }

        public Task<string> GetDiagnosticListAsync()
        {
            // Throws at the call itself rather than returning a faulted task, because the method
            // is not async.
            throw new NotSupportedException();
        }

        public async Task<BaseDiagnosticResult> RunDiagnosticAsync()
        {
            // A blank device; BaseDiagnosticResult stores its own copy of it.
            IDeviceItem device = new DeviceItem();

            return await Task.Run(() =>
            {
                Dictionary<TaskResponse, List<ISolution>> taskResponses = new Dictionary<TaskResponse, List<ISolution>>();
                List<ISolution> solutions = new List<ISolution>();
                // GenericTest always yields a null solution, so the list stays empty; its response
                // is the only key and therefore becomes the result's DiagnosticResponse.
                GenericTest(out TaskResponse taskResponse, out ISolution solution);

                if (solution != null)
                {
                    solutions.Add(solution);
                }

                taskResponses.Add(taskResponse, solutions);
                return new BaseDiagnosticResult(taskResponses, device);
            });
        }

        /// <summary>
        /// Runs the Diagnostic
        /// </summary> 
        /// <returns></returns>
        public virtual Task<BaseDiagnosticResult> RunDiagnosticAsync(IDeviceItem device)
        {
            // Calling the base version throws at once, so derived diagnostics must override these
            // overloads to run.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Runs the Diagnostic
        /// </summary>
        /// <returns></returns>
        public virtual Task<BaseDiagnosticResult> RunDiagnosticAsync(IDeviceItem device, IProgress<int> progress = null, string instance = "")
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Actions (Private/Internal)

        /// <summary>
        /// Generic test method
        /// </summary>
        /// <param name="taskResponse"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        private string GenericTest(out TaskResponse taskResponse, out ISolution solution)
        {
            // Builds a placeholder response with both timestamps taken at call time and a fresh
            // random GUID as test id. The statusId argument is 0 and the local statusId, -1, is
            // passed as the result code. The returned string is always empty and is ignored by the
            // caller.
            solution = null;
            DateTime startTime = DateTime.UtcNow;
            int statusId = -1;

            taskResponse = new TaskResponse("Generic Test",
                "Description of generic test",
                "Description of error from generic test",
                startTime,
                DateTime.UtcNow,
                Guid.NewGuid(),
                string.Empty,
                0,
                statusId,
                SolutionType.Undefined);

            return string.Empty;
        }

        #endregion
    }
}
