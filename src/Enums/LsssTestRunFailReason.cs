using System.ComponentModel;

namespace GALMEZA.LSSS.Database.Enums;

/// <summary>
/// Defines the LSSS Test Run fail reason.
/// </summary>
public enum LsssTestRunFailReason
{
    /// <summary>
    /// Starts at 1; zero means no fail reason set.
    /// </summary>
    [Description("UUT Failed")] // that is, does not switch as expected
    UutFailed   = 1,
    /// <summary>
    /// Aborted and PowerOutage have no Description attribute, so they show by member name.
    /// </summary>
    Aborted     = 2,
    PowerOutage = 3,
}
