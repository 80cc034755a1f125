/*
 * Turns the access point's API calls into HTTP requests and their replies into typed results. Each
 * public send method builds an HttpRequestMessage, with a query string for GET and a JSON body or
 * multipart form for POST, and passes it to SendAsync. SendAsync adds the Host, custom and
 * credential headers and sends the request on the instance's one HttpClient. It then converts the
 * body with the handler registered for the exact status code and wraps the outcome together with
 * adapters over the request and the reply. The base URI, host name and credentials given to the
 * constructor serve every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using AccessPoint.API.V1.Models;
using Bellanex.AccessPoint.WebAPI;

namespace Bellanex.RestClient.Core
{
    /// <summary>
    /// The web API over HttpClient. Every call goes to {baseUri}/api/v{apiVersion}/{apiName} with the
    /// Host header set to hostName; POST bodies are JSON, GET parameters go in the query string, and
    /// the credentials add their headers. The reply's status picks the handler: a success status
    /// gives the result, any other status raises APICommonException with the parsed error, if any.
    /// </summary>
    public class HttpClientWebAPI : IWebAPI
    {
        private readonly HttpClient _Client = new HttpClient();
        private readonly Uri _BaseUri;
        private readonly string _HostName;
        private readonly HttpClientCredentials _Credentials;

        public HttpClientWebAPI(Uri baseUri, string hostName, HttpClientCredentials credentials)
        {
            _BaseUri = baseUri;
            _HostName = hostName;
            _Credentials = credentials;
        }

        public Uri GetRequestUri(string apiName, string apiVersion, Dictionary<string, string> queryParameters = null)
        {
            // TrimEnd('/') keeps a single slash whatever the base ends with: a base of .../root/
            // or .../root, with name user/get and version 1, both give .../root/api/v1/user/get.
            var uri = $"{_BaseUri.ToString().TrimEnd('/')}/api/v{apiVersion}/{apiName}";
            if (queryParameters != null && queryParameters.Count > 0)
            {
                // Keys and values are escaped one by one and a null value is sent as empty, so a
                // key "a b" with a null value adds "?a%20b="; a null or empty dictionary adds no
                // question mark at all.
                uri += "?" + string.Join("&", queryParameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            }
            return new Uri(uri);
        }

        public T DeserializeJsonResponse<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public async Task<APICommonResultWithExtraInfo<R>> SendGetRequestAsync<R>(string apiName, string apiVersion, Dictionary<string, string> queryParameters, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            var message = new HttpRequestMessage(HttpMethod.Get, GetRequestUri(apiName, apiVersion, queryParameters));
            return await SendAsync<R>(message, responseHandlers, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<APICommonResultWithExtraInfo> SendPostRequestAsync<T>(string apiName, string apiVersion, T req, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            // The reply goes through SendAsync with R as object, and the caller gets it back as
            // the non-generic result type.
            return await SendAsync<object>(JsonPost(apiName, apiVersion, req), responseHandlers, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<APICommonResultWithExtraInfo<R>> SendPostRequestAsync<T, R>(string apiName, string apiVersion, T req, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            return await SendAsync<R>(JsonPost(apiName, apiVersion, req), responseHandlers, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<APICommonResultWithExtraInfo> SendMultipartFormRequestAsync<T>(string apiName, string apiVersion, T req, Stream fileStream, string filename, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            return await SendAsync<object>(FormPost(apiName, apiVersion, req, fileStream, filename), responseHandlers, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<APICommonResultWithExtraInfo<R>> SendMultipartFormRequestAsync<T, R>(string apiName, string apiVersion, T req, Stream fileStream, string filename, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            return await SendAsync<R>(FormPost(apiName, apiVersion, req, fileStream, filename), responseHandlers, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        private HttpRequestMessage JsonPost<T>(string apiName, string apiVersion, T req)
        {
            // The whole request object is serialized by Newtonsoft.Json into one UTF-8 JSON body.
            return new HttpRequestMessage(HttpMethod.Post, GetRequestUri(apiName, apiVersion)) {
                Content = new StringContent(JsonConvert.SerializeObject(req), Encoding.UTF8, "application/json")
            };
        }

        /// <summary>
        /// The request's top-level values go as form fields under their own names, the file as the
        /// field "file".
        /// </summary>
        private HttpRequestMessage FormPost<T>(string apiName, string apiVersion, T req, Stream fileStream, string filename)
        {
            var form = new MultipartFormDataContent();
            if (req != null)
            {
                // Properties whose value is null are left out, and a null req leaves only the file
                // in the form.
                foreach (var p in JObject.FromObject(req).Properties().Where(p => p.Value.Type != JTokenType.Null))
                {
                    // Strings go as their raw text and any other value as compact JSON: {Name =
                    // "a", Size = 3, Tags = [1, 2], Note = null} gives the fields Name=a, Size=3
                    // and Tags=[1,2], and no Note field.
                    form.Add(new StringContent(p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None)), p.Name);
                }
            }
            // The stream is read from its current position when the request is sent, so it has to
            // stay open until SendAsync completes.
            form.Add(new StreamContent(fileStream), "file", filename);
            return new HttpRequestMessage(HttpMethod.Post, GetRequestUri(apiName, apiVersion)) { Content = form };
        }

        private async Task<APICommonResultWithExtraInfo<R>> SendAsync<R>(HttpRequestMessage message, Dictionary<int, Tuple<Type, Func<object, object>>> responseHandlers, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            // Without a host name, the Host header comes from the request URI.
            if (!string.IsNullOrEmpty(_HostName))
            {
                message.Headers.Host = _HostName;
            }
            if (customHeaders != null)
            {
                foreach (var h in customHeaders)
                {
                    // A header may carry several values, and a name that HttpRequestHeaders will
                    // not take, such as a content header, is dropped without an error because
                    // TryAddWithoutValidation only returns false.
                    message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            // The adapter wraps this same message, so headers the credentials add land on the
            // request about to be sent; with no credentials, nothing is added.
            var request = new HttpRequestMessageAdapter(message);
            _Credentials?.ProcessHttpRequest(request);

            // A transport failure or cancellation through the caller's token surfaces as
            // HttpClient's exception, before any handler runs.
            var reply = await _Client.SendAsync(message, cancellationToken).ConfigureAwait(false);
            var response = new HttpResponseMessageAdapter(reply);
            var status = (int)reply.StatusCode;

            object result = null;
            Tuple<Type, Func<object, object>> handler = null;
            // The handler is picked by exact status; a status with no entry leaves result null and
            // the body unread.
            if (responseHandlers != null && responseHandlers.TryGetValue(status, out handler))
            {
                if (handler.Item2 == null)
                {
                    // No converter: the body itself is the result.
                    result = new MemoryStream(await reply.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false));
                }
                else if (handler.Item1 == typeof(string))
                {
                    // A handler registered with the string type, as AddTextHandler makes, gets the
                    // body decoded as text.
                    result = handler.Item2(await reply.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false));
                }
                else
                {
                    // Any other handler gets a stream over the whole body, which is already
                    // buffered in memory.
                    result = handler.Item2(new MemoryStream(await reply.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false)));
                }
            }

            // Handlers run for error statuses too, so one can parse the server's ErrorInfo; if it
            // produced something else, or no handler matched, the exception carries null.
            if (!reply.IsSuccessStatusCode)
            {
                throw new APICommonException(request, response, result as APICommonResult<ErrorInfo>);
            }

            // A handler that already built the result for R has its result returned unchanged.
            var typed = result as APICommonResult<R>;
            if (typed == null)
            {
                // Otherwise a result is made up: a plain APICommonResult supplies Success, Code
                // and Message; without one, Success is true and Code is the status name, so a 204
                // with no handler gives Code "NoContent".
                var plain = result as APICommonResult;
                typed = new APICommonResult<R>(plain?.Success ?? true, plain?.Code ?? reply.StatusCode.ToString()) { Message = plain?.Message };
                if (handler != null && handler.Item2 == null)
                {
                    // With a null converter the raw body stream becomes the result; the cast works
                    // only when R can hold a MemoryStream, such as Stream or object.
                    typed.Result = (R)result;
                }
            }
            return new APICommonResultWithExtraInfo<R>(typed, request, response);
        }
    }

    /// <summary>
    /// One object serves as both the message and its headers, because Headers returns this.
    /// </summary>
    internal class HttpRequestMessageAdapter : IHttpRequestMessage, IHttpRequestHeaders
    {
        private readonly HttpRequestMessage _Message;

        public HttpRequestMessageAdapter(HttpRequestMessage message)
        {
            _Message = message;
        }

        public IHttpRequestHeaders Headers => this;

        public void AddHeader(string name, string value)
        {
            _Message.Headers.TryAddWithoutValidation(name, value);
        }
    }

    internal class HttpResponseMessageAdapter : IHttpResponseMessage, IHttpResponseHeaders
    {
        private readonly HttpResponseMessage _Message;

        public HttpResponseMessageAdapter(HttpResponseMessage message)
        {
            _Message = message;
        }

        public IHttpResponseHeaders Headers => this;

        public IEnumerable<string> GetHeaderValues(string name)
        {
            IEnumerable<string> values;
            // Response headers are searched first, then content headers, where names such as
            // Content-Type live; a name found in neither gives an empty sequence rather than null.
            if (_Message.Headers.TryGetValues(name, out values) || _Message.Content.Headers.TryGetValues(name, out values))
            {
                return values;
            }
            return Enumerable.Empty<string>();
        }
    }
}
