/*
 * Builds diagnostic result snapshots. BaseDiagnosticResult bundles a map from task responses to
 * their suggested solutions, the device tested, an event class and one summary TaskResponse.
 * TaskResponse holds the read-only details of a single task run. Every BaseDiagnosticResult
 * constructor first calls MakeNew so each member holds a fresh default, then overwrites what its
 * inputs supply, copying task responses, device and event class instead of keeping the caller's
 * objects in most paths. Results can come from a task-response map, from another result, or from a
 * CDXDataContract, whose return code or result text ReturnStatusID turns into a status id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HP.Vision.Models.CDX;
using HP.Vision.HW.Devices;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Diagnostics;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities.ReturnCodes;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes
{
    #region BaseDiagnosticResult

    /// <summary>
    /// Instances are built only through constructors: TaskResponses and Device have no setters,
    /// while EventClass and DiagnosticResponse stay publicly settable after construction.
    /// </summary>
    public class BaseDiagnosticResult
    {
        #region Members and Properties

        /// <summary>
        /// Keys compare by reference, because TaskResponse declares no Equals or GetHashCode. A
        /// lookup therefore needs the exact key object stored here, which is a copy of the one the
        /// caller passed in.
        /// </summary>
        private Dictionary<TaskResponse, List<ISolution>> internalTaskResponses = null;
        private IDeviceItem internalDevice = null;

        /// <summary>
        /// Returns the internal dictionary itself, so a caller that adds or removes entries changes
        /// this result's contents.
        /// </summary>
        public Dictionary<TaskResponse, List<ISolution>> TaskResponses
        {
            get
            {
                return internalTaskResponses;
            }
        }
        public IDeviceItem Device
        {
            get
            {
                return internalDevice;
            }
        }
        public EventClass EventClass { get; set; }
        public TaskResponse DiagnosticResponse { get; set; }

        #endregion

        #region Constructors (Public)

        /// <summary>
        /// BaseDiagnosticResult constructor
        /// </summary>
        /// <param name="taskResponses"></param>
        /// <param name="device"></param>
        public BaseDiagnosticResult(Dictionary<TaskResponse, List<ISolution>> taskResponses, IDeviceItem device)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3((uint)LogTypes.Enumerations.LogTypes.LOGALWAYS, "Entering BaseDiagnosticResult(taskResponses, device)");

            // MakeNew must run before CopyTaskResponsesData, which adds into the dictionary
            // MakeNew creates; it also keeps DiagnosticResponse and EventClass non-null when the
            // map is null or empty.
            MakeNew();
            CopyTaskResponsesData(taskResponses);

            // Stores a copy made by the DeviceItem copy constructor rather than the caller's
            // reference.
            internalDevice = new DeviceItem(device);

            if (taskResponses != null && taskResponses.Keys != null && taskResponses.Keys.Count > 0)
            {
                // Takes the last key in the caller's dictionary enumeration order and keeps that
                // original object, not the copy made above, so it is not itself a key of
                // TaskResponses.
                DiagnosticResponse = taskResponses.Keys.Last();
            }

            // With a null or empty map, the event class is built from the default TaskResponse set
            // by MakeNew.
            this.EventClass = new EventClass(DiagnosticResponse);
        }

        /// <summary>
        /// BaseDiagnosticResult constructor
        /// </summary>
        /// <param name="taskResponses"></param>
        /// <param name="device"></param>
        /// <param name="eventClass"></param>
        public BaseDiagnosticResult(Dictionary<TaskResponse, List<ISolution>> taskResponses, IDeviceItem device, EventClass eventClass)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3((uint)LogTypes.Enumerations.LogTypes.LOGALWAYS, "Entering BaseDiagnosticResult(taskResponses, device, eventClass)");

            MakeNew();
            CopyTaskResponsesData(taskResponses);

            internalDevice = new DeviceItem(device);
            if (taskResponses != null && taskResponses.Keys != null && taskResponses.Keys.Count > 0)
            {
                DiagnosticResponse = taskResponses.Keys.Last();
            }
            // Unlike the first constructor, the event class is copied from the given one instead
            // of being derived from the chosen DiagnosticResponse.
            this.EventClass = new EventClass(eventClass);
        }

        /// <summary>
        /// BaseDiagnosticResult constructor
        /// </summary>
        /// <param name="taskResponses"></param>
        /// <param name="device"></param>
        /// <param name="diagnosticResponse"></param>
        public BaseDiagnosticResult(Dictionary<TaskResponse, List<ISolution>> taskResponses, IDeviceItem device, TaskResponse diagnosticResponse)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3((uint)LogTypes.Enumerations.LogTypes.LOGALWAYS, "Entering BaseDiagnosticResult(taskResponses, device, diagnosticResponse)");

            MakeNew();
            CopyTaskResponsesData(taskResponses);

            internalDevice = new DeviceItem(device);
            // The summary response is copied and is used even when it is not among the map's keys,
            // while the event class below is built from the caller's argument, not from the copy.
            DiagnosticResponse = new TaskResponse(diagnosticResponse);
            this.EventClass = new EventClass(diagnosticResponse);
        }

        /// <summary>
        /// BaseDiagnosticResult constructor
        /// </summary>
        /// <param name="device"></param>
        /// <param name="diagnosticResponse"></param>
        /// <param name="eventClass"></param>
        public BaseDiagnosticResult(DeviceItem device, TaskResponse diagnosticResponse, EventClass eventClass)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3((uint)LogTypes.Enumerations.LogTypes.LOGALWAYS, "Entering BaseDiagnosticResult(device, diagnosticResponse, eventClass)");

            // No task responses are taken, so TaskResponses stays the empty dictionary from
            // MakeNew; diagnosticResponse is kept as the caller's own object.
            MakeNew();
            internalDevice = new DeviceItem(device);
            DiagnosticResponse = diagnosticResponse;
            this.EventClass = new EventClass(eventClass);
        }

        /// <summary>
        /// BaseDiagnosticResult constructor
        /// </summary>
        /// <param name="inComing"></param>
        public BaseDiagnosticResult(BaseDiagnosticResult inComing)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3((uint)LogTypes.Enumerations.LogTypes.LOGALWAYS, "Entering BaseDiagnosticResult(BaseDiagnosticResult)");

            MakeNew();

            // A null source leaves every member at the defaults MakeNew set.
            if (inComing != null)
            {
                CopyTaskResponsesData(inComing.TaskResponses);
                internalDevice = new DeviceItem(inComing.Device);
                this.EventClass = new EventClass(inComing.EventClass);
                DiagnosticResponse = new TaskResponse(inComing.DiagnosticResponse);
            }
        }

        /// <summary>
        /// BaseDiagnosticResult
        /// </summary>
        /// <param name="inComing"></param>
        public BaseDiagnosticResult(CDXDataContract inComing)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3((uint)LogTypes.Enumerations.LogTypes.LOGALWAYS, "Entering BaseDiagnosticResult(CDXDataContract)");

            MakeNew();
            if (inComing != null)
            {
                // Without DeviceInfo the device stays the empty DeviceItem from MakeNew; otherwise
                // only the five identity fields below are copied.
                if (inComing.CoreData.DeviceInfo != null)
                {
                    internalDevice = new DeviceItem();
                    internalDevice.DeviceID = inComing.CoreData.DeviceInfo.DeviceID;
                    internalDevice.DeviceInstanceID = inComing.CoreData.DeviceInfo.DeviceInstanceID;
                    internalDevice.DUID = inComing.CoreData.DeviceInfo.DUID;
                    internalDevice.Name = inComing.CoreData.DeviceInfo.Name;
                    internalDevice.Type = inComing.CoreData.DeviceInfo.Type;
                }
                this.EventClass = new EventClass(inComing);

                Guid taskId;
                // When TestID is not a valid GUID, TryParse sets taskId to Guid.Empty and the
                // result is still built.
                Guid.TryParse(inComing.CoreData.TestID, out taskId);

                // The description stays empty unless the contract carries UI rendering text.
                string description = string.Empty;
                if (inComing.CoreData.UIRendering != null)
                {
                    description = inComing.CoreData.UIRendering.Message;
                }

                // The start time comes from StateInfo.StartTime and the end time from the contract
                // TimeStamp. The status id comes from ReturnStatusID, the raw ReturnCode becomes
                // the result code and ReturnMessage becomes the error description.
                DiagnosticResponse = new TaskResponse(inComing.CoreData.TaskName, description, inComing.CoreData.ReturnMessage,
                    UtilitiesHelper.ParseUTCNowTimeString(inComing.CoreData.StateInfo.StartTime), UtilitiesHelper.ParseUTCNowTimeString(inComing.CoreData.TimeStamp),
                    taskId, inComing.CoreData.TaskVersion, ReturnStatusID(inComing), inComing.CoreData.ReturnCode, SolutionType.Undefined);
            }
        }

        /// <summary>
        /// BaseDiagnosticResult
        /// </summary>
        /// <param name="inComing"></param>
        public BaseDiagnosticResult(CDXDataContract inComing, ReturnCode inCode)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3((uint)LogTypes.Enumerations.LogTypes.LOGALWAYS, "Entering BaseDiagnosticResult(CDXDataContract)");

            MakeNew();
            if (inComing != null)
            {
                if (inComing.CoreData.DeviceInfo != null)
                {
                    internalDevice = new DeviceItem();
                    internalDevice.DeviceID = inComing.CoreData.DeviceInfo.DeviceID;
                    internalDevice.DeviceInstanceID = inComing.CoreData.DeviceInfo.DeviceInstanceID;
                    internalDevice.DUID = inComing.CoreData.DeviceInfo.DUID;
                    internalDevice.Name = inComing.CoreData.DeviceInfo.Name;
                    internalDevice.Type = inComing.CoreData.DeviceInfo.Type;
                }
                this.EventClass = new EventClass(inComing);

                Guid taskId;
                Guid.TryParse(inComing.CoreData.TestID, out taskId);

                string description = string.Empty;
                // A supplied ReturnCode's ErrorDescription takes priority; the UI rendering
                // message is only the fallback when inCode is null.
                if (inCode != null)
                {
                    description = inCode.ErrorDescription;
                }
                else
                {
                    if (inComing.CoreData.UIRendering != null)
                    {
                        description = inComing.CoreData.UIRendering.Message;
                    }
                }

                DiagnosticResponse = new TaskResponse(inComing.CoreData.TaskName, description, inComing.CoreData.ReturnMessage,
                    UtilitiesHelper.ParseUTCNowTimeString(inComing.CoreData.StateInfo.StartTime), UtilitiesHelper.ParseUTCNowTimeString(inComing.CoreData.TimeStamp),
                    taskId, inComing.CoreData.TaskVersion, ReturnStatusID(inComing), inComing.CoreData.ReturnCode, SolutionType.Undefined);
            }

        }

        /// <summary>
        /// Maps a contract to a status id in two tiers. A positive ReturnCode is classified by the
        /// severity the logger derives from it, and the Result text is consulted only when
        /// ReturnCode is zero or negative. For example, ReturnCode 0 with Result "Skipped" yields
        /// CheckSkipped, while a positive code whose severity is SEVERITY_ERROR yields
        /// FailedWithAuthenticFailure whatever Result says.
        /// </summary>
        private int ReturnStatusID(CDXDataContract inComing)
        {
            // UNDEFINED is returned when neither tier matches, including a zero or negative
            // ReturnCode with an empty Result.
            int statusCodeID = (int)Constants.CommonDiagnostics.StatusId.UNDEFINED;
            if (inComing.CoreData.ReturnCode > 0)
            {
                switch (CDXCmnData.GetInstance().LogOut.GetSeverityFromReturnCode(inComing.CoreData.ReturnCode))
                {
                    // Informational, status, pass, trace and verbose severities all count as a
                    // pass.
                    case (int)LogTypes.Enumerations.Severity.SEVERITY_LOGALWAYS:
                    case (int)LogTypes.Enumerations.Severity.SEVERITY_TOOLSTATUS:
                    case (int)LogTypes.Enumerations.Severity.SEVERITY_TOOLINFO:
                    case (int)LogTypes.Enumerations.Severity.SEVERITY_TOOLPASS:
                    case (int)LogTypes.Enumerations.Severity.SEVERITY_TOOLTRACE:
                    case (int)LogTypes.Enumerations.Severity.SEVERITY_TOOLVERBOSE:
                        statusCodeID = (int)UnifiedResultCodes.PassedWithoutMessage;
                        break;

                    // A warning severity is treated the same as an error and reported as failed.
                    case (int)LogTypes.Enumerations.Severity.SEVERITY_TOOLWARN:
                    case (int)LogTypes.Enumerations.Severity.SEVERITY_ERROR:
                        statusCodeID = (int)UnifiedResultCodes.FailedWithAuthenticFailure;
                        break;
                    case (int)LogTypes.Enumerations.Severity.SEVERITY_TOOLSKIP:
                        statusCodeID = (int)UnifiedResultCodes.CheckSkipped;
                        break;
                    default:
                        statusCodeID = (int)Constants.CommonDiagnostics.StatusId.UNDEFINED;
                        break;
                }
            }
            else if (inComing.CoreData.Result != string.Empty)
            {
                // A null Result passes the empty-string test and matches no case, so it falls
                // through to the default UNDEFINED; matching is exact and case-sensitive.
                switch (inComing.CoreData.Result)
                {
                    case "ExecutionPassed":
                        statusCodeID = (int)UnifiedResultCodes.PassedWithoutMessage;
                        break;

                    case "Bypassed":
                    case "Skipped":
                        statusCodeID = (int)UnifiedResultCodes.CheckSkipped;
                        break;

                    case "Aborted":
                        statusCodeID = (int)UnifiedResultCodes.CheckAbortedByUser;
                        break;

                    case "ExecutionFailed":
                    case "PreConditionsFailed":
                        statusCodeID = (int)UnifiedResultCodes.FailedWithAuthenticFailure;
                        break;

                    // A passed installation is reported as CheckContinueOrTerminate, not as a
                    // plain pass.
                    case "InstallationPassed":
                        statusCodeID = (int)UnifiedResultCodes.CheckContinueOrTerminate;
                        break;

                    case "InstallationFailed":
                    case "PostConditionsFailed":
                        statusCodeID = 3;
                        break;

                    default:
                        statusCodeID = (int)Constants.CommonDiagnostics.StatusId.UNDEFINED;
                        break;
                }
            }
            return statusCodeID;
        }

        #endregion

        #region Actions (Private)

        /// <summary>
        /// Replaces every member with a fresh empty object, so the properties are non-null right
        /// after construction even when the inputs are null or partial.
        /// </summary>
        private void MakeNew()
        {
            internalTaskResponses = new Dictionary<TaskResponse, List<ISolution>>();
            internalDevice = new DeviceItem();
            this.EventClass = new EventClass();
            DiagnosticResponse = new TaskResponse();
        }

        /// <summary>
        /// Copies each key with the TaskResponse copy constructor and rebuilds each solution list,
        /// but the ISolution objects themselves are shared with the caller. Because the copied keys
        /// are new objects, Add cannot hit a duplicate key. A null map adds nothing.
        /// </summary>
        private void CopyTaskResponsesData(Dictionary<TaskResponse, List<ISolution>> inComing)
        {
            if (inComing != null)
            {
                foreach (var tr in inComing)
                {
                    List<ISolution> solutions = new List<ISolution>();
                    foreach (var so in tr.Value)
                    {
                        solutions.Add(so);
                    }

                    internalTaskResponses.Add(new TaskResponse(tr.Key), solutions);
                }
            }
        }

        #endregion
    }
    #endregion

    #region BaseTaskResponse

    /// <summary>
    /// A read-only record of one task run; after construction, only the service code can change,
    /// through SetServiceCode.
    /// </summary>
    public class TaskResponse
    {
        #region Members and Properties

        private string _name = null;
        private string _duid = null;
        private string _description = null;
        private string _errorDescription = null;
        private DateTime _startTime;
        private DateTime _endTime;
        private Guid _testId;
        private string _version = null;
        private int _statusId;
        private int _resultCode;
        private int _serviceCode;

        private SolutionType _solutionType;

        /// <summary>
        /// All fields keep MakeNew's defaults: empty strings, default DateTime and Guid values, -1
        /// codes and SolutionType.Automatic.
        /// </summary>
        public TaskResponse()
        {
            MakeNew();
        }

        public TaskResponse
            (
                string name,
                string description,
                string errorDescription,
                DateTime startTime,
                DateTime endTime,
                Guid testId,
                string version,
                int statusId,
                int resultCode,
                SolutionType solutionType
            )
        {
            // MakeNew still runs first because this overload sets neither DUID nor service code,
            // which keep the empty string and -1.
            MakeNew();

            this._name = name;
            this._description = description;
            this._errorDescription = errorDescription;
            this._startTime = startTime;
            this._endTime = endTime;
            this._version = version;
            this._testId = testId;
            this._statusId = statusId;
            this._resultCode = resultCode;
            this._solutionType = solutionType;
        }

        /// <summary>
        /// BaseTaskResponse constructor
        /// </summary>
        /// <param name="diag"></param>
        /// <param name="contract"></param>
        public TaskResponse
        (
            BaseDiagnostic diag,
            CDXDataContract contract
        )
        {
            MakeNew();

            Guid testId;
            // An unparsable TestID leaves testId as Guid.Empty.
            Guid.TryParse(contract.CoreData.TestID, out testId);

            // Name and description come from the diagnostic and the rest from the contract; start
            // and end times, status id and solution type keep MakeNew's defaults.
            this._name = diag.Name;
            this._description = diag.Description;
            if (contract.CoreData.DeviceInfo != null)
            {
                this._duid = contract.CoreData.DeviceInfo.DUID;
            }
            this._errorDescription = contract.CoreData.ReturnMessage;
            this._version = contract.CoreData.TaskVersion;

            this._testId = testId;
            this._resultCode = contract.CoreData.ReturnCode;
        }

        /// <summary>
        /// BaseTaskResponse constructor
        /// </summary>
        /// <param name="task"></param>
        /// <param name="contract"></param>
        public TaskResponse
        (
            BaseTask task,
            CDXDataContract contract
        )
        {
            MakeNew();

            Guid testId;
            Guid.TryParse(contract.CoreData.TestID, out testId);

            // Works like the diagnostic overload, except that the start and end times are taken
            // from the task.
            this._name = task.Name;
            this._description = task.Description;
            if (contract.CoreData.DeviceInfo != null)
            {
                this._duid = contract.CoreData.DeviceInfo.DUID;
            }
            this._errorDescription = contract.CoreData.ReturnMessage;
            this._startTime = task.StartTime;
            this._endTime = task.EndTime;
            this._version = contract.CoreData.TaskVersion;

            this._testId = testId;
            this._resultCode = contract.CoreData.ReturnCode;
        }

        /// <summary>
        /// BaseTaskResponse constructor
        /// </summary>
        /// <param name="inComing"></param>
        public TaskResponse(TaskResponse inComing)
        {
            MakeNew();
            if (inComing != null)
            {
                this._name = inComing.Name;
                this._description = inComing.Description;
                // A null DUID on the source keeps the empty-string default, so a copy never ends
                // up with a null DUID.
                if (inComing.DUID != null)
                {
                    this._duid = inComing.DUID;
                }
                this._errorDescription = inComing.ErrorDescription;
                this._startTime = inComing.StartTime;
                this._endTime = inComing.EndTime;
                this._testId = inComing.TestId;
                this._version = inComing.Version;
                this._statusId = inComing.StatusId;
                this._serviceCode = inComing.ServiceCode;
                this._resultCode = inComing.ResultCode;
                this._solutionType = inComing.SolutionType;
            }
        }
        #endregion

        #region Actions (Private)

        /// <summary>
        /// The -1 values mark the status, result and service codes as not yet set.
        /// </summary>
        private void MakeNew()
        {
            _name = string.Empty;
            _description = string.Empty;
            _errorDescription = string.Empty;
            _duid = string.Empty;
            _startTime = new DateTime();
            _endTime = new DateTime();
            _testId = new Guid();
            _version = string.Empty;
            _statusId = -1;
            _resultCode = -1;
            _serviceCode = -1;
            _solutionType = SolutionType.Automatic;
        }

        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        public string ErrorDescription
        {
            get
            {
                return _errorDescription;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }
        }

        public Guid TestId
        {
            get
            {
                return _testId;
            }
        }

        public string Version
        {
            get
            {
                return _version;
            }
        }

        public int StatusId
        {
            get
            {
                return _statusId;
            }
        }

        public int ResultCode
        {
            get
            {
                return _resultCode;
            }
        }

        public int ServiceCode
        {
            get
            {
                return _serviceCode;
            }
        }

        public string DUID
        {
            get
            {
                return _duid;
            }
        }

        public SolutionType SolutionType
        {
            get
            {
                return _solutionType;
            }
        }
        #endregion

        #region Actions (Public)
        /// <summary>
        /// Writes the object a string in the format of:
        /// Name = taskresponse.name
        /// Description = taskresponse.description
        /// ErrorDescription = taskresponse.errordescription
        /// StartTime = taskresponse.starttime
        /// EndTime = taskresponse.endtime
        /// TaskId = taskresponse.testid
        /// Version = taskresponse.version
        /// StatusId = taskresponse.statusid
        /// ResultCode = taskresponse.resultcode
        /// </summary>
        /// <returns>Formatted string</returns>
        public string WriteToDebug()
        {
            // DUID, ServiceCode and SolutionType are not written, and each entry ends with a bare
            // line feed rather than the platform newline.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(String.Format("Name = {0}\n", this.Name));
            sb.Append(String.Format("Description = {0}\n", this.Description));
            sb.Append(String.Format("ErrorDescription = {0}\n", this.ErrorDescription));
            sb.Append(String.Format("StartTime = {0}\n", this.StartTime.ToString()));
            sb.Append(String.Format("EndTime = {0}\n", this.EndTime.ToString()));
            // The TestId value is printed under the label TaskId.
            sb.Append(String.Format("TaskId = {0}\n", this.TestId.ToString()));
            sb.Append(String.Format("Version = {0}\n", this.Version));
            sb.Append(String.Format("StatusId = {0}\n", this.StatusId.ToString()));
            sb.Append(String.Format("ResultCode = {0}\n", this.ResultCode.ToString()));
            return sb.ToString();
        }

        /// <summary>
        /// The only mutator on TaskResponse; otherwise the service code is -1 unless it was copied
        /// from another response.
        /// </summary>
        public void SetServiceCode(int servicecode)
        {
            _serviceCode = servicecode;
        }
        #endregion
    }

    public class NullTaskResponse : TaskResponse
    {
        /// <summary>
        /// The two times read the clock separately, so EndTime can be marginally later than
        /// StartTime; the solution type is Undefined instead of MakeNew's Automatic.
        /// </summary>
        public NullTaskResponse() : base(string.Empty, string.Empty, string.Empty, DateTime.UtcNow, DateTime.UtcNow, Guid.Empty, string.Empty, -1, -1, SolutionType.Undefined)
        {

        }
    }
    #endregion
}
