/*
 * Serializes IAppLink objects to JSON and back through a chain of sub-serializers, one per
 * compatibility level. The constructor builds the chain from Level_1 up to the chosen level, each
 * new level wrapping the one below, and keeps only the top. Every call starts at that top, which
 * handles its own types and passes the rest downward.
 */
using System;
using System.Collections.Generic;
using Bellanex.JsonSerializer;
using Newtonsoft.Json;

namespace Bellanex.AppLink
{
    public class AppLinkSerializer
    {
        /// <summary>
        /// Top of the chain, null until the constructor loop runs.
        /// </summary>
        private IAppLinkSubSerializer _AppLinkSerializer_Lastest = null;

        public AppLinkSerializer()
            : this(CompatibleLevels.Latest)
        {

        }

        /// <summary>
        /// One factory per level, each taking the level below; Level_1 ignores its argument. As a
        /// field initializer it is filled before any constructor body uses it.
        /// </summary>
        private readonly Dictionary<CompatibleLevels, Func<IAppLinkSubSerializer, IAppLinkSubSerializer>> _SubSerializerCreators =
    new Dictionary<CompatibleLevels, Func<IAppLinkSubSerializer, IAppLinkSubSerializer>>
{
{ CompatibleLevels.Level_1, (IAppLinkSubSerializer downLevel) => new AppLinkSubSerializer_Level1() },
{ CompatibleLevels.Level_2, (IAppLinkSubSerializer downLevel) => new AppLinkSubSerializer_Level2(downLevel) },
{ CompatibleLevels.Level_3, (IAppLinkSubSerializer downLevel) => new AppLinkSubSerializer_Level3(downLevel) },
};

        public AppLinkSerializer(CompatibleLevels compatibleLevel)
        {
            // Latest (0) resolves to Level_3; values outside 1 to 3, such as 7, throw.
            if (compatibleLevel == CompatibleLevels.Latest)
            {
                compatibleLevel = CompatibleLevels.Level_3;
            }
            else if (compatibleLevel < CompatibleLevels.MinLevel || compatibleLevel > CompatibleLevels.MaxLevel)
            {
                throw new ArgumentException("Invalid Compatible Level", nameof(compatibleLevel));
            }

            // For Level_2 this builds Level1, then Level2 wrapping it, so CompatibleLevel reports
            // 2.
            for (var level = CompatibleLevels.Level_1; level <= compatibleLevel; level++)
            {
                if (!_SubSerializerCreators.ContainsKey(level))
                {
                    throw new Exception($"Unknown Compatible Level: {level}");
                }

                _AppLinkSerializer_Lastest = _SubSerializerCreators[level].Invoke(_AppLinkSerializer_Lastest);
            }
        }

        /// <summary>
        /// Compatible Level
        /// </summary>
        public long CompatibleLevel => _AppLinkSerializer_Lastest.CompatibleLevel;

        public string Serialize(IAppLink data)
        {
            return _AppLinkSerializer_Lastest.Serialize(data);
        }

        /// <summary>
        /// If the chain was built below the requested level, the top returns null instead of
        /// throwing.
        /// </summary>
        public string Serialize(IAppLink data, long compatibleLevel)
        {
            if (compatibleLevel == (long)CompatibleLevels.Latest)
            {
                compatibleLevel = (long)CompatibleLevels.Level_3;
            }
            else if (compatibleLevel < (long)CompatibleLevels.MinLevel || compatibleLevel > (long)CompatibleLevels.MaxLevel)
            {
                throw new ArgumentException("Invalid Compatible Level", nameof(compatibleLevel));
            }

            return _AppLinkSerializer_Lastest.Serialize(data, compatibleLevel);
        }

        public IAppLink Deserialize(string json)
        {
            if (json == null)
            {
                throw new ArgumentNullException(nameof(json));
            }

            try
            {
                // Only Type is read here; the level that registers that type then parses the full
                // JSON again. An unregistered type gives null.
                var typeInfo = JsonConvert.DeserializeObject<AppLink_TypeInfo>(json);
                return _AppLinkSerializer_Lastest.Deserialize(typeInfo.Type, json);
            }
            catch (Exception)
            {
                // Every exception, including one from a JSON literal null that leaves typeInfo
                // null, surfaces as this generic one.
                throw new Exception("Unable to Deserialize AppLink Data");
            }
        }
    }

}
