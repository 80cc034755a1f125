/*
 * Serializes and deserializes app links of the two version-1 types registered in the constructor,
 * passing work to a generic data serializer only when the type is registered and returning null
 * otherwise.
 */
using RENVILIN.JsonSerializer;
using Newtonsoft.Json.Linq;
using System;

namespace Bellanex.AppLink
{
    internal class AppLinkSerializer_Level1
    {
        #region Field

        /// <summary>
        /// Filled by the constructor; every method checks its registrations before doing any work.
        /// </summary>
        private DataSerializer<IAppLink> _DataSerializer = new DataSerializer<IAppLink>();

        #endregion

        #region Method

        public AppLinkSerializer_Level1()
        {
            _DataSerializer.Register(AppLinkTypes.UserInfo_V1, typeof(AppLink_UserInfo_V1));

            _DataSerializer.Register(AppLinkTypes.ChatGroupInfo_V1, typeof(AppLink_ChatGroupInfo_V1));
        }

        public long CompatibleLevel => 1L;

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

            return default;
        }

        public string Serialize(IAppLink data, long compatibleLevel)
        {
            // Only a request for exactly level 1 produces output: level 2 or level 0 both return
            // null.
            if (compatibleLevel > CompatibleLevel)
            {
                return default;
            }
            else if (compatibleLevel == CompatibleLevel)
            {
                return Serialize(data);
            }

            return default;
        }

        /// <summary>
        /// The type string only decides whether to proceed; the inner serializer receives just the
        /// JSON text.
        /// </summary>
        public IAppLink Deserialize(string type, string json)
        {
            if (_DataSerializer.IsRegisteredType(type))
            {
                return _DataSerializer.Deserialize(json);
            }

            return default;
        }

        #endregion
    }
}
