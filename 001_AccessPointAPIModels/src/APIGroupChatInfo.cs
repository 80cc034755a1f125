/*
 * Three views of a chat group: the full record with owner, enum type, nullable school, class,
 * ZhiHui and top group IDs and a settings object; a minimal ID, name and avatar view; and the
 * settings object itself, which APIGroupInfoSnapshot also uses.
 */
using Bellanex.Interfaces;
using System;
using System.Collections.Generic;

namespace AccessPoint.API.Models
{
    public class APIGroupChatInfo
    {
        public long GID;
        public long Owner_User_ID;
        public string Name;
        public string Avatar;
        public ChatGroupType ChatGroupType;
        /// <summary>
        /// Nullable&lt;long&gt; lets these four IDs be absent, unlike GID and Owner_User_ID, which
        /// are always set.
        /// </summary>
        public Nullable<long> School_ID;
        public Nullable<long> School_Class_ID;
        public Nullable<long> ZhiHui_ID;
        public Nullable<long> Top_Chat_Group_ID;
        public APIGroupChatSettings Settings { get; set; }
    }

    public class APIGroupChatBasicInfo
    {
        public long GID;
        public string Name;
        public string Avatar;
    }

    public class APIGroupChatSettings
    {
        public Boolean RejectButAdmin;
        public Boolean MuteButAdmin;
        public long AddUserPolicy;
        /// <summary>
        /// Mute windows here are SilentTimeSpan items, whereas APIChatGroupUpdateMute sends them as
        /// integer tuples.
        /// </summary>
        public List<SilentTimeSpan> MuteUtcTime;
        public Boolean MemberInvisible;
        public Boolean CouldViewMemberInfo;
    }
    
}
