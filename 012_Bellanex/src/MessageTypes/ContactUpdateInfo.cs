/*
 * Contact-update payload shapes keyed by version. ContactUpdateInfo has a settable Version that
 * can hold any number, while ContactUpdateInfo_V1 fixes Version at 1 and adds the Reason for the
 * update.
 */
using Bellanex.Interfaces;
using System;

namespace Bellanex.MessageTypes
{
    public interface IContactUpdateInfo
    {
        int Version { get; }
    }

    public class ContactUpdateInfo : IContactUpdateInfo
    {
        public enum Versions
        {
            Version_1 = 1,

            /// <summary>
            /// Min_Version and Max_Version both equal Version_1, so the only version in range is 1.
            /// </summary>
            Min_Version = Version_1,
            Max_Version = Version_1
        }

        public int Version { get; set; }
    }

    public enum ContactUpdateReasons
    {
        AddUserFriend = 1,
        DeleteUserFriend = 2,
        DisplayInfoChanged = 3
    }

    public class ContactUpdateInfo_V1 : IContactUpdateInfo
    {
        public ContactUpdateReasons Reason { get; set; }
        public int Version { get; } = 1;
    }
}
