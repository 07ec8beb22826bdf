/*
 * Wraps a task's name in a new CDXDataContract whose CoreData carries only that TaskName.
 */
using HP.Vision.Models.CDX;
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    internal class CoreDataBuilder
    {
        public CoreDataBuilder()
        {
        }

        public CDXDataContract BuildRequest(BaseTask task)
        {
            var route = new CDXDataContract();

            route.CoreData = new CoreData()
            {
                TaskName = task.Name
            };

            return route;
        }


    }
}
