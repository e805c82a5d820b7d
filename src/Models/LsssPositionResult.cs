/*
 * Entity for the outcome of one position within a test run, stored in position_result and linked
 * to its LsssTestRun and to its LsssPositionResultEvent rows. A new result starts with Success,
 * Activations and FailReason all null. UpdateActivations then records progress, and
 * SetResultAsPassed or SetResultAsFailed fix the outcome, with FailReason set only on failure. The
 * copy constructor used by Clone copies the scalar fields only.
 */
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.LSSS.Database.Enums;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GALMEZA.LSSS.Database.Models
{
    [Table("position_result")]
    [Index("TestRunId", Name = "fk_position_result_test_run1_idx")]
    public class LsssPositionResult : IKeyData, ICloneable
    {
        /// <summary>
        /// Ten positions per nest gives valid position indices 0 through 9, which the constructor
        /// enforces.
        /// </summary>
        public static readonly int MaxPositionsPerNest = 10;

        public static readonly int MinPositionIndex = 0;
        /// <summary>
        /// Derived from MaxPositionsPerNest: with 10 positions this is 10 - 1 = 9.
        /// </summary>
        public static readonly int MaxPositionIndex = MaxPositionsPerNest - 1;

        [Key]
        [Column("id", TypeName = "int(11)")]
        public int Id { get; set; }

        [Column("test_run_id", TypeName = "int(11)")]
        public int TestRunId { get; set; }

        [Column("position", TypeName = "int(2)")]
        public int Position { get; set; }

        /// <summary>
        /// Null means no outcome yet, true passed, false failed; the schema stores it as a nullable
        /// TINYINT(1) column named result.
        /// </summary>
        [Column("result")]
        public bool? Success { get; set; }

        [Column("activations", TypeName = "int(10)")]
        public int? Activations { get; set; }

        [Column("fail_reason", TypeName = "int(1)")]
        public LsssPositionResultFailReason? FailReason { get; set; }

        /// <summary>
        /// Navigation to the owning run through TestRunId; in the schema, deleting a run cascades
        /// to its position results.
        /// </summary>
        [ForeignKey("TestRunId")]
        [InverseProperty("PositionResults")]
        public virtual LsssTestRun TestRun { get; set; }

        [InverseProperty("PositionResult")]
        public virtual ICollection<LsssPositionResultEvent> Events { get; set; } = new List<LsssPositionResultEvent>();

        public LsssPositionResult() { }

        public LsssPositionResult(int testRunId, int position, int newPositionResultId = -1)
        {
            // Bounds are inclusive: position 9 is accepted, while 10 or -1 throws.
            if (position < MinPositionIndex || position > MaxPositionIndex)
            {
                throw new ArgumentOutOfRangeException(nameof(position), position, "Value is not a valid position value");
            }

            this.Id = newPositionResultId;
            this.TestRunId = testRunId;
            this.Position = position;
            this.Success = null;
            this.Activations = null;
            this.FailReason = null;
        }

        /// <summary>
        /// Changes only the count, leaving Success and FailReason as they were.
        /// </summary>
        public void UpdateActivations(int activations)
        {
            this.Activations = activations;
        }
        public void SetResultAsPassed(int activations)
        {
            this.Success = true;
            this.Activations = activations;
            // Clears any reason left by an earlier SetResultAsFailed, so a passed result never
            // keeps a fail reason.
            this.FailReason = null;
        }

        public void SetResultAsFailed(int activations, LsssPositionResultFailReason failReason)
        {
            // Undefined enum values cast from integers are rejected before any field changes, so a
            // throw leaves the result untouched.
            if (!Enum.IsDefined<LsssPositionResultFailReason>(failReason))
            {
                throw new ArgumentOutOfRangeException(nameof(failReason), failReason, "Value is not a valid fail reason enum value");
            }

            this.Success = false;
            this.Activations = activations;
            this.FailReason = failReason;
        }

        /// <summary>
        /// The copy gets no TestRun navigation and a fresh empty Events list from the field
        /// initializer; only the id can differ from the source.
        /// </summary>
        public LsssPositionResult(LsssPositionResult basedOn, int? newId = null)
        {
            ArgumentNullException.ThrowIfNull(basedOn, nameof(basedOn));

            this.Id = newId ?? basedOn.Id;
            this.TestRunId = basedOn.TestRunId;
            this.Position = basedOn.Position;
            this.Success = basedOn.Success;
            this.Activations = basedOn.Activations;
            this.FailReason = basedOn.FailReason;

            //NOTE: we don't copy events for now!
        }

        public object Clone()
        {
            return new LsssPositionResult(this);
        }
    }
}
