namespace GALMEZA.LSSS.Database.Enums;

/// <summary>
/// Defines the LSSS rotation type.
/// </summary>
public enum LsssRotationType
{
    /// <summary>
    /// Unlike the other enums this one starts at 0, so an unset value reads as Clockwise.
    /// </summary>
    Clockwise        = 0,
    CounterClockwise = 1,
}
