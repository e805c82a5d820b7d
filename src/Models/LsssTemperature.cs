/*
 * Entity for one temperature reading, stored in temperatures with the nest and port it came from,
 * the value and its time. The validating constructor checks nest and port against the ranges in
 * LsssDatabaseUtilities and truncates the value to three decimals. The copy constructor used by
 * Clone copies the value unchanged.
 */
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.LSSS.Database.Utils;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GALMEZA.LSSS.Database.Models
{
    [Table("temperatures")]
    public class LsssTemperature : IKeyData,ICloneable
    {
        [Key]
        [Column("id", TypeName = "int(11)")]
        public int Id { get; set; }

        [Column("nest", TypeName = "int(10)")]
        public int Nest { get; set; }

        [Column("port", TypeName = "int(10)")]
        public int Port { get; set; }

        [Column("value")]
        public double Value { get; set; }

        [Column("datetime",TypeName = "datetime")]
        public DateTime Datetime { get; set; }

        public LsssTemperature() { }

        public LsssTemperature(int nest,int port, double value, DateTime datetime, int newTemperatureId = -1)
        {
            // Valid nests are 0 and 1, and valid ports are 0 to 3, all inclusive, so nest 2 or
            // port 4 throws.
            if (!LsssDatabaseUtilities.IsValidNest(nest))
            {
                throw new ArgumentOutOfRangeException(nameof(nest), nest, "Value is not a valid nest value");
            }

            if (!LsssDatabaseUtilities.IsValidPortValue(port))
            {
                throw new ArgumentOutOfRangeException(nameof(port), port, "Value is not a valid port value");
            }

            this.Id = newTemperatureId;
            this.Nest = nest;
            this.Port = port;
            // Truncation drops extra digits rather than rounding, toward zero: 21.45678 becomes
            // 21.456, and -3.2109 becomes -3.21.
            this.Value = LsssDatabaseUtilities.TruncateTemperature(value);
            this.Datetime = datetime;
        }

        public LsssTemperature(LsssTemperature basedOn, int? newTemperatureId = null)
        {
            ArgumentNullException.ThrowIfNull(basedOn, nameof(basedOn));

            this.Id = newTemperatureId ?? basedOn.Id;
            this.Nest = basedOn.Nest;
            this.Port = basedOn.Port;
            this.Value = basedOn.Value;
            this.Datetime = basedOn.Datetime;
        }

        public object Clone()
        {
            return new LsssTemperature(this);
        }
    }
}
