/*
 * Extension methods that turn V2 link objects into their V1 forms, keeping only the fields V1 has,
 * for AppLinkSubSerializer_Level2 to use when writing for a lower level.
 */
namespace Bellanex.AppLink
{
    public static class AppLinkConverter
    {
        public static T To<T>(this AppLink_UserInfo_V2 data) where T : IAppLink
        {
            if (typeof(T) == typeof(AppLink_UserInfo_V1))
            {
                // Only UserName is kept. Casting through IAppLink lets the compiler accept the
                // conversion to T.
                return (T)(IAppLink)new AppLink_UserInfo_V1(data.UserName);
            }

            // Any other T yields default, which is null here.
            return default(T);
        }

        public static T To<T>(this AppLink_ChatGroupInfo_V2 data) where T : IAppLink
        {
            if (typeof(T) == typeof(AppLink_ChatGroupInfo_V1))
            {
                // The School fields have no V1 counterpart and are dropped.
                return (T)(IAppLink)new AppLink_ChatGroupInfo_V1(data.Chat_Group_ID) { Name = data.Name, Avatar = data.Avatar };
            }
            return default(T);
        }
    }
}
