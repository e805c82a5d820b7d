/*
 * Entity for a timestamped event on a position result, stored in position_result_event with an
 * event type and an optional activation count. Each event is tied to its LsssPositionResult
 * through PositionResultId. The schema adds a unique index on result id, activations and type, so
 * one result cannot log the same type twice at the same non-null activation count.
 */
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.LSSS.Database.Enums;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GALMEZA.LSSS.Database.Models
{
    [Table("position_result_event")]
    [Index("PositionResultId", Name = "fk_position_result_event_position_result1_idx")]
    public class LsssPositionResultEvent : IKeyData, ICloneable
    {
        [Key]
        [Column("id", TypeName = "int(11)")]
        public int Id { get; set; }

        [Column("position_result_id", TypeName = "int(11)")]
        public int PositionResultId { get; set; }

        [Column("type", TypeName = "int(1)")]
        public LsssPositionResultEventType Type { get; set; }

        [Column("datetime", TypeName = "datetime")]
        public DateTime Datetime { get; set; }

        [Column("activations", TypeName = "int(10)")]
        public int? Activations { get; set; }


        //Foreign keys
        //---------------------------------------

        [ForeignKey("PositionResultId")]
        [InverseProperty("Events")]
        public virtual LsssPositionResult? PositionResult { get; set; }

        public LsssPositionResultEvent() { }

        /// <summary>
        /// An undefined type raises InvalidOperationException here, where the other entity
        /// constructors raise argument exceptions. The id defaults to -1 when none is given.
        /// </summary>
        public LsssPositionResultEvent(int positionResultId, LsssPositionResultEventType type, DateTime datetime, int? activations, int newPositionResultEventId = -1)
        {
            if (!Enum.IsDefined<LsssPositionResultEventType>(type))
            {
                throw new InvalidOperationException("Enum is not valid");
            }

            this.Id = newPositionResultEventId;
            this.PositionResultId = positionResultId;
            this.Type = type;
            this.Datetime = datetime;
            // Activations may be null, and the unique index does not stop several events of one
            // type with null activations on the same result.
            this.Activations = activations;
        }

        /// <summary>
        /// Copies the scalar fields only; the PositionResult navigation stays null in the copy.
        /// </summary>
        public LsssPositionResultEvent(LsssPositionResultEvent basedOn, int? newId = null)
        {
            ArgumentNullException.ThrowIfNull(basedOn, nameof(basedOn));

            this.Id = newId ?? basedOn.Id;
            this.PositionResultId = basedOn.PositionResultId;
            this.Type = basedOn.Type;
            this.Datetime = basedOn.Datetime;
            this.Activations = basedOn.Activations;
        }

        public object Clone()
        {
            return new LsssPositionResultEvent(this);
        }
    }
}
