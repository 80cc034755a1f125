using Bellanex.MessageTypes;

namespace Bellanex.Interfaces
{
    /// <summary>
    /// Byte-backed with implicit values from 0: User is 0 and School is 2. TextPartParameter_V1
    /// hard-codes those same numbers.
    /// </summary>
    public enum UidType : byte
    {
        User,
        GroupChat,
        School,
        SchoolClass,
        Zhihui,
        // The roles a school member is seen in (group member and relationship choice), and no type.
        Teacher,
        Parent,
        Student,
        // An automated account (the app shows it with the plain placeholder).
        Bot,
        None = 255
    }
}
