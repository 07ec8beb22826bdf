using HP.Vision.Models.CDX;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    /// <summary>
    /// CoreData aggregator to be used by CoreDataBuilder.
    /// </summary>
    public struct CoreDataWrapper
    {
        public CoreData CoreData;
        /// <summary>
        /// Stores the given CoreData as is, with no checks.
        /// </summary>
        public CoreDataWrapper(CoreData core)
        {
            CoreData = core;
        }
    }
}
