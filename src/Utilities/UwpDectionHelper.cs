using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    public class UwpDectionHelper
    {
        private const int APPMODEL_ERROR_NO_PACKAGE = 15700;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, StringBuilder packageFullName);

        /// <summary>
        /// True when the process has a package identity; false where kernel32 has no GetCurrentPackageFullName.
        /// </summary>
        public static bool IsRunningAsUwp()
        {
            try
            {
                int length = 0;
                // A zero length and no buffer only probe; a packaged process gets
                // buffer-too-small, so any code but no-package means packaged.
                return GetCurrentPackageFullName(ref length, null) != APPMODEL_ERROR_NO_PACKAGE;
            }
            catch (TypeLoadException)
            {
                // EntryPointNotFoundException derives from TypeLoadException, so a kernel32
                // without this export lands here.
                return false;
            }
        }

        /// <summary>
        /// The local application-data folder.
        /// </summary>
        public static string GetUWPLocalAppDataFilePath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }
    }
}
