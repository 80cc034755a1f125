/*
 * Three small payloads that each name one group by Gid and carry one setting: the reject flag, the
 * mute flag with its time windows, or the add-user policy number.
 */
using System;
using System.Collections.Generic;

namespace AccessPoint.API.Models
{
    public class APIChatGroupUpdateReject
    {
        public long Gid;
        public Boolean RejectButAdmin;
    }

    public class APIChatGroupUpdateMute
    {
        public long Gid;
        public Boolean MuteButAdmin;
        /// <summary>
        /// Each mute window is a pair of ints, while APIGroupChatSettings holds the same windows as
        /// SilentTimeSpan items, so the two shapes differ.
        /// </summary>
        public List<Tuple<int, int>> MuteUtcTime;
    }

    public class APIChatGroupUpdateAddUserPolicy
    {
        public long Gid;
        public long AddUserPolicy;
    }
}
