using System;

namespace Bellanex.AppLink
{
    public class AppLink_ChatGroupInfo_V2 : IAppLink
    {
        public string Type => AppLinkTypes.ChatGroupInfo_V2;

        public string Prefix => "g";

        /// <summary>
        /// Chat Group ID
        /// </summary>
        public long Chat_Group_ID { get; }
        /// <summary>
        /// Chat Group Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Chat Group Avatar
        /// </summary>
        public string Avatar { get; set; }


        /// <summary>
        /// School ID
        /// </summary>
        public long? School_ID { get; }
        /// <summary>
        /// School Name
        /// </summary>
        public string School_Name { get; }
        /// <summary>
        /// School Avatar
        /// </summary>
        public string School_Avatar { get; }

        /// <summary>
        /// Newtonsoft binds the JSON properties to these parameters by name, ignoring case. A
        /// missing school_id becomes null.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public AppLink_ChatGroupInfo_V2(long chat_group_id, string name, string avatar, long? school_id, string school_name, string school_avatar)
        {
            Chat_Group_ID = chat_group_id;

            Name = name;
            Avatar = avatar;

            School_ID = school_id;
            School_Name = school_name;
            School_Avatar = school_avatar;
        }
    }
}
