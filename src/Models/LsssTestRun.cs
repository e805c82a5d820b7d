/*
 * Entity for one test run on a nest, stored in test_run and owning the LsssPositionResult rows of
 * its positions. A run is created from ILsssTestRunInitialData with status Testing and every
 * end-of-run field null. SetStoppedStatus and SetInProgressStatus switch between Stopped and
 * Testing, and UpdateActivations records the running count. FinalizeAsPassed or FinalizeAsFailed
 * then set the final status, end time, total count and details, plus a fail reason on failure
 * only. None of these methods checks the current status first, so callers decide which transitions
 * are allowed.
 */
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.LSSS.Database.Enums;
using GALMEZA.LSSS.Database.Interface;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GALMEZA.LSSS.Database.Models
{
    [Table("test_run")]
    public class LsssTestRun : IKeyData, ICloneable
    {

        [Key]
        [Column("id", TypeName = "int(11)")]
        public int Id { get; set; }

        [Required]
        [Column("model")]
        [StringLength(128)]
        public string Model { get; set; }

        [Required]
        [Column("user")]
        [StringLength(128)]
        public string User { get; set; }

        [Column("nest", TypeName = "int(10)")]
        public int Nest { get; set; }

        [Column("start_date_time", TypeName = "datetime")]
        public DateTime StartDateTime { get; set; }

        [Column("test_type", TypeName = "int(1)")]
        public LsssTestType TestType { get; set; }

        [Column("fail_action", TypeName = "int(1)")]
        public LsssFailAction FailAction { get; set; }

        [Column("target_activations", TypeName = "int(10)")]
        public int TargetActivations { get; set; }

        [Column("status", TypeName = "int(2)")]
        public LsssTestRunStatus Status { get; set; }

        /// <summary>
        /// EndDateTime, TotalActivations, FailReason and Details are all null from construction
        /// until a Finalize method or UpdateActivations sets them.
        /// </summary>
        [Column("end_date_time", TypeName = "datetime")]
        public DateTime? EndDateTime { get; set; }

        [Column("total_activations", TypeName = "int(10)")]
        public int? TotalActivations { get; set; }

        [Column("fail_reason", TypeName = "int(1)")]
        public LsssTestRunFailReason? FailReason { get; set; }

        [Column("comments")]
        [StringLength(512)]
        public string? Comments { get; set; }

        [Column("details")]
        [StringLength(512)]
        public string? Details { get; set; }

        //Foreign keys
        //---------------------------------------
        [InverseProperty("TestRun")]
        public virtual ICollection<LsssPositionResult> PositionResults { get; set; } = new List<LsssPositionResult>();

        public LsssTestRun() { }

        /// <summary>
        /// initialData is read without a null check, and its values are copied without further
        /// validation. The checks live in the LsssTestRunInitialData constructor when that class
        /// supplies them. The id defaults to 1 when none is given.
        /// </summary>
        public LsssTestRun(ILsssTestRunInitialData initialData, int newTestRunId = 1)
        {
            this.Id = newTestRunId;
            this.Model = initialData.Model;
            this.User = initialData.User;
            this.Nest = initialData.Nest;
            this.StartDateTime = initialData.StartDateTime;
            this.TestType = initialData.TestType;
            this.FailAction = initialData.FailAction;
            this.TargetActivations = initialData.TargetActivations;
            this.Comments = initialData.Comments;
            // Every new run starts as Testing, whatever the initial data holds.
            this.Status = LsssTestRunStatus.Testing;
            this.TotalActivations = null;
            this.EndDateTime = null;
            this.FailReason = null;
            this.Details = null;
        }

        public LsssTestRun(LsssTestRun basedOn, int? newId = null)
        {
            ArgumentNullException.ThrowIfNull(basedOn, nameof(basedOn));

            this.Id = newId ?? basedOn.Id;
            this.Model = basedOn.Model;
            this.User = basedOn.User;
            this.Nest = basedOn.Nest;
            this.StartDateTime = basedOn.StartDateTime;
            this.TestType = basedOn.TestType;
            this.FailAction = basedOn.FailAction;
            this.TargetActivations = basedOn.TargetActivations;
            this.Comments = basedOn.Comments;
            this.Status = basedOn.Status;
            this.TotalActivations = basedOn.TotalActivations;
            this.EndDateTime = basedOn.EndDateTime;
            this.FailReason = basedOn.FailReason;
            this.Details = basedOn.Details;
            //NOTE: we don't copy position results for now!
        }

        /// <summary>
        /// Only Status changes; the end time, counts and fail reason stay as they were.
        /// </summary>
        public void SetInProgressStatus()
        {
            this.Status = LsssTestRunStatus.Testing;
        }

        public void SetStoppedStatus()
        {
            this.Status = LsssTestRunStatus.Stopped;
        }

        /// <summary>
        /// Sets the running total without touching status or end time; the Finalize methods
        /// overwrite it with their own total.
        /// </summary>
        public void UpdateActivations(int activations)
        {
            this.TotalActivations = activations;
        }

        public void FinalizeAsPassed(DateTime endDateTime,int totalActivations, string? details = null)
        {
            this.Status = LsssTestRunStatus.Success;
            this.TotalActivations = totalActivations;
            this.EndDateTime = endDateTime;
            // Clears any earlier fail reason, so a passed run never carries one.
            this.FailReason = null;
            // Details is replaced even when the argument is null, which erases earlier details.
            this.Details = details;
        }

        /// <summary>
        /// Sets Status to Failed and stores the given end time, total, fail reason and details,
        /// replacing any earlier values.
        /// </summary>
        public void FinalizeAsFailed(DateTime endDateTime, int totalActivations, LsssTestRunFailReason failReason, string? details = null)
        {
            this.Status = LsssTestRunStatus.Failed;
            this.TotalActivations = totalActivations;
            this.EndDateTime = endDateTime;
            this.FailReason = failReason;
            this.Details = details;
        }

        public object Clone()
        {
            return new LsssTestRun(this);
        }
    }
}
