/*
 * User link in its level 2 form, with an ID, user name, display name and avatar, all fixed at
 * construction. Only the user name survives conversion to level 1.
 */
using System;

namespace Bellanex.AppLink
{
    public class AppLink_UserInfo_V2 : IAppLink
    {
        public string Type => AppLinkTypes.UserInfo_V2;

        public string Prefix => "u";

        /// <summary>
        /// User ID
        /// </summary>
        public long User_ID { get; }

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName { get; }
        /// <summary>
        /// DisplayName
        /// </summary>
        public string DisplayName { get; }
        /// <summary>
        /// Avatar
        /// </summary>
        public string Avatar { get; }

        [Newtonsoft.Json.JsonConstructor]
        public AppLink_UserInfo_V2(long user_id, string username, string displayName, string avatar)
        {
            // A zero ID is rejected, also during JSON deserialization, where
            // AppLinkSerializer.Deserialize turns it into its generic exception; negative IDs
            // pass.
            if (user_id == 0)
            {
                throw new ArgumentException(nameof(user_id));
            }
            User_ID = user_id;
            UserName = username;
            DisplayName = displayName;
            Avatar = avatar;
        }
    }
}
