/*
 * Serializes and deserializes app links at compatibility level 2 and chains to a level-1
 * serializer for anything it has not registered itself. When a caller asks for level-1 output,
 * version-2 user and chat group links are first converted down to their version-1 classes and then
 * serialized by the level-1 serializer. Deserialization tries the version-2 registrations first
 * and falls back to level 1, which returns null for types that neither level knows.
 */
using RENVILIN.JsonSerializer;
using Newtonsoft.Json.Linq;
using System;

namespace Bellanex.AppLink
{
    internal class AppLinkSerializer_Level2
    {
        #region Field

        /// <summary>
        /// Supplied by the caller and used for every fallback, so it must be constructed before
        /// this serializer.
        /// </summary>
        private AppLinkSerializer_Level1 _AppLinkSerializer_Level1;

        private DataSerializer<IAppLink> _DataSerializer = new DataSerializer<IAppLink>();

        #endregion

        #region Method

        public AppLinkSerializer_Level2(AppLinkSerializer_Level1 appLinkSerializer_Level1)
        {
            _AppLinkSerializer_Level1 = appLinkSerializer_Level1;

            _DataSerializer.Register(AppLinkTypes.UserInfo_V2, typeof(AppLink_UserInfo_V2));

            _DataSerializer.Register(AppLinkTypes.ChatGroupInfo_V2, typeof(AppLink_ChatGroupInfo_V2));
        }

        public long CompatibleLevel => 2L;

        public bool IsRegisteredType(string type)
        {
            return _DataSerializer.IsRegisteredType(type);
        }

        public string Serialize<T>(T data) where T : IAppLink
        {
            if (_DataSerializer.IsRegisteredType(data.Type))
            {
                return _DataSerializer.Serialize(data);
            }
            else
            {
                // Unknown types are passed down rather than rejected, so a version-1 link still
                // serializes here; a type neither level registers ends as null from level 1.
                return _AppLinkSerializer_Level1.Serialize(data);
            }
        }

        public string Serialize(IAppLink data, long compatibleLevel)
        {
            if (compatibleLevel > CompatibleLevel)
            {
                return default;
            }
            else if (compatibleLevel == CompatibleLevel)
            {
                return Serialize(data);
            }
            else if (compatibleLevel == 1L)
            {
                // A link that is already a level-1 type needs no conversion.
                if (_AppLinkSerializer_Level1.IsRegisteredType(data.Type))
                {
                    return _AppLinkSerializer_Level1.Serialize(data);
                }
                else
                {
                    if (data is AppLink_UserInfo_V2)
                    {
                        // The type pattern also rejects a null or unexpected converter result,
                        // which then falls through to the final null.
                        if (AppLinkConverter.To<AppLink_UserInfo_V1>(data as AppLink_UserInfo_V2) is AppLink_UserInfo_V1 appLink_UserInfo_V1_Local)
                        {
                            return _AppLinkSerializer_Level1.Serialize(appLink_UserInfo_V1_Local);
                        }
                    }
                    else if (data is AppLink_ChatGroupInfo_V2)
                    {
                        if (AppLinkConverter.To<AppLink_ChatGroupInfo_V1>(data as AppLink_ChatGroupInfo_V2) is AppLink_ChatGroupInfo_V1 appLink_ChatGroupInfo_V1_Local)
                        {
                            return _AppLinkSerializer_Level1.Serialize(appLink_ChatGroupInfo_V1_Local);
                        }
                    }
                }
            }

            // Reached for levels above 2, for levels below 1, for version-2 links that convert to
            // nothing usable, and for types this method does not handle.
            return default;
        }

        public IAppLink Deserialize(string type, string json)
        {
            if (_DataSerializer.IsRegisteredType(type))
            {
                return _DataSerializer.Deserialize(json);
            }

            // Level 1 itself returns null when the type is unknown there too.
            return _AppLinkSerializer_Level1.Deserialize(type, json);
        }

        #endregion
    }
}
