/*
 * Builds a flat record of one diagnostic run from a CDXDataContract, a TaskResponse or another
 * record, adds host details such as BIOS vendor, family and the entry assembly's path and file
 * version, and renders it as "Name = value" lines for an event payload. PopulatePassOrFailId
 * derives the application file name from that path and collects the serial number and warranty
 * start date. It then encodes a failure ID from the hex error code and a pass ID from the return
 * code's severity, each under its own condition. Both encoders take a type value from per-instance
 * tables keyed by that file name, so SetErrorCode and SetWinDiagsTestInfo must run before
 * PopulatePassOrFailId to count.
 */
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities;
using HP.Vision.Models.CDX;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities.ReturnCodes;


namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes
{
    public class EventClass
    {
       // Private Member fields

        private string _command = string.Empty;
        private string _applicationName = string.Empty;
        private string _version = string.Empty;
        private string _packageVersion = string.Empty;
        private string _sessionID = string.Empty;
        private string _family = string.Empty;
        private string _vendor = string.Empty;
        private string _taskName = string.Empty;
        private string _taskId = string.Empty;
        private string _taskVersion = string.Empty;
        private string _result = string.Empty;
        private string _passId = string.Empty;
        private string _failureId = string.Empty;
        private string _errorCode = string.Empty;
        private string _vendorCode = string.Empty;
        private string _returnCode = string.Empty;
        private string _duid = string.Empty;
        private string _serviceCode = string.Empty;

        /// <summary>
        /// Start and stop times are kept as parsed or supplied; the payload prints them in
        /// round-trip form and, for event 134, also in local time.
        /// </summary>
        private DateTime _uStartTime;
        private DateTime _uStopTime;
        /// <summary>
        /// Null until GetSerialNumber runs, then the collected serial or "Not Applicable" when it
        /// comes back empty; it is passed into the failure ID encoder.
        /// </summary>
        private string _serialNumber = null;
        /// <summary>
        /// Version info of the entry assembly, set by GetApplicationInfo or the copy constructor;
        /// its FileVersion is passed into the pass ID encoder.
        /// </summary>
        private FileVersionInfo CallingAppInfo;
        /// <summary>
        /// Stays at DateTime's default until GetWarrantyStartDate runs; its year, month and day
        /// feed the failure ID.
        /// </summary>
        private DateTime _warrantyStartDate;
        /// <summary>
        /// When true, TurnOnIdGenerationforDebug replaces this instance's table values before IDs
        /// are encoded; in this class only the copy constructor assigns it.
        /// </summary>
        private bool isDebug = false;
        /// <summary>
        /// Test id and type handed to the pass ID encoder; constructors zero them and
        /// SetWinDiagsTestInfo overwrites them.
        /// </summary>
        private WinDiagsVersionInfo winDiagsTestInfo;


        /// <summary>
        /// Per-application type values for the failure ID encoder, held as ints.
        /// </summary>
        static int VERSION_INFO_NUMBER_DEVICECHECK_FAILID = 53;  //Devicecheck
        static int VERSION_INFO_NUMBER_TPACLIENT_FAILID = 63;  //Touchpoint
        static int VERSION_INFO_NUMBER_CDXTESTER_FAILID = 73;  //CDXTester
        static int VERSION_INFO_NUMBER_HP_PC_HARDWARE_DIAGNOSTICS_WINDOWS_FAILID = 13;  //Hardware Diagnostics

        /// <summary>
        /// Per-application type values for the pass ID encoder, held as strings.
        /// </summary>
        static string VERSION_INFO_NUMBER_DEVICECHECK_PASSID = "16";  //Devicecheck
        static string VERSION_INFO_NUMBER_TPACLIENT_PASSID = "17";  //Touchpoint
        static string VERSION_INFO_NUMBER_CDXTESTER_PASSID = "18";  //CDXTester
        static string VERSION_INFO_NUMBER_HP_PC_HARDWARE_DIAGNOSTICS_WINDOWS_PASSID = "14";  //Hardware Diagnostics

        /// <summary>
        /// Keyed by the bare file name GetApplicationInfo derives from the entry assembly path; a
        /// name missing here yields no pass ID. Both Touchpoint executables share one value. Being
        /// an instance field, debug overrides change only this object.
        /// </summary>
        private Dictionary<string, string> PassIdDiagsType = new Dictionary<string, string> {
        { "HPDeviceCheck.exe", VERSION_INFO_NUMBER_DEVICECHECK_PASSID },
        { "TouchpointAnalyticsClient.exe", VERSION_INFO_NUMBER_TPACLIENT_PASSID },
        { "TouchpointAnalyticsClientService.exe", VERSION_INFO_NUMBER_TPACLIENT_PASSID },
        { "CDXTester.exe", VERSION_INFO_NUMBER_CDXTESTER_PASSID },
        {"HpHwDiagA.dll", VERSION_INFO_NUMBER_HP_PC_HARDWARE_DIAGNOSTICS_WINDOWS_PASSID }
        };
        /// <summary>
        /// Failure ID counterpart of PassIdDiagsType with the same keys; a name missing here yields
        /// no failure ID.
        /// </summary>
        private Dictionary<string, int> WarrantyIdDiagsType = new Dictionary<string, int> {
        { "HPDeviceCheck.exe", VERSION_INFO_NUMBER_DEVICECHECK_FAILID },
        { "TouchpointAnalyticsClient.exe", VERSION_INFO_NUMBER_TPACLIENT_FAILID },
        { "TouchpointAnalyticsClientService.exe", VERSION_INFO_NUMBER_TPACLIENT_FAILID },
        { "CDXTester.exe", VERSION_INFO_NUMBER_CDXTESTER_FAILID },
        {"HpHwDiagA.dll", VERSION_INFO_NUMBER_HP_PC_HARDWARE_DIAGNOSTICS_WINDOWS_FAILID }
        };
        /// <summary>
        /// Carries the test id and type that end up inside the pass ID.
        /// </summary>
        public struct WinDiagsVersionInfo
        {
            public int TestId;
            public int TestType;
        }
        /// <summary>
        /// Fills only the session ID; other strings stay empty and both times stay at DateTime's
        /// default.
        /// </summary>
        public EventClass()
        {
            _sessionID = CDXCmnData.GetInstance().SessionID;
        }
        /// <summary>
        /// Copies result, times and task fields from the contract's CoreData when it is non-null,
        /// then always adds session ID and host details.
        /// </summary>
        public EventClass(CDXDataContract inComing)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(56031, "Entering EventClass(CDXDataContract)");

            if (inComing != null)
            {
                _returnCode = inComing.CoreData.ReturnCode.ToString();
                _result = inComing.CoreData.Result;
                // Both times are parsed from the contract's strings: start from StateInfo, stop
                // from the CoreData timestamp.
                _uStartTime = UtilitiesHelper.ParseUTCNowTimeString(inComing.CoreData.StateInfo.StartTime);
                _uStopTime = UtilitiesHelper.ParseUTCNowTimeString(inComing.CoreData.TimeStamp);
                _taskVersion = inComing.CoreData.TaskVersion;
                // A null TaskID becomes an empty string; otherwise its text is lowercased.
                _taskId = (inComing.CoreData.TaskID == null) ? "" : inComing.CoreData.TaskID.ToString().ToLower();
                _taskName = inComing.CoreData.TaskName;
                // Task version, dash, Fusion version: "2.1" with Fusion 5.0 gives "2.1-5.0"; a
                // null Fusion version leaves "2.1-".
                _packageVersion = inComing.CoreData.TaskVersion + "-" + BaseDiagnosticPackage.FusionVersion?.ToString();
                if (inComing.CoreData.DeviceInfo != null)
                {
                    _duid = inComing.CoreData.DeviceInfo.DUID;
                }
                CDXCmnData.GetInstance().LogOut.Dbg2(56032, "Completed CDXDataContract additions.");
            }
            // Set whether or not the contract was null.
            _sessionID = CDXCmnData.GetInstance().SessionID;

            // If any host lookup throws, vendor, family, command and version all become "Unknown";
            // the application name derived from that command then matches no table key, so no IDs
            // are encoded.
            try
            {
                _vendor = CDXCmnData.GetInstance().BIOSVendor;
                _family = CDXCmnData.GetInstance().FamilyID;
                // Path of the process entry assembly; its file name later selects the ID table
                // entries.
                _command = Assembly.GetEntryAssembly().Location;
                _version = FileVersionInfo.GetVersionInfo(_command).FileVersion;
                winDiagsTestInfo = new WinDiagsVersionInfo { TestType = 0, TestId = 0 };// need to set to zero as we don't support FWLookups for modules in producer.
                CDXCmnData.GetInstance().LogOut.Dbg2(56033, "Completed EventClass(CDXDataContract)");
            }
            catch
            {
                _vendor = "Unknown";
                _family = "Unknown";

                _command = "Unknown";
                _version = "Unknown";
                winDiagsTestInfo = new WinDiagsVersionInfo { TestType = 0, TestId = 0 }; // need to set to zero as we don't support FWLookups for modules in producer.
            }
        }

        /// <summary>
        /// Maps a task response's result code to a Pass, Cancelled or Fail result. Unlike the
        /// contract constructor, host lookups here have no try block, so their failures reach the
        /// caller.
        /// </summary>
        public EventClass(TaskResponse taskResponse)
        {
            if (taskResponse != null)
            {
                _returnCode = taskResponse.ResultCode.ToString();
                // A null DUID leaves the field empty rather than null.
                if (taskResponse.DUID != null)
                {
                    _duid = taskResponse.DUID;
                }

                _serviceCode = taskResponse.ServiceCode.ToString();
                // Severity decides the result: 2 is below Warning (7) and gives "Pass", 7 gives
                // "Cancelled", 8 or 9 stay "Fail".
                _result = "Fail";
                if (CDXCmnData.GetInstance().LogOut.GetSeverityFromReturnCode(taskResponse.ResultCode) < (int)ReturnCodeSeverity.Warning)
                {
                    _result = "Pass"; 
                }
                else if (CDXCmnData.GetInstance().LogOut.GetSeverityFromReturnCode(taskResponse.ResultCode) == (int)ReturnCodeSeverity.Warning)
                {
                    _result = "Cancelled";
                }
                _uStartTime = taskResponse.StartTime;
                _uStopTime = taskResponse.EndTime;
                _taskVersion = taskResponse.Version;
                _taskId = taskResponse.TestId.ToString();
                _taskName = taskResponse.Name;
                // A null Version gives an empty package version instead of a leading dash.
                _packageVersion = (taskResponse.Version != null) ? taskResponse.Version.ToString() + "-" + BaseDiagnosticPackage.FusionVersion?.ToString() : "";
            }
            _vendor = CDXCmnData.GetInstance().BIOSVendor;
            _family = CDXCmnData.GetInstance().FamilyID;
            _sessionID = CDXCmnData.GetInstance().SessionID;
            _command = Assembly.GetEntryAssembly().Location;
            _version = FileVersionInfo.GetVersionInfo(_command).FileVersion;
            winDiagsTestInfo = new WinDiagsVersionInfo { TestType = 0, TestId = 0 }; // need to set to zero as we don't support FWLookups for modules in producer.
        }
        /// <summary>
        /// Field-by-field copy; a null source leaves every field at its default, including an empty
        /// session ID.
        /// </summary>
        public EventClass(EventClass inComing)
        {
            if (inComing != null)
            {
                _command = inComing.Command;
                _applicationName = inComing.Application;
                _version = inComing.Version;
                _packageVersion = inComing.PackageVersion;
                _sessionID = inComing.SessionID;
                if (inComing.DUID != null) 
                {
                    _duid = inComing.DUID;
                }
                _family = inComing.Family;
                _vendor = inComing.Vendor;
                _taskName = inComing.TaskName;
                _taskId = inComing.TaskID;
                _taskVersion = inComing.TaskVersion;
                _uStartTime = inComing.UniversalStartTime;
                _uStopTime = inComing.UniversalStopTime;
                _result = inComing.Result;
                _vendorCode = inComing.VendorCode;
                _returnCode = inComing.ReturnCode;
                _serialNumber = inComing._serialNumber;
                _passId = inComing._passId;
                _failureId = inComing._failureId;
                // Reloads version info from the copied command path; a failure is swallowed and
                // leaves it null, and PopulatePassOrFailId reloads it anyway.
                try
                {
                    CallingAppInfo = FileVersionInfo.GetVersionInfo(this._command);
                }
                catch
                { }
                _warrantyStartDate = inComing._warrantyStartDate;
                isDebug = inComing.isDebug;
                // The struct's fields are copied one by one into a fresh value.
                winDiagsTestInfo = new WinDiagsVersionInfo();
                winDiagsTestInfo.TestId = inComing.winDiagsTestInfo.TestId;
                winDiagsTestInfo.TestType = inComing.winDiagsTestInfo.TestType; 
                _serviceCode = inComing.ServiceCode;
                _errorCode = inComing._errorCode;
            }

        }

        //Property getters
        public string Command
        {
            get { return _command; }
        }
        public string Application
        {
            get { return _applicationName; }
        }

        public string Version
        {
            get { return _version; }
        }
        public string PackageVersion
        {
            get { return _packageVersion; }
        }
        public string DUID
        {
            get { return _duid; }
        }

        public string SessionID
        {
            get { return _sessionID; }
        }

        public string Family
        {
            get { return _family; }
        }

        public string Vendor
        {
            get { return _vendor; }
        }

        public string TaskName
        {
            get { return _taskName; }
        }

        public string TaskID
        {
            get { return _taskId; }
        }

        public string TaskVersion
        {
            get { return _taskVersion; }
        }

        public DateTime UniversalStartTime
        {//Consumer: CDXDataContract_V5/CDXDataContract/CoreData/StateInfo/StartTime
            get { return _uStartTime; }
        }

        public DateTime UniversalStopTime
        {//Consumer: CDXDataContract_V5/CDXDataContract/CoreData/TimeStamp
            get { return _uStopTime; }
        }

        public string Result
        {
            get { return _result; }
        }

        public string PassID
        {
            get { return _passId; }
        }

        public string FailureID
        {
            get { return _failureId; }
        }

        public string ErrorCode
        {
            get { return _errorCode; }
        }

        public string ServiceCode
        {
            get { return _serviceCode; }
        }

        /// <summary>
        /// Reads the error code as hex, so "1A" gives 26; an empty or unparsable code gives -1.
        /// </summary>
        public int ErrorCodeAsInt
        {
            get
            {
                int value = -1;
                if (_errorCode != string.Empty)
                {
                    try
                    {// Ignore exceptions for results returned.
                        value = Convert.ToInt32(_errorCode, 16);
                    }
                    catch
                    {
                        value = -1;
                    }
                }
                return value;
            }
        }

        public string VendorCode
        {
            get { return _vendorCode; }
        }

        public string ReturnCode
        {
            get { return _returnCode; }
        }

        /// <summary>
        /// Event 135 adds package version, session ID, vendor and return codes and labels task
        /// fields "Task…"; other IDs label them "Test…"; event 134 adds local times.
        /// </summary>
        public string ConvertToEventPayload(int EventID)
        {
            StringBuilder payload = new StringBuilder();

            payload.AppendLine("Command = " + _command);
            payload.AppendLine("Application = " + _applicationName);
            payload.AppendLine("Version = " + _version);
            if (EventID == 135)
            {
                payload.AppendLine("PackageVersion = " + _packageVersion);
                payload.AppendLine("SessionID = " + _sessionID);
                
            }
            payload.AppendLine("DUID = " + _duid);
            payload.AppendLine("Family = " + _family);
            payload.AppendLine("Vendor = " + _vendor);
            if (EventID == 135)
            {
                payload.AppendLine("TaskName = " + _taskName);
                payload.AppendLine("TaskID = " + _taskId);
                payload.AppendLine("TaskVersion = " + _taskVersion);
            }
            else
            {
                payload.AppendLine("TestName = " + _taskName);
                payload.AppendLine("TestID = " + _taskId);
                payload.AppendLine("TestVersion = " + _taskVersion);
            }

            // Local time with offset, e.g. 2024-01-02T10:00:00.0000000+01:00 for a 09:00 UTC
            // value.
            if (EventID == 134)
            {
                payload.AppendLine("StartTime = " + _uStartTime.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"));
                payload.AppendLine("StopTime = " + _uStopTime.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"));

            }
            // Round-trip "o" format with invariant culture, so output does not vary with the
            // machine's locale.
            payload.AppendLine("UniversalStartTime = " + _uStartTime.ToString("o", System.Globalization.CultureInfo.InvariantCulture));
            payload.AppendLine("UniversalStopTime = " + _uStopTime.ToString("o", System.Globalization.CultureInfo.InvariantCulture));

            payload.AppendLine("Result = " + _result);
            payload.AppendLine("PassID = " + _passId);
            payload.AppendLine("FailureID = " + _failureId);
            payload.AppendLine("ErrorCode = " + _errorCode);
            payload.AppendLine("ServiceCode = " + _serviceCode);
            if (EventID == 135)
            {
                payload.AppendLine("VendorCode = " + _vendorCode);
                payload.AppendLine("ReturnCode = " + _returnCode);
            }
            return payload.ToString();
        }

        /// <summary>
        /// Helper function to set the serial number
        /// </summary>
        private void GetSerialNumber()
        {
            // Blocks on the async lookup; an empty result becomes "Not Applicable".
            _serialNumber = UtilitiesHelper.GetSerialNumberAsync().Result;
            if (_serialNumber == string.Empty)
            {
                _serialNumber = "Not Applicable";
            }
            CDXCmnData.GetInstance().LogOut.Dbg2(56026, "Serial Number collection completed.");
        }

        /// <summary>
        /// Helper function to set the warranty start date
        /// </summary>
        private void GetWarrantyStartDate()
        {
            // Blocks on the async lookup; its exceptions reach PopulatePassOrFailId's catch.
            _warrantyStartDate = UtilitiesHelper.GetBornOnDateAsync().Result;
            CDXCmnData.GetInstance().LogOut.Dbg2(56025, "Born on Date:" + _warrantyStartDate.ToShortDateString());
        }

        /// <summary>
        /// Encodes a failure ID only for a hex error code from 1 to 4095 and a listed application;
        /// otherwise _failureId keeps its prior value.
        /// </summary>
        private void PopulateFailureID()
        {
            int errorCode = -1;
            try
            {
                // On a parse failure errorCode stays -1, which fails the range check below.
                errorCode = int.Parse(_errorCode, System.Globalization.NumberStyles.HexNumber);
            }
            catch
            {
                CDXCmnData.GetInstance().LogOut.Dbg2(errorCode, "Unable to parse WinDiags code for " + _errorCode);
            }
            // Hex "FFF" is 4095 and passes; "1000" is 4096 and "0" is 0, both skipped.
            if ((errorCode <= 4095) && (errorCode > 0) && WarrantyIdDiagsType.ContainsKey(_applicationName))
            {
                // Encoder inputs: serial number, error code, warranty start date parts, stop date
                // parts and the application's table value.
                WarrantyIDDecodedInformation DecodedInfo = new WarrantyIDDecodedInformation(this._serialNumber, this.ErrorCodeAsInt, this._warrantyStartDate.Year,
                this._warrantyStartDate.Month, this._warrantyStartDate.Day, this.UniversalStopTime.Year, this.UniversalStopTime.Month, this.UniversalStopTime.Day, WarrantyIdDiagsType[_applicationName]);

                // Trailing NUL characters from the encoder are trimmed.
                _failureId = WarrantyIDHelper.EncodeWarrantyID(DecodedInfo).Trim('\0');
                CDXCmnData.GetInstance().LogOut.Dbg2(7, "Failure ID: " + _failureId);
            }
        }

        /// <summary>
        /// Encodes a pass ID when the return code parses as a decimal int, its severity is below
        /// Warning and the application is listed.
        /// </summary>
        private void PopulatePassID(WinDiagsVersionInfo info)
        {
            //Decode Diags_Type from Appname
            //Encode Pass ID

            int codeValue = -1;
            // A non-numeric return code such as "Pass" is logged and ends the method with no pass
            // ID.
            if (int.TryParse(_returnCode, out codeValue) == false)
            {
                CDXCmnData.GetInstance().LogOut.Dbg2(56028, string.Format("PopulatePassID - Return Code:{0}, will not parse", _returnCode));
                return;
            }
            if (CDXCmnData.GetInstance().LogOut.GetSeverityFromReturnCode(codeValue) < (int)ReturnCodeSeverity.Warning
                && PassIdDiagsType.ContainsKey(_applicationName))
            {
                CDXCmnData.GetInstance().LogOut.Dbg2(56023, string.Format("Pass Id Test Type & ID: {0},{1}", info.TestType, info.TestId));
                // Encoder inputs: stop date parts, test id and type, the calling app's file
                // version and the application's table value.
                PassIDDecodedInformation decodedInfo = new PassIDDecodedInformation(this.UniversalStopTime.Year,
                this.UniversalStopTime.Month, this.UniversalStopTime.Day,
                info.TestId,
                info.TestType,
                CallingAppInfo.FileVersion.ToString(),
                PassIdDiagsType[_applicationName]);

                _passId = PassIDHelper.EncodePassID(decodedInfo).Trim('\0');
                CDXCmnData.GetInstance().LogOut.Test1(56022, string.Format("Pass ID: {0}", _passId));
            }
            else
            {
                CDXCmnData.GetInstance().LogOut.Dbg2(56027, string.Format("Return Code for PassID:{0}", codeValue));
            }
        }


        public void SetErrorCode(string errorcode)
        {
            _errorCode = errorcode;
        }

        public void SetServiceCode(string servicecode)
        {
            _serviceCode = servicecode;
        }

        /// <summary>
        /// Copies into the existing struct field; call before PopulatePassOrFailId for the values
        /// to reach the pass ID.
        /// </summary>
        public void SetWinDiagsTestInfo(WinDiagsVersionInfo Testinfo)
        {
            this.winDiagsTestInfo.TestId = Testinfo.TestId;
            this.winDiagsTestInfo.TestType = Testinfo.TestType;
        }
        /// <summary>
        /// Runs the ID pipeline in order: application info, serial number, warranty date, debug
        /// overrides, failure ID, then pass ID.
        /// </summary>
        public void PopulatePassOrFailId()
        {

            CDXCmnData.GetInstance().LogOut.Dbg3(56020, "Entering " + MethodBase.GetCurrentMethod().Name);
            // Outside the try because it catches its own errors and falls back to "Unknown".
            GetApplicationInfo();
            try
            {//Warranty StartDate & SerialNumber may throw an exception if WMI is unavailable
                GetSerialNumber();
                GetWarrantyStartDate();

                //Debug code - to force FailureID output for debugging
                TurnOnIdGenerationforDebug();

                PopulateFailureID();
                PopulatePassID(winDiagsTestInfo);
                CDXCmnData.GetInstance().LogOut.Dbg2(56030, "Completed PopulatePassOrFailId");
            }
            catch (Exception e)
            {
                CDXCmnData.GetInstance().LogOut.Error(56021, "Error in " + MethodBase.GetCurrentMethod().Name + ": " + e.Message);
            }


        }

        /// <summary>
        /// With isDebug set, replaces this application's table values with 1 for failure IDs and
        /// "15" for pass IDs.
        /// </summary>
        void TurnOnIdGenerationforDebug()
        {
            if (isDebug)
            {
                if (WarrantyIdDiagsType.ContainsKey(_applicationName))
                {
                    WarrantyIdDiagsType[_applicationName] = 1;
                }
                if (PassIdDiagsType.ContainsKey(_applicationName))
                {
                    PassIdDiagsType[_applicationName] = "15";
                }
            }
        }

        /// <summary>
        /// Takes the text after the last backslash: "C:\Apps\CDXTester.exe" gives "CDXTester.exe",
        /// a table key. No backslash gives "Not Applicable"; a version lookup failure gives
        /// "Unknown"; neither matches a key.
        /// </summary>
        private void GetApplicationInfo()
        {
            try
            {
                CallingAppInfo = FileVersionInfo.GetVersionInfo(this.Command);
                int idx = this.Command.LastIndexOf("\\");
                if (idx != -1)
                {
                    _applicationName = Command.Substring(idx + 1, Command.Length - idx - 1);
                }
                else
                {
                    _applicationName = "Not Applicable";
                }
                CDXCmnData.GetInstance().LogOut.Dbg2(56029, "Setting application name to:" + _applicationName);
            }
            catch
            {
                _applicationName = "Unknown";
            }
        }
    }
}
