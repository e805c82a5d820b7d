/*
 * Entity for a row of the users table with a unique name, a stored password and a worker level,
 * plus the password handling around it. The constructor and Update store each password as
 * pbkdf2$salt$hash in Base64, made by HashPassword from a new random salt and DeriveHash.
 * Authenticate reverses this: it splits the stored string, derives a hash from the given password
 * and the stored salt, and compares the two in fixed time. A stored value without the prefix is
 * compared as plain text.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Interfaces;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Cryptography;

namespace GALMEZA.LSSS.Database.Models
{
    [Table("users")]
    [Index("Name",Name = "Name_UNIQUE",IsUnique =true)]
    public class LsssUser : IKeyData, INameData, ICloneable
    {
        /// <summary>
        /// Marks a hashed value; Authenticate treats any stored password not starting with it as
        /// plain text.
        /// </summary>
        private const string HashPrefix = "pbkdf2$";
        private const int HashIterations = 100000;
        private const int HashSize = 32;

        [Key]
        [Column("id", TypeName = "int(11)")]
        public int Id { get; set; }

        [Required]
        [Column("name")]
        [StringLength(128)]
        public string Name { get; set; }

        /// <summary>
        /// The hashed form fits easily: 7 prefix characters, 24 Base64 characters for the 16-byte
        /// salt, one '$' and 44 for the 32-byte hash, 76 in all.
        /// </summary>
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
            this.Password = HashPassword(password);
            this.Level = level;
        }

        public LsssUser(LsssUser basedOn, int? newId = null)
        {
            ArgumentNullException.ThrowIfNull(basedOn, nameof(basedOn));

            this.Id = newId ?? basedOn.Id;
            this.Name = basedOn.Name;
            // Copies the stored value as it is; hashing it again would leave the copy unable to
            // authenticate with the original password.
            this.Password = basedOn.Password;
            this.Level = basedOn.Level;
        }

        public void Update(string name, string password, WorkerUserLevel level)
        {
            this.Name = name;
            // Each call with a password draws a new salt, so the stored string changes even when
            // the password is the same.
            this.Password = password is null ? null : HashPassword(password);
            this.Level = level;
        }

        public bool Authenticate(string password)
        {
            // A row written before passwords were hashed holds the password itself.
            if (this.Password is null || !this.Password.StartsWith(HashPrefix, StringComparison.Ordinal))
            {
                // Plain comparison with ordinal semantics; two null values count as equal.
                return string.Equals(this.Password,password);
            }

            // Splitting pbkdf2$salt$hash gives ["pbkdf2", salt, hash]. Base64 never contains '$',
            // so parts[1] is always the salt and parts[2] the hash.
            string[] parts = this.Password.Split('$');
            // A null password fails before any hashing. FixedTimeEquals takes the same time
            // whichever byte differs.
            return password is not null && CryptographicOperations.FixedTimeEquals(
                DeriveHash(password, Convert.FromBase64String(parts[1])),
                Convert.FromBase64String(parts[2]));
        }

        /// <summary>
        /// Stored form of a password: a random salt and the PBKDF2 hash of the password with it.
        /// </summary>
        private static string HashPassword(string password)
        {
            // The salt is 16 random bytes and is new on every call, so equal passwords give
            // different stored strings.
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            return $"{HashPrefix}{Convert.ToBase64String(salt)}${Convert.ToBase64String(DeriveHash(password, salt))}";
        }

        private static byte[] DeriveHash(string password, byte[] salt)
        {
            // PBKDF2 with SHA-256 and 100000 iterations, producing HashSize = 32 bytes; these
            // values must stay fixed, or existing stored hashes stop matching.
            return Rfc2898DeriveBytes.Pbkdf2(password, salt, HashIterations, HashAlgorithmName.SHA256, HashSize);
        }

        public object Clone()
        {
            return new LsssUser(this);
        }

    }
}
