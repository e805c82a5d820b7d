/*
 * Entity for a row of the models table, holding a name, a rotation type, a debounce time and
 * optional comments. Instances come from the validating constructor, from the copy constructor
 * that Clone uses, or are changed in place by Update. Update rewrites every editable field but
 * keeps Id.
 */
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.LSSS.Database.Enums;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GALMEZA.LSSS.Database.Models
{
    [Table("models")]
    [Index("Name", Name = "Name_UNIQUE", IsUnique = true)]
    public class LsssModel : IKeyData, INameData, ICloneable
    {
        [Key]
        [Column("id", TypeName = "int(11)")]
        public int Id { get; set; }

        [Required]
        [Column("name")]
        [StringLength(128)]
        public string Name { get; set; }

        [Required]
        [Column("rotation_type")]
        public LsssRotationType RotationType { get; set; }

        [Required]
        [Column("debounce_time")]
        public int DebounceTime { get; set; }

        [Column("comments")]
        [StringLength(200)]
        public string? Comments { get; set; }

        public LsssModel() { }

        public LsssModel(string name, LsssRotationType rotationType, int debounceTime, string? comments = null, int newModelId = -1) : this()
        {
            //Basic null check
            if (string.IsNullOrEmpty(name))
            {
                // An empty name is rejected here as well as null, and both raise
                // ArgumentNullException.
                throw new ArgumentNullException(nameof(name));
            }

            this.Id = newModelId;
            this.Name = name;
            this.RotationType = rotationType;
            this.DebounceTime = debounceTime;
            // Null comments become an empty string, here and in Update alike.
            this.Comments = comments == null ? string.Empty : comments;
        }

        public LsssModel(LsssModel basedOn, int? newIdx = null)
        {
            ArgumentNullException.ThrowIfNull(basedOn, nameof(basedOn));

            this.Id = newIdx ?? basedOn.Id;
            this.Name = basedOn.Name;
            this.RotationType = basedOn.RotationType;
            this.DebounceTime = basedOn.DebounceTime;
            this.Comments = basedOn.Comments;
        }

        /// <summary>
        /// Replaces name, rotation type, debounce time and comments without the constructor's name
        /// check, and leaves Id unchanged.
        /// </summary>
        public void Update(string name, LsssRotationType rotationType, int debounceTime, string? comments = null)
        {
            this.Name = name;
            this.RotationType = rotationType;
            this.DebounceTime = debounceTime;
            this.Comments = comments == null ? string.Empty : comments;
        }

        public object Clone()
        {
            return new LsssModel(this);
        }

    }
}
