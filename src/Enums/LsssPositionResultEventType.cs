using System.ComponentModel;

namespace GALMEZA.LSSS.Database.Enums;

/// <summary>
/// Defines the LSSS Position Result type.
/// </summary>
public enum LsssPositionResultEventType
{
    /// <summary>
    /// The description text shows in place of the member name.
    /// </summary>
    [Description("Fault Detected")]
    Fail = 1
}
