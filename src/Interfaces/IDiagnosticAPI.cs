/*
 * Contract for running CoreData-described diagnostics singly, optionally with a device list, or in
 * batch, and fetching the diagnostic list.
 */
using HP.Vision.HW.Devices;
using HP.Vision.Models.CDX;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces
{
    public interface IDiagnosticAPI
    {
        List<CoreData> RunDiagnostic(CoreData coreData, IDeviceList devList = null);

        List<CoreData> RunDiagnostics(List<CoreData> coreData);

        CoreData GetDiagnosticListAsync();
    }
}
