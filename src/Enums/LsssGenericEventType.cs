namespace GALMEZA.LSSS.Database.Enums;

/// <summary>
/// Defines the LSSS generic event type.
/// </summary>
public enum LsssGenericEventType
{
    /// <summary>
    /// Starts at 1, so zero is not a valid event type.
    /// </summary>
    Overheat = 1
}
