/*
 * One mention inside message text: who is mentioned, their UidType, position and display name.
 */
namespace Bellanex.Interfaces
{
    public class MentionAtLocation
    {
        public long Uid { get; set; }
        public UidType UidType { get; set; }
        public int Position { get; set; }
        public string DispName { get; set; }
    }
}
