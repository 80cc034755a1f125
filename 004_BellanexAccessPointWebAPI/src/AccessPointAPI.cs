using System;
using Bellanex.RestClient;
using Bellanex.RestClient.Core;

namespace Bellanex.AccessPoint.WebAPI
{
    /// <summary>
    /// The client of the access point's web API: one transport to baseUri, with the Host header set
    /// to hostName and the credentials on every request, shared by the endpoint groups.
    /// </summary>
    public class AccessPointAPI
    {
        public AccessPointAPI(Uri baseUri, string hostName, HttpClientCredentials credentials)
        {
            var api = new HttpClientWebAPI(baseUri, hostName, credentials);
            User = new UserAPI(api);
            ChatGroup = new ChatGroupAPI(api);
            File = new FileAPI(api);
            School = new SchoolAPI(api);
            Account = new AccountAPI(api);
        }

        public UserAPI User { get; private set; }
        public ChatGroupAPI ChatGroup { get; private set; }
        public FileAPI File { get; private set; }
        public SchoolAPI School { get; private set; }
        public AccountAPI Account { get; private set; }
    }
}
