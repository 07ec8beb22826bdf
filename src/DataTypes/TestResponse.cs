/*
 * Declares an empty TestResponse class and the enums that number diagnostic statuses, result
 * codes, return code severities, solution types, execution states and diagnostic modules.
 */
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes
{
    class TestResponse
    {
    }
}
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL
{
    /// <summary>
    /// Members after NoIssuesDetected take implicit values 1 through 5, so DiagnosticNotRun is 5.
    /// </summary>
    public enum StatusId
    {
        Undefined = -1,
        NoIssuesDetected = 0,
        IssueDetected,
        IssueFixed,
        IssueNotFixed,
        FixNotRun,
        // Treated as No Issues from upper layers perspective.
        DiagnosticNotRun
    }

    /// <summary>
    /// Values are explicit and 3 is unassigned.
    /// </summary>
    public enum UnifiedResultCodes
    {
        PassedWithoutMessage = 0,
        FailedWithAuthenticFailure = 1,
        CheckContinueOrTerminate = 2,
        CheckAbortedByUser = 4,
        CheckSkipped = 5
    }

    internal enum SolutionResultCode
    {
        Undefined = -1,
        SolutionFixPassed = 0
    }

    /// <summary>
    /// Ordered by number; EventClass compares severities with Warning (7), below it meaning pass
    /// and above it fail.
    /// </summary>
    public enum ReturnCodeSeverity
    {
        Undefined = -1,
        Unused = 0,
        Console = 1,
        Pass = 2,
        Test = 3,
        Notify = 4,
        Debug = 5,
        Reserved = 6,
        Warning = 7,
        Error = 8,
        Critical = 9
    }

    public enum DiagnosticResultCode
    {
        Undefined = -1,
        FusionNotRunning = 1,
        FusionTooOld = 6
    }

    internal enum CommonDiagnosticId
    {
        Undefined = -1
    }

    public enum SolutionType
    {
        Undefined = -1,
        Automatic = 0,
        Interactive = 1,
        HelpArticle = 2
    }

    public enum ExcecutionState
    {
        Undefined = -1,
        NotStarted = 0,
        Running,
        Completed,
        Failed,
        Cancelled,
        Aborted
    }

    public enum DiagnosticType
    {
        Hardware = 0,
        Software
    }

    /// <summary>
    /// Undefined comes last and equals 12, not -1 as in the other enums.
    /// </summary>
    public enum DiagnosticModule
    {
        Audio = 0,
        Battery,
        Performance,
        Video,
        Camera,
        CPU,
        Storage,
        Motherboard,
        Network,
        HID,
        OperatingSystem,
        Driver,
        Undefined
    }

    public enum OverallResult
    {
        Successful = 0,
        Fail,
        CompletedWithErrors
    }

    internal enum SolutionId
    {
        Undefined = -1
    }

}
