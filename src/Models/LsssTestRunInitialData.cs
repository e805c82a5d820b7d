/*
 * Validated set of values needed to start a test run, passed to the LsssTestRun constructor
 * through ILsssTestRunInitialData. The constructor throws on a null model or user, a nest outside
 * 0 to 1, an undefined test type or fail action, or a target of zero or fewer activations.
 * Otherwise it stores the values, turning null comments into an empty string. The public setters
 * allow later changes that bypass these checks.
 */
using GALMEZA.LSSS.Database.Enums;
using GALMEZA.LSSS.Database.Interface;
using GALMEZA.LSSS.Database.Utils;

namespace GALMEZA.LSSS.Database.Models
{
    public class LsssTestRunInitialData : ILsssTestRunInitialData
    {
        public LsssTestRunInitialData(string model, string user, int nest, DateTime start, LsssTestType testType, int targetActivations, LsssFailAction failAction, string? comments = null)
        {
            // Only null is rejected, so an empty model or user string passes.
            ArgumentNullException.ThrowIfNull(model, nameof(model));
            ArgumentNullException.ThrowIfNull(user, nameof(user));

            if (!LsssDatabaseUtilities.IsValidNest(nest))
            {
                throw new ArgumentOutOfRangeException(nameof(nest), nest, "Value is not a valid nest value");
            }

            if (!Enum.IsDefined<LsssTestType>(testType))
            {
                throw new ArgumentException("Invalid LSSS test type", nameof(testType));
            }

            if (!Enum.IsDefined<LsssFailAction>(failAction))
            {
                throw new ArgumentException("Invalid LSSS fail action type", nameof(failAction));
            }
            // For example, 0 or -5 throws, so 1 is the smallest accepted target.
            if (targetActivations <= 0)
            {
                throw new ArgumentException("Target activations must be greater than zero", nameof(targetActivations));
            }

            this.Model = model;
            this.User = user;
            this.Nest = nest;
            this.StartDateTime = start;
            this.TestType = testType;
            this.FailAction = failAction;
            this.TargetActivations = targetActivations;
            this.Comments = comments == null ? string.Empty : comments;
        }

        public string Model { get; set; }
        public string User { get; set; }
        public int Nest { get; set; }
        public DateTime StartDateTime { get; set; }

        public LsssTestType TestType { get; set; }
        public LsssFailAction FailAction { get; set; }

        public int TargetActivations { get; set; }

        public string? Comments { get; set; }

    }
}
