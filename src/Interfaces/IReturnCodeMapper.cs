/*
 * Contract for a type that maps its outcome to a ReturnCode.
 */
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities.ReturnCodes;
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces
{
    public interface IReturnCodeMapper
    {
        ReturnCode MapReturnCode();
    }
}
