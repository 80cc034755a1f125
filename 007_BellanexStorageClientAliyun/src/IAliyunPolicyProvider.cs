/*
 * Supplies the policy JSON text that limits an STS token request.
 */
namespace Bellanex.StorageClient.Aliyun
{
    public interface IAliyunPolicyProvider
    {
        string GetPolicy();
    }
}
