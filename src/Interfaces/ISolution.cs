/*
 * Contract for a solution fetched and run asynchronously, exposing its name, description and id.
 */
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces
{
    public interface ISolution
    {
        Task<ISolution> GetSolutionAsync();
        Task<BaseDiagnosticResult> RunSolutionAsync();
        string Name { get; }
        string Description { get; }
        int SolutionId { get; }

    }
}
