namespace GALMEZA.LSSS.Database.Enums;

/// <summary>
/// Defines the LSSS Test Runs load options.
/// </summary>
public enum LsssTestRunsLoadOptions
{
    /// <summary>
    /// Both values load position results; only the second also loads their events.
    /// </summary>
    PositionResults = 1,
    PositionResultsAndEvents = 2,
}
