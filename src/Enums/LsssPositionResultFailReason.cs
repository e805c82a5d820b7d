using System.ComponentModel;

namespace GALMEZA.LSSS.Database.Enums;

/// <summary>
/// Defines the LSSS Position Result fail reason.
/// </summary>
public enum LsssPositionResultFailReason
{
    /// <summary>
    /// Starts at 1, so zero means no reason was set.
    /// </summary>
    [Description("UUT Failed")] // that is, does not switch as expected
    UutFailed = 1
}
