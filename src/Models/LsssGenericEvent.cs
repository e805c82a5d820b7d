/*
 * Maps one row of the events table to an entity with an id, an event type, a timestamp and up to
 * 200 characters of details. The validating constructor builds new events, and the copy
 * constructor builds copies. Clone calls the copy constructor without a new id, so the clone keeps
 * the source id.
 */
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.LSSS.Database.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GALMEZA.LSSS.Database.Models
{
    [Table("events")]
    public class LsssGenericEvent : IKeyData, ICloneable
    {
        [Key]
        [Column("id", TypeName = "int(11)")]
        public int Id { get; set; }

        [Column("type", TypeName = "int(10)")]
        public LsssGenericEventType Type { get; set; }

        [Column("datetime", TypeName = "datetime")]
        public DateTime Datetime { get; set; }

        [Column("details")]
        [StringLength(200)]
        public string? Details { get; set; }

        public LsssGenericEvent() { }

        public LsssGenericEvent(LsssGenericEventType type, DateTime dateTime, string? details = null, int newEventId = -1)
        {
            // Enum.IsDefined rejects integers cast to the enum that match no named member, so an
            // undefined type never reaches the int(10) column.
            if (!Enum.IsDefined<LsssGenericEventType>(type))
            {
                throw new ArgumentOutOfRangeException(nameof(type), type, "Value is not a valid LSSS event value");
            }

            // When the caller passes no id, it defaults to -1.
            this.Id = newEventId;
            this.Type = type;
            this.Datetime = dateTime;
            // A null details argument is stored as an empty string, so events built here never
            // have null details; the copy constructor copies a null as it is.
            this.Details = details == null ? string.Empty : details;
        }

        public LsssGenericEvent(LsssGenericEvent basedOn, int? newEventId = null)
        {
            ArgumentNullException.ThrowIfNull(basedOn, nameof(basedOn));

            this.Id = newEventId ?? basedOn.Id;
            this.Type = basedOn.Type;
            this.Datetime = basedOn.Datetime;
            this.Details = basedOn.Details;
        }

        public object Clone()
        {
            return new LsssGenericEvent(this);
        }

    }
}
