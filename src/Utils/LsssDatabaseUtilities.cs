/*
 * Holds the value ranges the entities validate against: nests 0 to 1 and ports 0 to 3, both
 * inclusive. It also provides a positive-id test and truncation of temperatures to three decimals.
 */
namespace GALMEZA.LSSS.Database.Utils
{
    public static class LsssDatabaseUtilities
    {
        public static readonly int MinNestValue = 0;
        public static readonly int MaxNestValue = 1;

        public static readonly int PortMinValue = 0;
        public static readonly int PortMaxValue = 3;

        public static readonly int TemperatureDecimals = 3;

        public static bool IsValidDatabaseFK(int id)
        {
            // AUTO_INCREMENT ids start at 1, so 0 and the -1 default of the entity constructors
            // count as invalid.
            return id > 0;
        }

        public static bool IsValidNest(int nest)
        {
            return (nest >= MinNestValue && nest <= MaxNestValue);
        }

        public static bool IsValidPortValue(int port)
        {
            return (port >= PortMinValue && port <= PortMaxValue);
        }

        public static double TruncateTemperature(double value)
        {
            double factor = Math.Pow(10, TemperatureDecimals);
            // For example, 36.98765 × 1000 = 36987.65, which truncates to 36987 and divides back
            // to 36.987.
            return Math.Truncate(value * factor) / factor;
        }

    }
}
