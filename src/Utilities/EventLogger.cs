using Ixvevo.Bridge.Client.SDKs.CDXConnectorSDK;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    /// <summary>
    /// Sends event payloads through the connector, and can also write straight to the Windows event
    /// log.
    /// </summary>
    public class EventLogger
    {
        #region DLLImports

        /// <summary>
        /// The W entry point with CharSet.Unicode marshals the strings as UTF-16.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)] // ANSI/Wide
        static extern bool ReportEventW(
        IntPtr hEventLog,
        UInt16 wType,
        UInt16 wCategory,
        UInt32 dwEventID,
        IntPtr lpUserSid,
        UInt16 wNumString,
        UInt32 dwDataSize,
        string[] lpString,
        string lvRawData);

        // Registers the target source of the event reporter
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)] // ANSI/Wide
        private static extern IntPtr RegisterEventSourceW(
           string UNCServerName,
           string SourceName);

        // Releases the handle of the event reporter
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DeregisterEventSource(IntPtr hEventLog);

    #endregion

        /// <summary>
        /// Inter layer function for EventLogs
        /// </summary>
        /// <param name="data"></param>
        public static async Task<string> SendEvent(string data)
        {
            // Connector exceptions reach the caller. ResultManager depends on this to switch to
            // the direct event-log write.
            return await SendEventLog(data) ;
        }
        
        static async Task<string> SendEventLog(string jsonInputData)
        {
            
           var returnstring = await ConnectorHelper.CDXConnection(jsonInputData);
            return returnstring;
        }
        /// <summary>
        /// logging into windows event logger
        /// </summary>
        public static bool SendEventWithoutFusion(string message = "")
        {
            // The source is registered for this one call and deregistered before the method
            // returns.
            IntPtr eventSource = RegisterEventSourceW(string.Empty, "HPDiagnostics");
            // Event type 0 is EVENTLOG_SUCCESS. The message is the single insertion string, and no
            // binary data is attached because the data size is 0.
            bool reported = ReportEventW(
                eventSource,                            //Event Log Handle
                0,                                      //Event Type
                4,                                      //Event Category 
                134,                                    //Event ID
                IntPtr.Zero,                            //no user security identifier
                1,                                      //number of strings to be merged
                0,                                      //length of data to be logged in binary format
                new[] { message },                      //strings to be logged
                string.Empty);                          //pointer to data that needs to be logged
            DeregisterEventSource(eventSource);
            // False means ReportEventW failed. Because SetLastError is set, the Win32 error code
            // can be read right after this call.
            return reported;
        }



    }
}
