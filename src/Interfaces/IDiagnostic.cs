/*
 * Contract for a diagnostic run asynchronously, optionally on a device with progress reporting and
 * an instance name, exposing name, description, id and minimum Fusion version.
 */
using HP.Vision.HW.Devices;
using System;
using System.Threading.Tasks;
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces
{
    public interface IDiagnostic
    {
        Task<DataTypes.BaseDiagnosticResult> RunDiagnosticAsync();
        Task<DataTypes.BaseDiagnosticResult> RunDiagnosticAsync(IDeviceItem device);
        Task<DataTypes.BaseDiagnosticResult> RunDiagnosticAsync(IDeviceItem device, IProgress<int> progress = null, string instance = "");
        string Name { get; }
        string Description { get; }
        int DiagnosticId { get; }
        Version MinimumFusionVersion { get; }

    }
}
