/*
 * Adds per-user authentication headers to outgoing HTTP requests. The user ID and session key are
 * read from the credential provider on every request.
 */
using System;
using Bellanex.RestClient;

namespace Bellanex.AccessPoint.WebAPI {
    public class RENVILINAuthenticationCredentials : HttpClientCredentials {
        private readonly IDYHCredentialProvider _RENVILINCredentialProvider;

        public RENVILINAuthenticationCredentials(IDYHCredentialProvider credentialProvider) {
            _RENVILINCredentialProvider = credentialProvider;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null request. If either UserID or SessionKey is null,
        /// neither header is added, so the two headers are only ever sent as a pair.
        /// </summary>
        public override void ProcessHttpRequest(IHttpRequestMessage request) {
            if (request == null) {
                throw new ArgumentNullException("request");
            }

            var userId = _RENVILINCredentialProvider.UserID;
            var sessKey = _RENVILINCredentialProvider.SessionKey;
            if (userId != null && sessKey != null) {
                request.Headers.AddHeader("dyhid", _RENVILINCredentialProvider.UserID);
                request.Headers.AddHeader("dyhsesskey", _RENVILINCredentialProvider.SessionKey);
            }
        }
    }
}
