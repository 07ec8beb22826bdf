/*
 * Decides whether the installed Fusion version meets a required minimum, taken either from two
 * given versions or from a diagnostic's stated minimum, comparing major and minor numbers only.
 */
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;
using System;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    public class FusionVersionChecker
    {
        private Version InstalledFusionVersion;
        private Version MinimumFusionVersion;

        public FusionVersionChecker(Version installed, Version minimum)
        {
            InstalledFusionVersion = installed;
            MinimumFusionVersion = minimum;
        }

        public FusionVersionChecker(IDiagnostic diagnostic)
        {
            InstalledFusionVersion = BaseDiagnosticPackage.FusionVersion;
            MinimumFusionVersion = diagnostic.MinimumFusionVersion;
        }

        public bool isSupported()
        {
            if (InstalledFusionVersion.Major > MinimumFusionVersion.Major ||
                (InstalledFusionVersion.Major == MinimumFusionVersion.Major &&
                InstalledFusionVersion.Minor >= MinimumFusionVersion.Minor))
            {
                return true;
            }
            return false;
        }
    }
}
