/*
 * Chat group link in its level 1 form, with an ID fixed at construction and a name and avatar that
 * can be changed.
 */
using System;

namespace Bellanex.AppLink
{
    public class AppLink_ChatGroupInfo_V1 : IAppLink
    {
        public string Type => AppLinkTypes.ChatGroupInfo_V1;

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
        /// AppLinkConverter uses this constructor and sets Name and Avatar through initializers.
        /// </summary>
        public AppLink_ChatGroupInfo_V1(long chat_group_id)
        {
            Chat_Group_ID = chat_group_id;
        }

        /// <summary>
        /// Newtonsoft uses this constructor when deserializing. It is the only way JSON can set
        /// Chat_Group_ID, which has no setter.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public AppLink_ChatGroupInfo_V1(long chat_group_id, string name, string avatar)
        {
            Chat_Group_ID = chat_group_id;
            
            Name = name;
            Avatar = avatar;
        }
    }
}
