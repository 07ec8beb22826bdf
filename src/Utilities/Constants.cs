/*
 * Holds constants for identifying device families: four integer indexes named after family,
 * product, BIOS vendor and type-2 product name fields, family display names, and SMBIOS family
 * identifier strings. Nothing in this file pairs the identifiers with the display names.
 */
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    class Constants
    {
        /// <summary>
        /// These are plain integer positions. Which table or string array they index into is
        /// decided wherever they are used.
        /// </summary>
        public const int FAMILY_NAME_INDEX = 26;
        public const int PRODUCT_NAME_INDEX = 2;
        public const int BIOS_VENDOR_INDEX = 4;
        public const int TYPE_2_PRODUCT_NAME_INDEX = 5;

        /// <summary>
        /// The display-name constants are free-form labels and include "Unknown" as a default
        /// value.
        /// </summary>
        public const string HP_FAMILY_UNKNOWN = "Unknown";
        public const string HP_FAMILY_BUSINESS_NB = "Business Notebook";
        public const string HP_FAMILY_CONSUMER_NB = "Consumer Notebook";
        public const string HP_FAMILY_BUSINESS_PC = "Business PC";
        public const string HP_FAMILY_CONSUMER_PC = "Consumer PC";
        public const string HP_FAMILY_WORKSTATION = "Workstation";
        public const string HP_FAMILY_RPOS = "RPOS";
        public const string HP_FAMILY_MOBILITY = "Mobility";
        public const string HP_FAMILY_THINCLIENT = "Thinclient";
        public const string HP_FAMILY_TABLET = "Tablet";
        public const string HP_FAMILY_MOBILE_THINCLIENT = "Mobile Thinclient";
        public const string HP_FAMILY_PANGU = "Pangu";

        /// <summary>
        /// Several identifiers, such as the gaming, premium and Chromebook ones, have no
        /// display-name constant of their own.
        /// </summary>
        public const string HP_SMBIOS_FAMILY_BUSINESS_NB = "103C_5336AN";
        public const string HP_SMBIOS_FAMILY_CONSUMER_NB = "103C_5335KV";
        public const string HP_SMBIOS_FAMILY_CONSUMER_X_NB = "103C_5335NF";
        public const string HP_SMBIOS_FAMILY_CONSUMER_GAMING_NB = "103C_5335M7";
        public const string HP_SMBIOS_FAMILY_CONSUMER_PREMIUM_NB = "103C_5335M8";
        public const string HP_SMBIOS_FAMILY_PREMIUM_CNB = "103C_53357S";
        public const string HP_SMBIOS_FAMILY_BUSINESS_PC = "103C_53307F";
        public const string HP_SMBIOS_FAMILY_CONSUMER_PC = "103C_53316J";
        public const string HP_SMBIOS_FAMILY_CONSUMER_PC_1C17 = "103C_53311M";
        public const string HP_SMBIOS_FAMILY_CONSUMER_GAMING_PC = "103C_5331M5";
        public const string HP_SMBIOS_FAMILY_WORKSTATION = "103C_53335X";
        public const string HP_SMBIOS_FAMILY_CONSUMER_GS = "103C_53342T";
        public const string HP_SMBIOS_FAMILY_RPOS = "103C_5330US";
        public const string HP_SMBIOS_FAMILY_MOBILITY = "103C_53354T";
        public const string HP_SMBIOS_FAMILY_THINCLIENT = "103C_53302C";
        public const string HP_SMBIOS_FAMILY_MOBILE_THINCLIENT = "103C_53362C";
        public const string HP_SMBIOS_FAMILY_TABLET = "103C_53374T";
        public const string HP_SMBIOS_FAMILY_ELITEPAD = "103C_5337EZ";
        /// <summary>
        /// Unlike the others, this identifier has no underscore-separated prefix, so any code that
        /// splits identifiers on '_' must allow for it.
        /// </summary>
        public const string HP_SMBIOS_FAMILY_PANGU = "S04";
        public const string HP_SMBIOS_FAMILY_CONSUMER_CHROMEBOOK = "103C_5335M6";
        public const string HP_SMBIOS_FAMILY_MOBILE_RPOS = "103C_5336US";

        public class CommonDiagnostics
        {
            public enum StatusId
            {
                /// <summary>
                /// This is the only member of the enum, so StatusId currently carries just an
                /// undefined marker.
                /// </summary>
                UNDEFINED = -1
            }
        }
    }
}
