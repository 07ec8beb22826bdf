/*
 * Contract for a runnable task carrying start and end times, action identity and execution state.
 */
using System;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces
{
    public interface ICDXTask
    {
        void Execute();
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        Guid ActionID { get; set; }
        string ActionName { get; set; }
        ExcecutionState State { get; set; }
    }
}
