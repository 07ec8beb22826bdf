/*
 * Release names mapped to four-part version strings. MINIMUM_CDX_FUSION_VERSION points at
 * WOOKIEE_2, so both equal "1.53.3332.0".
 */
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL
{
    public class FusionReleaseConstants
    {
        ///MINIMUM_CDX_FUSION_VERSION================== 
        public const string MINIMUM_CDX_FUSION_VERSION = WOOKIEE_2;

        ///WOOKIEE================================
        public const string WOOKIEE_2 = "1.53.3332.0";
        public const string WOOKIE_3 = "1.54.3337.0";
        public const string XENIA_1 = "1.55.3353.0";
        public const string XENIA_2 = "1.56.3369.0";
        public const string XENIA_3 = "1.57.3391.0";
        public const string YAKISTA_1 = "1.58.3423.0";
        public const string YAKISTA_2 = "1.59.3457.0";
        public const string YAKISTA_3 = "1.60.3467.0";
        public const string ZEUS_1 = "1.61.3516.0 ";
        public const string ZEUS_2 = "1.62.3529.0";
        public const string ZEUS_3 = "1.63.3600.0 ";
        public const string ALBERT_1 = "1.64.3621.0 ";
    }
}
