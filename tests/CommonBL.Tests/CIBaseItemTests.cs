/*
 * xUnit tests of CIBaseItem: how it hands out the sub-tasks of its internal list, how a running
 * task's activation requirement decides whether another task may start, what the base item reports
 * when asked to run, and how a sub-task is looked up. Every contract is built by the Task helper.
 * xUnit makes a new instance of the class for each test, so the constructor gives every test a
 * fresh events file.
 */
using System.Collections.Generic;
using HP.Vision.Models.CDX;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL;
using Xunit;

namespace CommonBL.Tests
{
    public class CIBaseItemTests
    {
        public CIBaseItemTests()
        {
            Machine.NewEventsFile();
        }

        private static CDXDataContract Task(string name, string requirement = "", string duid = null)
        {
            var contract = new CDXDataContract();
            contract.CoreData.TaskName = name;
            contract.CoreData.Status = "Start";
            contract.CoreData.DiagnosticInfo.DiagnosticActivationRequirement = requirement;
            // Only tasks given a DUID get a DeviceInfo; the others keep it null, so these tests
            // also cover tasks with no device.
            if (duid != null)
            {
                contract.CoreData.DeviceInfo = new DeviceInfo { DUID = duid };
            }
            return contract;
        }

        [Fact]
        public void HandleDiagnostic_HandsOutEachSubTaskUntilAllAreComplete()
        {
            var item = new CIBaseItem();
            item.SetTheInternalDiagList(new[] { Task("First"), Task("Second") });
            var handedOut = new List<string>();

            // HandleDiagnostic with no argument gives the next sub-task, and a contract with an
            // empty TaskName once none is left. Marking the handed-out task passed and passing it
            // back comes before the next call; if no empty TaskName ever came back, the loop would
            // never end.
            CDXDataContract next = item.HandleDiagnostic();
            while (next.CoreData.TaskName != string.Empty)
            {
                handedOut.Add(next.CoreData.TaskName + ":" + next.CoreData.DiagnosticInfo.DiagnosticID);
                next.CoreData.Result = "ExecutionPassed";
                item.HandleDiagnostic(next);
                next = item.HandleDiagnostic();
            }

            // The helper leaves DiagnosticID empty, so the test expects CIBaseItem to number the
            // sub-tasks 0 and 1 in the order they were given to SetTheInternalDiagList.
            Assert.Equal(new[] { "First:0", "Second:1" }, handedOut);
        }

        [Fact]
        public void IsTaskAllowedByComponent_FollowsTheRunningTasksActivationRequirement()
        {
            var item = new CIBaseItem();

            // The second argument is the running task, and its requirement decides. A different
            // name passes with no requirement. The same name passes under DuplicationAllowed and
            // fails under DuplicationNotAllowed. Under DuplicationNotAllowedOnSameDevice it fails
            // when both DUIDs are A, and passes for B against A.
            Assert.True(item.IsTaskAllowedByComponent(Task("Other"), Task("Running")));
            Assert.True(item.IsTaskAllowedByComponent(Task("Running"), Task("Running", "DuplicationAllowed")));
            Assert.False(item.IsTaskAllowedByComponent(Task("Running"), Task("Running", "DuplicationNotAllowed")));
            Assert.False(item.IsTaskAllowedByComponent(Task("Running", duid: "A"), Task("Running", "DuplicationNotAllowedOnSameDevice", "A")));
            Assert.True(item.IsTaskAllowedByComponent(Task("Running", duid: "B"), Task("Running", "DuplicationNotAllowedOnSameDevice", "A")));
        }

        [Fact]
        public void PerformRequest_OfTheBaseItem_FailsWithAnErrorCode()
        {
            var item = new CIBaseItem();
            // The request must be loaded first, since PerformRequest acts on it. The base item has
            // no component, so the test expects a failure.
            item.UpdateRequestFromExternal(Task("Request"));

            item.PerformRequest();

            Assert.Equal("Fail", item.CIContract.CoreData.Result);
            Assert.Equal("Running base Item! Component Not set.", item.CIContract.CoreData.ReturnMessage);
            // The severity digit is read back from the full return code, and 8 is what LogSeverity
            // gives Error.
            Assert.Equal(8, CDXCmnData.GetInstance().LogOut.GetSeverityFromReturnCode(item.CIContract.CoreData.ReturnCode));
        }

        [Fact]
        public void GetChildFromInternalList_FindsTheMatchingSubTaskOrGivesAnEmptyOne()
        {
            var item = new CIBaseItem();
            item.SetTheInternalDiagList(new[] { Task("First"), Task("Second") });
            CDXDataContract second = Task("Second");
            // The ID "1" is the number the second sub-task gets, so the lookup can match it on
            // both name and ID.
            second.CoreData.DiagnosticInfo.DiagnosticID = "1";

            CDXDataContract child = item.GetChildFromInternalList(second);

            // The argument's state is empty, so "Available" shows that the contract comes from the
            // internal list.
            Assert.Equal(("Second", "1", "Available"), (child.CoreData.TaskName, child.CoreData.DiagnosticInfo.DiagnosticID, child.CoreData.StateInfo.State));
            // A task not in the list gives a contract with an empty TaskName, not null.
            Assert.Equal(string.Empty, item.GetChildFromInternalList(Task("Missing")).CoreData.TaskName);
        }
    }
}
