/*
 * One level of the compatibility chain, owning a DataSerializer for the link types it registers
 * and a reference to the level below. Serialize and Deserialize try the own registry first and
 * otherwise hand off downward, giving null when no level knows the type. Serializing for a lower
 * level converts each own type to its down-level form before passing it on, so data steps down one
 * level at a time until the target level writes it.
 */
using System;
using Bellanex.JsonSerializer;

namespace Bellanex.AppLink
{
    internal abstract class AppLinkSubSerializer : IAppLinkSubSerializer
    {
        /// <summary>
        /// Null only at Level_1, where the chain ends.
        /// </summary>
        private IAppLinkSubSerializer _AppLinkSubSerializer_DownLevel = null;
        private DataSerializer<IAppLink> _DataSerializer = new DataSerializer<IAppLink>();

        public abstract long CompatibleLevel { get; }

        public AppLinkSubSerializer(IAppLinkSubSerializer appLinkSubSerializer_DownLevel)
        {
            _AppLinkSubSerializer_DownLevel = appLinkSubSerializer_DownLevel;
            // RegisterTypes is virtual and runs here, before any derived constructor body; the
            // overrides use only their parameter, so they need no derived state.
            RegisterTypes(_DataSerializer);
        }

        public bool IsRegisteredType(string type)
        {
            return _DataSerializer.IsRegisteredType(type);
        }

        /// <summary>
        /// Writes data in its own type when any level from here down registers it, and gives null
        /// when none does.
        /// </summary>
        public string Serialize<T>(T data)
            where T : IAppLink
        {
            if (_DataSerializer.IsRegisteredType(data.Type))
            {
                return _DataSerializer.Serialize(data);
            }
            return _AppLinkSubSerializer_DownLevel?.Serialize(data);
        }

        public string Serialize(IAppLink data, long compatibleLevel)
        {
            // A level above this one cannot be produced here.
            if (compatibleLevel > this.CompatibleLevel)
            {
                return null;
            }
            // At the exact level, plain Serialize is used, which can still hand down: UserInfo_V1
            // requested at level 2 is written by Level1 as it is.
            if (compatibleLevel == this.CompatibleLevel)
            {
                return Serialize(data);
            }
            // Example: UserInfo_V2 requested at level 1 from a Level3 chain is passed on unchanged
            // by Level3, converted to UserInfo_V1 by Level2, and written by Level1 at its own
            // level.
            if (_AppLinkSubSerializer_DownLevel != null)
            {
                if (IsRegisteredType(data.Type))
                {
                    data = ConvertToDownLevel(data);
                }
                // A null conversion, such as SchoolInfo_V1 below level 3, ends the walk with null.
                if (data != null)
                {
                    return _AppLinkSubSerializer_DownLevel.Serialize(data, compatibleLevel);
                }
            }
            return null;
        }

        /// <summary>
        /// Default for a level with nothing to convert, so its types cannot be written below it.
        /// </summary>
        protected virtual IAppLink ConvertToDownLevel(IAppLink data)
        {
            return null;
        }

        /// <summary>
        /// Looks up the type string from the top down; the first registry that knows it parses the
        /// full JSON.
        /// </summary>
        public IAppLink Deserialize(string type, string json)
        {
            if (_DataSerializer.IsRegisteredType(type))
            {
                return _DataSerializer.Deserialize(json);
            }
            return _AppLinkSubSerializer_DownLevel?.Deserialize(type, json);
        }

        public abstract void RegisterTypes(DataSerializer<IAppLink> dataSerializer);
    }
    /// <summary>
    /// Bottom of the chain, holding the V1 user and chat-group types.
    /// </summary>
    internal class AppLinkSubSerializer_Level1 : AppLinkSubSerializer
    {
        public AppLinkSubSerializer_Level1() : base(null)
        {

        }

        public override long CompatibleLevel => (long)CompatibleLevels.Level_1;

        public override void RegisterTypes(DataSerializer<IAppLink> dataSerializer)
        {
            dataSerializer.Register(AppLinkTypes.UserInfo_V1, typeof(AppLink_UserInfo_V1));
            dataSerializer.Register(AppLinkTypes.ChatGroupInfo_V1, typeof(AppLink_ChatGroupInfo_V1));
        }
    }

    internal class AppLinkSubSerializer_Level2 : AppLinkSubSerializer
    {
        public AppLinkSubSerializer_Level2(IAppLinkSubSerializer appLinkSubSerializer_DownLevel)
            : base(appLinkSubSerializer_DownLevel)
        {

        }

        public override long CompatibleLevel => (long)CompatibleLevels.Level_2;

        public override void RegisterTypes(DataSerializer<IAppLink> dataSerializer)
        {
            dataSerializer.Register(AppLinkTypes.UserInfo_V2, typeof(AppLink_UserInfo_V2));
            dataSerializer.Register(AppLinkTypes.ChatGroupInfo_V2, typeof(AppLink_ChatGroupInfo_V2));
        }

        /// <summary>
        /// Maps each V2 type to its V1 counterpart through AppLinkConverter; any other type gives
        /// null.
        /// </summary>
        protected override IAppLink ConvertToDownLevel(IAppLink data)
        {
            switch (data)
            {
                case AppLink_UserInfo_V2 userInfo_V2:
                    return userInfo_V2.To<AppLink_UserInfo_V1>();

                case AppLink_ChatGroupInfo_V2 chatGroupInfo_V2:
                    return chatGroupInfo_V2.To<AppLink_ChatGroupInfo_V1>();
            }
            return null;
        }
    }

    /// <summary>
    /// Adds only SchoolInfo_V1 and keeps the base ConvertToDownLevel, so school links have no form
    /// below level 3.
    /// </summary>
    internal class AppLinkSubSerializer_Level3 : AppLinkSubSerializer
    {
        public AppLinkSubSerializer_Level3(IAppLinkSubSerializer appLinkSubSerializer_DownLevel)
            : base(appLinkSubSerializer_DownLevel)
        {

        }

        public override long CompatibleLevel => (long)CompatibleLevels.Level_3;

        public override void RegisterTypes(DataSerializer<IAppLink> dataSerializer)
        {
            dataSerializer.Register(AppLinkTypes.SchoolInfo_V1, typeof(AppLink_SchoolInfo_V1));
        }
    }
}
