/*
 * Contract for any object that produces a CDXDataContract on request.
 */
using HP.Vision.Models.CDX;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces
{
    public interface ICDXDataContractBuilder
    {
        CDXDataContract GetDataContract();
    }
}
