/*
 * Declares the settable starting values of a test run, which ILsssDbContext.CreateTestRun takes as
 * its input.
 */
using GALMEZA.LSSS.Database.Enums;

namespace GALMEZA.LSSS.Database.Interface;

public interface ILsssTestRunInitialData
{
    string           Comments          { get; set; }
    LsssFailAction   FailAction        { get; set; }
    /// <summary>
    /// Model and User are held as plain strings, not as entity references.
    /// </summary>
    string           Model             { get; set; }
    int              Nest              { get; set; }
    DateTime         StartDateTime     { get; set; }
    int              TargetActivations { get; set; }
    LsssTestType     TestType          { get; set; }
    string           User              { get; set; }
}
