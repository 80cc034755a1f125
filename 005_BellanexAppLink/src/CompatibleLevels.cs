/*
 * Serialization levels 1 to 3; Latest (0) asks for the highest, and MinLevel and MaxLevel alias
 * the two ends.
 */
namespace Bellanex.AppLink
{
    public enum CompatibleLevels
    {
        /// <summary>
        /// Use Latest Level
        /// </summary>
        Latest = 0,

        Level_1 = 1,
        Level_2 = 2,
        Level_3 = 3,

        MinLevel = Level_1,
        MaxLevel = Level_3,
    }
}
