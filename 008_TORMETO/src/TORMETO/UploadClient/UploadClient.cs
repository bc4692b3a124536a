/*
 * Shared enums for the upload client: task manager and task states, operations, conflict and
 * completion handling, DPI kind, and login outcome.
 */
namespace TORMETO.UploadClient
{
    enum UploadTaskManagerStatus
    {
        Running,
        Suspend,
        Suspending,
        Resuming,
    }

    enum DpiType
    {
        Effective,
        Angular,
        Raw,
    }

    public enum UploadTaskStatus
    {
        WaitingToRun,
        Running,
        Completed,
        Failed,
        FailedRetryable,
        Skipped,
    }

    public enum UploadTaskOperations
    {
        None,
        Upload,
        Move,
        Rename,
        UserProperty,
    }

    enum ConflictBehavior
    {
        Overwrite,
        Rename,
        Skip,
    }

    enum CompletionBehavior
    {
        None,
        MoveToCompleted,
    }

    enum LoginResult
    {
        NewLoginSuccess,
        RefreshSuccess,
        Failed,
    }
}
