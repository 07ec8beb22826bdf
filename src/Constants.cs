/*
 * Holds shared constant values for the CommonBL layer. RtnCdCDXBLCmn supplies the code passed to
 * every LoggerEngine created in CDXCmnData and CIBaseItem. TempConsts gathers string values for
 * contract fields, UI rendering types, action prefixes, button label keys, progress markers and
 * activation requirements. Each value is a compile-time string constant, so it is copied into any
 * code that uses it.
 */
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL
{
    /// <summary>
    /// A single read-only value, exposed through a static property, used as the third LoggerEngine
    /// constructor argument.
    /// </summary>
    public static class RtnCdCDXBLCmn
    {
        /// <summary>
        /// The expression-bodied property returns the same literal on every read. Changing it
        /// changes the code given to every logger built in CDXCmnData and CIBaseItem.
        /// </summary>
        public static int Code => 2000000;
    }

    /// <summary>
    /// Constant strings grouped by the comments inside. In the shown code, IsTaskAllowedByComponent
    /// compares DiagnosticActivationRequirement against only AR_DUPLICATION_ALLOWED and
    /// AR_DUPLICATION_NOT_ALLOWED_ON_SAME_DEVICE. Every other activation requirement listed here
    /// refuses a duplicate start there. The two action prefixes end with a colon, so a full action
    /// value is formed by appending an id after the prefix.
    /// </summary>
    public class TempConsts
    {
        /// <summary>
        /// bypass
        /// </summary>
        public const string CDX_DATA_CONTRACT_FIELD_BYPASS = "bypass";

        /// <summary>
        /// Button
        /// </summary>
        public const string CDX_UIREND_TYPE_BUTTON = "button";
        /// <summary>
        /// Show
        /// </summary>
        public const string CDX_UIREND_TYPE_SHOW = "show";
        /// <summary>
        /// Wait
        /// </summary>
        public const string CDX_UIREND_TYPE_WAIT = "wait";
        /// <summary>
        /// Continue
        /// </summary>
        public const string CDX_UIREND_TYPE_CONTINUE = "continue";
        /// <summary>
        /// 'solution:id'
        /// </summary>
        public const string CDX_UIREND_ACTION_PREFIX_SOLUTION = "solution:";
        /// <summary>
        /// 'response:id'
        /// </summary>
        public const string CDX_UIREND_ACTION_PREFIX_RESPONSE = "response:";
        /// <summary>
        /// 'OK'
        /// </summary>
        public const string CDX_UIREND_LABEL_BUTTON_OK = "Info_OK";
        /// <summary>
        /// 'Yes'
        /// </summary>
        public const string CDX_UIREND_LABEL_BUTTON_YES = "Info_Yes";
        /// <summary>
        /// 'No'
        /// </summary>
        public const string CDX_UIREND_LABEL_BUTTON_NO = "Info_No";
        /// <summary>
        /// 'Cancel'
        /// </summary>
        public const string CDX_UIREND_LABEL_BUTTON_CANCEL = "Info_Cancel";
        /// <summary>
        /// 'Agree'
        /// </summary>
        public const string CDX_UIREND_LABEL_BUTTON_AGREE = "Info_Agree";
        /// <summary>
        /// 'Disagree'
        /// </summary>
        public const string CDX_UIREND_LABEL_BUTTON_DISAGREE = "Info_Disagree";
        /// <summary>
        /// 'start_progress'
        /// </summary>
        public const string CDX_UIREND_LABEL_START_PROGRESS = "start_progress";
        /// <summary>
        /// 'end_progress'
        /// </summary>
        public const string CDX_UIREND_LABEL_END_PROGRESS = "end_progress";

        //Activation Requirements
        /// <summary>
        /// OtherDiagsExecutingNotAllowed
        /// </summary>
        public const string AR_OTHER_DIAGS_EXECUTING_NOT_ALLOWED = "OtherDiagsExecutingNotAllowed";
        /// <summary>
        /// OtherDiagsExecutingListAllowed
        /// </summary>
        public const string AR_OTHER_DIAGS_EXECUTING_LIST_ALLOWED = "OtherDiagsExecutingListAllowed";
        /// <summary>
        /// OtherDiagsExecutingListNotAllowed
        /// </summary>
        public const string AR_OTHER_DIAGS_EXECUTING_LIST_NOT_ALLOWED = "OtherDiagsExecutingListNotAllowed";

        /// <summary>
        /// DuplicationAllowed
        /// </summary>
        public const string AR_DUPLICATION_ALLOWED = "DuplicationAllowed";
        /// <summary>
        /// DuplicationNotAllowed
        /// </summary>
        public const string AR_DUPLICATION_NOT_ALLOWED = "DuplicationNotAllowed";
        /// <summary>
        /// DuplicationNotAllowedOnSameDevice
        /// </summary>
        public const string AR_DUPLICATION_NOT_ALLOWED_ON_SAME_DEVICE = "DuplicationNotAllowedOnSameDevice";
        /// <summary>
        /// DuplicationNotAllowedOnDeviceList
        /// </summary>
        public const string AR_DUPLICATION_NOT_ALLOWED_ON_DEVICE_LIST = "DuplicationNotAllowedOnDeviceList";
        /// <summary>
        /// DuplicationAllowedOnDeviceList
        /// </summary>
        public const string AR_DUPLICATION_ALLOWED_ON_DEVICE_LIST = "DuplicationAllowedOnDeviceList";
        /// <summary>
        /// DuplicationNotAllowedOnSameSoftware
        /// </summary>
        public const string AR_DUPLICATION_NOT_ALLOWED_ON_SAME_SOFTWARE = "DuplicationNotAllowedOnSameSoftware";
        /// <summary>
        /// DuplicationNotAllowedOnSoftwareList
        /// </summary>
        public const string AR_DUPLICATION_NOT_ALLOWED_ON_SOFTWARE_LIST = "DuplicationNotAllowedOnSoftwareList";
        /// <summary>
        /// DuplicationAllowedOnSoftwareList
        /// </summary>
        public const string AR_DUPLICATION_ALLOWED_ON_SOFTWARE_LIST = "DuplicationAllowedOnSoftwareList";

        /// <summary>
        /// OtherTasksInDiagExecutingNotAllowed
        /// </summary>
        public const string AR_OTHER_TASKS_IN_DIAG_EXECUTING_NOT_ALLOWED = "OtherTasksInDiagExecutingNotAllowed";
        /// <summary>
        /// OtherTasksInDiagExecutingListAllowed
        /// </summary>
        public const string AR_OTHER_TASKS_IN_DIAG_EXECUTING_LIST_ALLOWED = "OtherTasksInDiagExecutingListAllowed";
        /// <summary>
        /// OtherTasksInDiagExecutingListNotAllowed
        /// </summary>
        public const string AR_OTHER_TASKS_IN_DIAG_EXECUTING_LIST_NOT_ALLOWED = "OtherTasksInDiagExecutingListNotAllowed";
    }
}
