using Ixvevo.Bridge.Client.SDKs.SmbiosSDK;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    public class UtilitiesHelper
    {
        private const string LOG_FILENAME = "HPCDLOG.LOG";
        private const string FUSION_PROCESS_NAME = "HpFusion";

        /// <summary>
        /// The default log file, in the temp folder.
        /// </summary>
        public static string LogFileNamePath()
        {
            // Path.GetTempPath is per user, so each account gets its own log file.
            return Path.Combine(Path.GetTempPath(), LOG_FILENAME);
        }

        /// <summary>
        /// Now, UTC, in the round-trip format.
        /// </summary>
        public static string GetUTCNowTimeString()
        {
            return DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A round-trip time string back to a UTC DateTime; an empty or unreadable one gives default(DateTime).
        /// </summary>
        public static DateTime ParseUTCNowTimeString(string inComing)
        {
            DateTime hold;
            // A string without an offset is read as UTC, and one with an offset is converted to
            // UTC, so the result's Kind is Utc.
            if (!DateTime.TryParse(inComing, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out hold))
            {
                hold = default(DateTime);
            }
            return hold;
        }

        /// <summary>
        /// True when debugging, or when this process is the Touchpoint Analytics client.
        /// </summary>
        public static bool IsTPAExecution(bool isDebug)
        {
            string processName = Process.GetCurrentProcess().ProcessName;
            // Exact, case-sensitive name match.
            return isDebug || processName == "TouchpointAnalyticsClient" || processName == "TouchpointAnalyticsClientService";
        }

        /// <summary>
        /// True when a process of the Fusion service runs.
        /// </summary>
        public static bool IsFusionRunning()
        {
            return Process.GetProcessesByName(FUSION_PROCESS_NAME).Length > 0;
        }

        /// <summary>
        /// Fusion's installed version, read through WMI (Windows only: elsewhere it throws).
        /// </summary>
        public static Version GetFusionVersionViaWMI()
        {
            Version hold = new Version(0, 0, 0, 0);
            using (var searcher = new ManagementObjectSearcher("SELECT Version FROM Win32_Product WHERE Name LIKE '%Fusion%'"))
            {
                foreach (ManagementBaseObject product in searcher.Get())
                {
                    hold = new Version((string)product["Version"]);
                }
            }
            return hold;
        }

        /// <summary>
        /// The serial number of SMBIOS System Information; empty when there is none.
        /// </summary>
        public static async Task<string> GetSerialNumberAsync()
        {
            List<string> hold = await SMBiosHelper.ReadString(1, 7);
            return hold.Count != 0 ? hold[0] : string.Empty;
        }

        /// <summary>
        /// The born-on date of SMBIOS BIOS Information; DateTime.MinValue when there is none.
        /// </summary>
        public static async Task<DateTime> GetBornOnDateAsync()
        {
            List<string> hold = await SMBiosHelper.ReadString(0, 8);
            // Accepts only MM/dd/yyyy or MM/dd/yy; any other string throws FormatException instead
            // of returning MinValue.
            return hold.Count != 0 ? DateTime.ParseExact(hold[0], new[] { "MM/dd/yyyy", "MM/dd/yy" }, CultureInfo.InvariantCulture, DateTimeStyles.None) : DateTime.MinValue;
        }
    }
}
