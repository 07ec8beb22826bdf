/*
 * Base class for a component item. Each item holds its own contract, CIContract, and a private
 * array of sub-task contracts, internalSetList. SetTheInternalDiagList fills the array and marks
 * unfinished entries Available. HandleDiagnostic then either gives out the next Available entry
 * or, when passed a contract, marks the matching entry Complete. The update and lookup methods
 * find entries through FindInternalByContract, which matches on TaskName, DiagnosticComponent,
 * StartTime and DiagnosticID. Most members are virtual, and the base PerformRequest only records a
 * failure, so derived classes supply the real work.
 */
using System;
using HP.Vision.Utils.Logging;
using HP.Vision.Models.CDX;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL
{
    public class CIBaseItem
    {
        /// <summary>
        /// Calls the virtual MakeNew, so a derived override runs before the body of the derived
        /// constructor.
        /// </summary>
        public CIBaseItem()
        {
            MakeNew();
        }
        protected LoggerEventSvc logEventSndr;
        protected LogItem ResultItem;
        private ILogger logOut;
        /// <summary>
        /// Progress as a fraction of 100; ValidateStateAndReturnWorkStart truncates it to an int
        /// when it reports progress.
        /// </summary>
        protected double currentPercentHolder;
        /// <summary>
        /// Holds this item's own sub-task contracts, built in SetTheInternalDiagList. It is an
        /// empty array after MakeNew, so lookups on a fresh item find nothing.
        /// </summary>
        protected CDXDataContract[] internalSetList;
        private CDXDataContract ciContract;
        public CDXDataContract CIContract
        {
            get { return ciContract; }
            set { ciContract = value; }
        }
        public bool MarkForRemovalFromSequencerPool { get; set; }
        public bool WaitForTask { get; set; }
        /// <summary>
        /// Replaces internalSetList with new contracts built from each incoming entry, so the array
        /// is not the caller's array. A null argument throws on Length.
        /// </summary>
        public virtual void SetTheInternalDiagList(CDXDataContract[] inComingDB)
        {
            int len = inComingDB.Length;
            internalSetList = new CDXDataContract[len];
            for (int i = 0; i < len; i++)
            {
                internalSetList[i] = new CDXDataContract(inComingDB[i]);
            }
            for (int i = 0; i < internalSetList.Length; i++)
            {
                // GetNextSubTask and the logging in FindInternalByContract read StateInfo without
                // a null check, so a missing one is created here.
                if (internalSetList[i].CoreData.StateInfo == null)
                {
                    internalSetList[i].CoreData.StateInfo = new StateInfo();
                }
                // Entries not yet Complete are reset to Status Start and State Available and get
                // their array position as DiagnosticID. Complete entries keep their old values.
                // For example, with three entries where the second is Complete, only entries 0 and
                // 2 get IDs "0" and "2".
                if (internalSetList[i].CoreData.StateInfo.State != "Complete")
                {
                    internalSetList[i].CoreData.DiagnosticInfo.DiagnosticID = i.ToString();
                    internalSetList[i].CoreData.Status = "Start";
                    internalSetList[i].CoreData.StateInfo.State = "Available";
                }              
            }
        }

        protected ILogger LogOut
        {
            get
            {
                try
                {
                    return logOut;
                }
                catch
                {
                    logOut = new LoggerEngine("Ixvevo.Bridge.Client.BusinessLogic.CommonBL.ComponentItems",
                                             Utilities.UtilitiesHelper.LogFileNamePath(),
                                             RtnCdCDXBLCmn.Code);
                    logOut.SetLogFileName(CDXCmnData.GetInstance().LogOut.GetLogFileName());
                    logOut.SetLogSeverity((int)CDXCmnData.GetInstance().LogOut.SystemSeverityLevel());
                    return logOut;
                }
            }
        }
        public string CurrentTaskName { get; set; } = string.Empty;
        public CDXDataContract ParentDiag { get; set; }
        /// <summary>
        /// Sets all per-item state back to defaults. The new logger takes its file name and
        /// severity from the shared CDXCmnData logger, so CDXCmnData must be usable before any item
        /// is built.
        /// </summary>
        protected virtual void MakeNew()
        {
            logEventSndr = new LoggerEventSvc();
            logOut = new LoggerEngine("Ixvevo.Bridge.Client.BusinessLogic.CommonBL.ComponentItems",
                                      Utilities.UtilitiesHelper.LogFileNamePath(),
                                      RtnCdCDXBLCmn.Code);
            logOut.SetLogFileName(CDXCmnData.GetInstance().LogOut.GetLogFileName());
            logOut.SetLogSeverity((int)CDXCmnData.GetInstance().LogOut.SystemSeverityLevel());
            ResultItem = new LogItem();
            CIContract = new CDXDataContract();
            internalSetList = new CDXDataContract[0];
            currentSubTaskIndex = -1;
            currentPercentHolder = 0;
            MarkForRemovalFromSequencerPool = false;
        }
        /// <summary>
        /// Decides whether requestedTask may run while currentTask is active. It is allowed when
        /// the request is not a Start, or when it names a different task. A second Start of the
        /// same task depends on the current task's activation requirement.
        /// </summary>
        public virtual bool IsTaskAllowedByComponent(CDXDataContract requestedTask, CDXDataContract currentTask)
        {
            bool allowed = false;

            if (requestedTask.CoreData.Status != "Start")
            {
                allowed = true;
            }
            else if (requestedTask.CoreData.TaskName != currentTask.CoreData.TaskName)
            {
                allowed = true;
            }
            else
            {
                // Only two requirement values are handled here. DuplicationAllowed always permits
                // the start, and every other value not listed, including null, refuses it.
                switch (currentTask.CoreData.DiagnosticInfo.DiagnosticActivationRequirement)
                {
                    case TempConsts.AR_DUPLICATION_ALLOWED:
                        allowed = true;
                        break;
                    case TempConsts.AR_DUPLICATION_NOT_ALLOWED_ON_SAME_DEVICE:
                        // The null-conditional DUIDs compare as equal when both DeviceInfo are
                        // null, which refuses the start. They compare as different when only one
                        // side is null, which permits it.
                        if (requestedTask.CoreData.DeviceInfo?.DUID != currentTask.CoreData.DeviceInfo?.DUID)
                        {
                            allowed = true;
                        }
                        break;
                    default:
                        break;
                }

            }

            return allowed;
        }
        /// <summary>
        /// Index of the entry GetNextSubTask last looked at. It is -1 when the list is empty, and
        /// the last index when no entry was Available.
        /// </summary>
        protected int currentSubTaskIndex = -1;
        /// <summary>
        /// Scans from the start on every call and returns a copy of the first entry whose State is
        /// Available. When there is none, it returns a new empty contract. For example, states
        /// [Complete, Running, Available] give the entry at index 2.
        /// </summary>
        protected virtual CDXDataContract GetNextSubTask()
        {
            CDXDataContract hold = new CDXDataContract();
            bool found = false;
            int len = internalSetList.Length - 1;
            currentSubTaskIndex = -1;
            while (!found && currentSubTaskIndex < len)
            {
                currentSubTaskIndex++;
                if (internalSetList[currentSubTaskIndex].CoreData.StateInfo.State != "Complete" 
                    && internalSetList[currentSubTaskIndex].CoreData.StateInfo.State == "Available")
                {
                        hold = new CDXDataContract(internalSetList[currentSubTaskIndex]);
                        found = true;
                }
            }
            return hold;
        }

        /// <summary>
        /// Finds the stored entry that matches the incoming contract and replaces it with a new
        /// contract built from the incoming one, with State forced to Complete. Returns false and
        /// changes nothing when there is no match.
        /// </summary>
        protected virtual bool CompleteCurrentSubTask(CDXDataContract inComingSubTask)
        {
            ResultItem = LogOut.Dbg3(0, "Entering CompleteCurrentSubTask()", 0);
            bool foundAndComplete = false;
            int holder = FindInternalByContract(inComingSubTask);
            if (holder != -1)
            {
                LogOut.Dbg2(0x0876AE, "Found internal contract to update.", 0);
                internalSetList[holder] = new CDXDataContract(inComingSubTask);
                foundAndComplete = true;
                if (internalSetList[holder].CoreData.StateInfo.State != "Complete")
                {
                    internalSetList[holder].CoreData.StateInfo.State = "Complete";
                }
            }
            return foundAndComplete;
        }
        /// <summary>
        /// Copies only the TaskID, State, Progress, StartTime, Result, ReturnCode and ReturnMessage
        /// onto the matched entry. Status, DiagnosticInfo and other fields keep their stored
        /// values. Returns false when no entry matches.
        /// </summary>
        protected virtual bool UpdateCurrentSubTask(CDXDataContract inComingSubTask)
        {
            bool foundAndUpdate = false;
            int holder = FindInternalByContract(inComingSubTask);

            if (holder != -1)
            {
                foundAndUpdate = true;

                internalSetList[holder].CoreData.TaskID = inComingSubTask.CoreData.TaskID;
                internalSetList[holder].CoreData.StateInfo.State = inComingSubTask.CoreData.StateInfo.State;
                internalSetList[holder].CoreData.StateInfo.Progress = inComingSubTask.CoreData.StateInfo.Progress;
                internalSetList[holder].CoreData.StateInfo.StartTime = inComingSubTask.CoreData.StateInfo.StartTime;

                internalSetList[holder].CoreData.Result = inComingSubTask.CoreData.Result;
                internalSetList[holder].CoreData.ReturnCode = inComingSubTask.CoreData.ReturnCode;
                internalSetList[holder].CoreData.ReturnMessage = inComingSubTask.CoreData.ReturnMessage;
            }
            return foundAndUpdate;
        }

        /// <summary>
        /// Returns a copy of the matching stored entry, so changes by the caller do not reach
        /// internalSetList. When nothing matches it returns a new empty contract.
        /// </summary>
        public virtual CDXDataContract GetChildFromInternalList(CDXDataContract inComing)
        {
            CDXDataContract hold = new CDXDataContract();
            int holder = FindInternalByContract(inComing);
            if (holder != -1)
            {
                hold = new CDXDataContract(internalSetList[holder]);
            }
            return hold;
        }

        /// <summary>
        /// Returns the index of the first entry whose TaskName, DiagnosticComponent, StartTime and
        /// DiagnosticID all equal those of inComing, checked in that order. Returns -1 when none
        /// match. A candidate that differs in any key is skipped, so one different StartTime is
        /// enough to miss.
        /// </summary>
        protected virtual int FindInternalByContract(CDXDataContract inComing)
        {
            int holder = 0;
            bool found = false;
            while (!found && holder < internalSetList.Length)
            {
                // Logs all four keys of every candidate, one line per entry visited. This line
                // reads StateInfo and DiagnosticInfo without a null check.
                LogOut.Dbg2(0x0876AF, "FindInternalByContract. Cur.TaskID:" + internalSetList[holder].CoreData.TaskID + ", in.TaskID:" + inComing.CoreData.TaskID
                                                                        + ", Cur.TaskName:" + internalSetList[holder].CoreData.TaskName + ", in.TaskName:" + inComing.CoreData.TaskName
                                                                        + ", Cur.StartTime:" + internalSetList[holder].CoreData.StateInfo.StartTime + ", in.StartTime:" + inComing.CoreData.StateInfo.StartTime
                                                                        + ", Cur.DiagnosticID:" + internalSetList[holder].CoreData.DiagnosticInfo.DiagnosticID + ", in.DiagnosticID:" + inComing.CoreData.DiagnosticInfo.DiagnosticID, 0);

                if (internalSetList[holder].CoreData.TaskName == inComing.CoreData.TaskName)
                {
                    if (internalSetList[holder].CoreData.DiagnosticInfo?.DiagnosticComponent == inComing.CoreData.DiagnosticInfo?.DiagnosticComponent)
                    {
                            if (internalSetList[holder].CoreData.StateInfo?.StartTime == inComing.CoreData.StateInfo?.StartTime)
                            {
                                if (internalSetList[holder].CoreData.DiagnosticInfo?.DiagnosticID == inComing.CoreData.DiagnosticInfo?.DiagnosticID)
                                {
                                    found = true;
                                }
                                else
                                {
                                    holder++;
                                }
                            }
                            else
                            {
                                holder++;
                            }
                    }
                    else
                    {
                        holder++;
                    }
                }
                else
                {
                    holder++;
                }
            }
            if (!found)
            {
                holder = -1;
            }
            return holder;
        }

        /// <summary>
        /// Base behaviour marks CIContract as failed with an error message. A derived class is
        /// expected to override it to do real work.
        /// </summary>
        public virtual void PerformRequest()
        {
            ResultItem = LogOut.Dbg3(0, "Entering CIBaseItem.PerformRequest()", 0);
            CIContract.CoreData.ReturnCode = LogOut.ConvertSeverityAndRtnCodeToFullReturnCode(LogSeverity.Error, 0x086862);
            ResultItem = LogOut.Error(1, "Running base Item! Component Not set.", 0);
            CIContract.CoreData.Result = "Fail";
            CIContract.CoreData.ReturnMessage = ResultItem.LogMessage;
            // This replaces the return code set above with the value parsed from
            // ResultItem.ReturnCode, which becomes -1 if that text is empty or not numeric.
            CIContract.CoreData.ReturnCode = CDXCmnData.GetInstance().ConvertLogReturnCodeToInt(ResultItem.ReturnCode);
        }

        public virtual void UpdateRequestFromParent(CDXDataContract inComingParent = null)
        {
            // The base version only logs entry and does not change any state.
            ResultItem = LogOut.Dbg3(0, "Entering CIBaseItem.UpdateRequestFromParent()", 0);
        }

        public virtual void UpdateRequestFromChild(CDXDataContract inComingChild = null)
        {
            // The base version only logs entry and does not change any state.
            ResultItem = LogOut.Dbg3(0, "Entering CIBaseItem.UpdateRequestFromChild()", 0);
        }

        /// <summary>
        /// Matches an incoming child to the first stored entry with the same TaskName. When both
        /// entries have DeviceInfo, the DeviceIDs must be equal. Otherwise it picks the first entry
        /// whose StateInfo exists and whose StartTime is still empty. Returns false when nothing
        /// matches.
        /// </summary>
        protected virtual bool UpdateInternalListChildInitially(CDXDataContract inComingChild)
        {
            int holder = 0;
            int len = internalSetList.Length;
            bool foundAndUpdate = false;
            while (!foundAndUpdate && holder < len)
            {
                if (internalSetList[holder].CoreData.TaskName == inComingChild.CoreData.TaskName)
                {
                    // When both DeviceInfo are present but the DeviceIDs differ, the
                    // empty-StartTime check below is skipped for that entry.
                    if(internalSetList[holder].CoreData.DeviceInfo!=null && inComingChild.CoreData.DeviceInfo!=null)
                    {
                        if (internalSetList[holder].CoreData.DeviceInfo.DeviceID == inComingChild.CoreData.DeviceInfo.DeviceID)
                        {
                            foundAndUpdate = true;
                        }
                    }
                    else if (internalSetList[holder].CoreData.StateInfo != null && internalSetList[holder].CoreData.StateInfo.StartTime == string.Empty)
                    {
                        foundAndUpdate = true;
                    }
                    // Move to the next entry only on a miss, so holder ends on the matched entry.
                    if (!foundAndUpdate)
                    {
                        holder++;
                    }
                }
                else
                {
                    holder++;
                }
            }
            if (foundAndUpdate)
            {
                // StateInfo is rebuilt from the child's, and TaskID and the outcome fields are
                // copied; the entry's other data stays as it was.
                internalSetList[holder].CoreData.StateInfo = new StateInfo(inComingChild.CoreData.StateInfo);
                internalSetList[holder].CoreData.TaskID = inComingChild.CoreData.TaskID;
                internalSetList[holder].CoreData.Result = inComingChild.CoreData.Result;
                internalSetList[holder].CoreData.ReturnCode = inComingChild.CoreData.ReturnCode;
                internalSetList[holder].CoreData.ReturnMessage = inComingChild.CoreData.ReturnMessage;
            }
            return foundAndUpdate;
        }

        public virtual void UpdateRequestFromExternal(CDXDataContract inComing)
        {
            ResultItem = LogOut.Dbg3(0, "Entering CIBaseItem.UpdateRequestFromExternal()", 0);
            // CIContract is replaced by a new contract built from inComing rather than being
            // edited field by field.
            CIContract = new CDXDataContract(inComing);
        }
        /// <summary>
        /// With no argument it returns the next Available sub-task after CustomizeOutGoingContract.
        /// With an argument it marks the matching sub-task Complete and returns an empty contract,
        /// and the found or not-found result is discarded.
        /// </summary>
        public virtual CDXDataContract HandleDiagnostic(CDXDataContract inComingTask = null)
        {
            CDXDataContract hold = new CDXDataContract();
            if (inComingTask == null)
            {
                hold = CustomizeOutGoingContract(GetNextSubTask());
            }
            else
            {
                CompleteCurrentSubTask(inComingTask);
            }
            return hold;
        }
        protected virtual CDXDataContract CustomizeOutGoingContract(CDXDataContract inComing)
        {
            // The base version returns the contract unchanged; an override can alter each sub-task
            // before it is handed out.
            return inComing;
        }

        /// <summary>
        /// Sets CIContract's Status, State and Progress from the request flags and returns true
        /// only when new work should start. The checks run in order: a new start, a query of
        /// running work, completion, then everything else. It logs through the shared CDXCmnData
        /// logger rather than this item's own.
        /// </summary>
        protected virtual bool ValidateStateAndReturnWorkStart(bool requestInProgress, bool requestCompleted, string requestStartTime)
        {
            bool startNewWork = false;
            CDXCmnData.GetInstance().LogOut.Dbg3(0x087BEA, "ValidateStateAndReturnWorkStart requestInProgress:" + requestInProgress.ToString() + ", requestCompleted:" + requestCompleted.ToString() + ", requestStartTime:" + requestStartTime + ", Status:" + CIContract.CoreData.Status, 0);
            // A Started contract with no work in progress and a start time different from the
            // stored one begins new work with Progress reset to 0.
            if (CIContract.CoreData.Status == "Started" && !requestInProgress && requestStartTime != CIContract.CoreData.StateInfo.StartTime)
            {
                startNewWork = true;
                CIContract.CoreData.StateInfo.Progress = 0;
            }
            else if ((CIContract.CoreData.Status == "Query" || CIContract.CoreData.Status == "Started") && requestInProgress && !requestCompleted)
            {
                // Running work reports its progress, truncated, so 42.9 gives 42.
                CIContract.CoreData.Status = "QueryResult";
                CIContract.CoreData.StateInfo.Progress = (int)currentPercentHolder;
            }
            else if (requestCompleted)
            {
                // Completion sets State and Progress but leaves Status as it was.
                CIContract.CoreData.StateInfo.State = "Complete";
                CIContract.CoreData.StateInfo.Progress = 100;
            }
            else
            {
                // Any other case, such as Started with the same start time and nothing running,
                // reports the current progress without starting new work.
                CIContract.CoreData.Status = "QueryResult";
                CIContract.CoreData.StateInfo.Progress = (int)currentPercentHolder;
            }
            return startNewWork;
        }
    }
}
