using System;
using System.ComponentModel;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes;
using HP.Vision.Models.CDX;
using HP.Vision.Utils.Logging;
using Ixvevo.Bridge.Client.SDKs.CDXConnectorSDK;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    public abstract class BaseTask
    {
        protected BaseTask()
        {           
        }

        /// <summary>
        /// This Abstract, when overridded, must return a populated instance of a TaskResponse
        /// that is specific to the derived task. 
        /// </summary>
        /// <returns></returns>
        public abstract TaskResponse Execute();

        /// <summary>
        /// ExecuteFusionCall  
        ///    Executes the call to the Fusion API, where the passed contract is serialized and 
        ///    call is made across app boundaries to fusion. Timing of the call is recorded in StartTime and EndTime.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        protected CDXDataContract ExecuteFusionCall(CDXDataContract request)
        {
            // StartTime is taken before the request is serialized and EndTime right after the
            // reply arrives, so the span covers serialization and the round trip but not
            // deserialization.
            StartTime = DateTime.UtcNow;
            // Reading Result blocks until the call finishes, and a failure surfaces here wrapped
            // in an AggregateException.
            var responseFromFusion = ConnectorHelper.CDXConnection(request.Serialize()).Result;
            EndTime = DateTime.UtcNow;

            // The reply is read into a new contract rather than into the request.
            var serverResponse = new CDXDataContract();
            serverResponse.Deserialize(responseFromFusion);

            return serverResponse;
        }

        protected TaskResponse GetTaskResponse(CDXDataContract contract)
        {
            var retVal = new TaskResponse(this,contract);
            return retVal;

        }

        #region Properties

        public abstract string Name { get; set; }

        public abstract string Description { get; set; }

        public abstract DateTime StartTime { get; set; }

        public abstract DateTime EndTime { get; set; }
        #endregion Properties
    }
}
