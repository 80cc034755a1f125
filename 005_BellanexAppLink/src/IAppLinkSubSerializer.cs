/*
 * Contract for one level of the serializer chain, so each level can hold the one below without
 * knowing its class.
 */
namespace Bellanex.AppLink
{
    internal interface IAppLinkSubSerializer
    {
        long CompatibleLevel { get; }

        bool IsRegisteredType(string type);
        string Serialize<T>(T data) where T : IAppLink;
        string Serialize(IAppLink data, long compatibleLevel);
        IAppLink Deserialize(string type, string json);
    }
}
