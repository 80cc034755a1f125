/*
 * Gets temporary OSS credentials by calling the STS AssumeRole operation with a long-term key
 * pair, a role, a session name and an access policy. The provider overload reads the policy text
 * and forwards it to the string overload. That overload calls the private helper and wraps the
 * returned key id, secret and security token as OSS credentials. The helper builds a new region
 * profile and client on each call, so calls share no state.
 */
using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Auth.Sts;
using Aliyun.Acs.Core.Http;
using Aliyun.Acs.Core.Profile;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Aliyun.OSS.Common.Authentication;

namespace Bellanex.StorageClient.Aliyun
{
    public class AliyunSTSUtility
    {
        public static ICredentials GetAccessToken(
           string regionId,
           string accessKeyId,
           string accessKeySecret,
           string roleArn,
           IAliyunPolicyProvider aliyunPolicyProvider,
           string roleSessionName,
           int tokenExpireTime = 3600
           )
        {
            // GetPolicy is called once here, so the token is limited by the policy text as it
            // stands at request time.
            return GetAccessToken(regionId, accessKeyId, accessKeySecret, roleArn, aliyunPolicyProvider.GetPolicy(), roleSessionName, tokenExpireTime);
        }


        public static ICredentials GetAccessToken(
            string regionId,
            string accessKeyId,
            string accessKeySecret,
            string roleArn,
            string policy,
            string roleSessionName,
            int tokenExpireTime = 3600
            )
        {

            // The helper takes the session name before the policy, which is the reverse of this
            // method's own parameter order.
            var response = AssumeRole(regionId, accessKeyId, accessKeySecret, roleArn, roleSessionName, policy, tokenExpireTime);

            // Only the key id, secret and token are kept, and the expiry in the response is not
            // passed on.
            return new DefaultCredentials(
                response.Credentials.AccessKeyId,
                response.Credentials.AccessKeySecret,
                response.Credentials.SecurityToken
                );
        }

        static AssumeRoleResponse AssumeRole(
            string regionId,
            string accessKeyId,
            string accessKeySecret,
            string roleArn,
            string roleSessionName,
            string policy,
            long durationSeconds)
        {
            try
            {
                var profile = DefaultProfile.GetProfile(regionId, accessKeyId, accessKeySecret);
                var client = new DefaultAcsClient(profile);
                var request = new AssumeRoleRequest
                {
                    Method = MethodType.POST,
                    RoleArn = roleArn,
                    RoleSessionName = roleSessionName,
                    Policy = policy,
                    DurationSeconds = durationSeconds,
                };
                var response = client.GetAcsResponse(request);
                return response;
            }
            catch (ClientException e)
            {
                throw e;
            }
        }
    }
}
