using System.ComponentModel;

namespace GALMEZA.LSSS.Database.Enums;

/// <summary>
/// Defines the LSSS fail action.
/// </summary>
/// <remarks>
/// The Fail action defines what to do when the unit fails testing.
/// The two options are:
/// - Abort switch testing and discard it as a failure without successfully
///   completing the target switch activations (EOL).
/// - Give the option to the user to trigger the failed switch position manually
///   (so it does not count towards target switch activations) or abort the
///   current test without successfully completing the target switch activations.
/// </remarks>
public enum LsssFailAction
{
    /// <summary>
    /// Values start at 1, so a default of zero matches no fail action.
    /// </summary>
    [Description("Ignore")]
    Ignore = 1,

    /// <summary>
    /// The remarks list two options but three values exist; Ask is the third, needing operator
    /// sign-off.
    /// </summary>
    [Description("Abort")]
    Abort  = 2,

    /// <summary>
    /// Allow to mark the LSSS unit as anyways successfull, provided the person
    /// operating the LSSS signs off (for the IEQ nests as a double protection).
    /// </summary>
    [Description("Ask")]
    Ask    = 3,
}
