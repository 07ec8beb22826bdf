/*
 * Task contract that also reports its return code as a string.
 */
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces
{
    public interface ITest : ICDXTask
    {
        string GetReturnCode();
    }
}
