/*
 * User link in its level 1 form, holding only a user name; AppLinkConverter builds it from a V2
 * user link.
 */
using System;


namespace Bellanex.AppLink
{
    public class AppLink_UserInfo_V1 : IAppLink
    {
        public string Type => AppLinkTypes.UserInfo_V1;

        public string Prefix => "u";

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName { get; }

        public AppLink_UserInfo_V1(string username)
        {
            UserName = username;
        }
    }
}
