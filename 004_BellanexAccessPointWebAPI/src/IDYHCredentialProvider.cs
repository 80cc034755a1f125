/*
 * Declares two contracts. One exposes a user ID and a session key. The other sends versioned API
 * requests and turns responses into typed results. Callers build a map from HTTP status code to a
 * pair of a type and a converter function. They pass that map with an API name and a version
 * string, and get back a result wrapper. GET calls take query parameters, POST calls take a
 * request object, and multipart calls add a file stream and filename. Custom headers and a
 * cancellation token are optional on every send method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Bellanex.RestClient;

namespace Bellanex.AccessPoint.WebAPI
{
    /// <summary>
    /// Has getters only, so each implementer decides where the user ID and session key come from.
    /// </summary>
    public interface IDYHCredentialProvider
    {
        string UserID { get; }

        string SessionKey { get; }
    }


    public interface IWebAPI
    {
        /// <summary>
        /// UserAPI's response handlers call this to turn response text into common-result objects.
        /// </summary>
        T DeserializeJsonResponse<T>(string json);

        Task<APICommonResultWithExtraInfo<R>> SendGetRequestAsync<R>(string apiName, string apiVersion, Dictionary<string, string> queryParameters, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// This non-generic result form is used where no payload type is expected, as in avatar
        /// reset and store options.
        /// </summary>
        Task<APICommonResultWithExtraInfo> SendPostRequestAsync<T>(string apiName,string apiVersion, T req, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default);
        Task<APICommonResultWithExtraInfo<R>> SendPostRequestAsync<T, R>(string apiName, string apiVersion, T req, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// The multipart variants send the request object together with the file stream under the
        /// given filename.
        /// </summary>
        Task<APICommonResultWithExtraInfo> SendMultipartFormRequestAsync<T>(string apiName, string apiVersion, T req, Stream fileStream, string filename, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default);
        Task<APICommonResultWithExtraInfo<R>> SendMultipartFormRequestAsync<T, R>(string apiName, string apiVersion, T req, Stream fileStream, string filename, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default);
    }
}
