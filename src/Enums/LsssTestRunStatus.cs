namespace GALMEZA.LSSS.Database.Enums;

/// <summary>
/// Defines the LSSS Test Run status.
/// </summary>
public enum LsssTestRunStatus
{
    /// <summary>
    /// Testing is the only non-final status; the other three are set by the stop, pass and fail
    /// calls.
    /// </summary>
    Testing = 1,
    Stopped = 2,
    Success = 3,
    Failed  = 4
}
