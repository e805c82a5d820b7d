using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Interfaces;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GALMEZA.LSSS.Database.Models
{
    [Table("users")]
    [Index("Name",Name = "Name_UNIQUE",IsUnique =true)]
    public class LsssUser : IKeyData, INameData, ICloneable
    {
        [Key]
        [Column("id", TypeName = "int(11)")]
        public int Id { get; set; }

        [Required]
        [Column("name")]
        [StringLength(128)]
        public string Name { get; set; }

        [Required]
        [Column("password")]
        [StringLength(128)]
        public string Password { get; set; }

        [Column("level", TypeName = "int(1)")]
        public WorkerUserLevel Level { get; set; }

        public LsssUser() { }

        public LsssUser(string name, string password, WorkerUserLevel level, int newUserId = -1)
        {
            ArgumentNullException.ThrowIfNull(name, nameof(name));
            ArgumentNullException.ThrowIfNull(password, nameof(password));

            if (!Enum.IsDefined<WorkerUserLevel>(level))
            {
                throw new ArgumentOutOfRangeException(nameof(level), level, "Level parameter is not a valid value");
            }

            this.Id = newUserId;
            this.Name = name;
            this.Password = password;
            this.Level = level;
        }

        public LsssUser(LsssUser basedOn, int? newId = null)
        {
            ArgumentNullException.ThrowIfNull(basedOn, nameof(basedOn));

            this.Id = newId is null ? basedOn.Id : newId ?? default;
            this.Name = basedOn.Name;
            this.Password = basedOn.Password;
            this.Level = basedOn.Level;
        }

        public void Update(string name, string password, WorkerUserLevel level)
        {
            this.Name = name;
            this.Password = password;
            this.Level = level;
        }

        public bool Authenticate(string password)
        {
            return string.Equals(this.Password,password);
        }

        public object Clone()
        {
            return new LsssUser(this);
        }

    }
}
