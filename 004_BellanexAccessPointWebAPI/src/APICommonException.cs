/*
 * Wraps a failed API call in an exception that carries the request, the response and an optional
 * parsed error result, and copies any X-Correlation-ID header values from the response so the
 * failure can be traced.
 */
using System;
using System.Linq;
using s = AccessPoint.API.V1.Models;

using Bellanex.RestClient;



namespace Bellanex.AccessPoint.WebAPI
{
    public class APICommonException: Exception
    {
        public APICommonException(IHttpRequestMessage request, IHttpResponseMessage response, s.APICommonResult<s.ErrorInfo> errorInfo = null)
        {
            Request = request;
            Response = response;
            ErrorInfo = errorInfo;

            if (Response != null) {
                var v = Response.Headers.GetHeaderValues("X-Correlation-ID");
                // TraceIdentity stays null when there is no response or the header has no values,
                // so it is never an empty array.
                if (v != null && v.Count() > 0) {
                    TraceIdentity = v.ToArray<string>();
                }
            }
        }

        public IHttpRequestMessage Request { get; private set; }
        public IHttpResponseMessage Response { get; private set; }

        public string[] TraceIdentity { get; private set; }
        
        public s.APICommonResult<s.ErrorInfo> ErrorInfo { get; private set; }
    }
}
