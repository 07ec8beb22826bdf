using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes;
using HP.Vision.Models.CDX;
using System;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    /// <summary>
    /// Publishes one diagnostic result as an event.
    /// </summary>
    public class ResultManager
    {
        private BaseDiagnosticResult result;

        public ResultManager(BaseDiagnosticResult inComing)
        {
            result = inComing;
        }

        /// <summary>
        /// Fills the result's pass or failure ID and sends its event to Fusion;
        /// where Fusion can't take it, the event-134 payload goes to the Windows event log.
        /// </summary>
        /// <param name="eventId">134 or 135</param>
        public void WriteResultsToEventLog(int eventId)
        {
            // A null result writes nothing.
            if (result == null)
            {
                return;
            }
            // The pass or fail ID is filled in before either payload is built.
            result.EventClass.PopulatePassOrFailId();
            var contract = new CDXDataContract();
            contract.CoreData.TaskName = "WriteEventLog";
            contract.CoreData.TaskID = eventId.ToString();
            contract.CoreData.ReturnMessage = result.EventClass.ConvertToEventPayload(eventId);
            try
            {
                // Blocks until the connector answers, so its exceptions land in the catch below.
                EventLogger.SendEvent(contract.Serialize()).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                CDXCmnData.GetInstance().LogOut.Warn(557230, "Unable to send event to Fusion, " + e.Message, 0);
                try
                {
                    // The fallback always writes the event-134 payload, whatever eventId was.
                    // Neither failure propagates to the caller.
                    EventLogger.SendEventWithoutFusion(result.EventClass.ConvertToEventPayload(134));
                }
                catch (Exception ex)
                {
                    CDXCmnData.GetInstance().LogOut.Error(558230, "Unable to write event to the event log, " + ex.Message, 0);
                }
            }
        }
    }
}
