/*
 * Carries a system notification's numeric type, subtype code and prompt text as public fields.
 */
namespace Bellanex.Interfaces
{
    public class SystemNotificationMessage
    {
        public long Type;
        public long SubType;
        public string Prompt;
    }
}
