/*
 * Holds a start and an end value in milliseconds.
 */
namespace Bellanex.Interfaces
{
    public class SilentTimeSpan
    {
        public int FromMillisecond;
        public int ToMillisecond;
    }
}
