/*
 * Numbered kinds of change to a chat group's membership.
 */
namespace Bellanex.Interfaces
{
    public enum ChatGroupMemberChangeType
    {
        UserJoined = 1, 
        UserLeaved = 2,
        UserRemoved = 3,

    }

}
