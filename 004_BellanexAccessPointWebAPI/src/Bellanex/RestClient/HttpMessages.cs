using System.Collections.Generic;

namespace Bellanex.RestClient
{
    /// <summary>
    /// Headers of an outgoing request; credentials add theirs through it.
    /// </summary>
    public interface IHttpRequestHeaders
    {
        void AddHeader(string name, string value);
    }

    /// <summary>
    /// Headers of a received response; a name that is not there gives an empty list.
    /// </summary>
    public interface IHttpResponseHeaders
    {
        IEnumerable<string> GetHeaderValues(string name);
    }

    public interface IHttpRequestMessage
    {
        IHttpRequestHeaders Headers { get; }
    }

    public interface IHttpResponseMessage
    {
        IHttpResponseHeaders Headers { get; }
    }

    /// <summary>
    /// Lets a caller put its identity on each request before it is sent.
    /// </summary>
    public abstract class HttpClientCredentials
    {
        public abstract void ProcessHttpRequest(IHttpRequestMessage request);
    }
}
