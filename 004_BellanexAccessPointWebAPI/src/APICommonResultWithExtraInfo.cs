/*
 * Copies the Success, Code and Message of a parsed API result together with the request and
 * response that produced it, and any X-Correlation-ID header values. The generic subclass adds the
 * typed Result payload on top of these.
 */
using AccessPoint.API.V1.Models;
using Bellanex.RestClient;
using System;
using System.Linq;

namespace Bellanex.AccessPoint.WebAPI
{
    public class APICommonResultWithExtraInfo
    {
        public Boolean Success { get; }
        public String Code { get; }
        public String Message { get; }

        public IHttpRequestMessage Request { get; private set; }
        public IHttpResponseMessage Response { get; private set; }

        public string[] TraceIdentity { get; private set; }

        /// <summary>
        /// result must be non-null because its fields are read without a check, while request and
        /// response may be null.
        /// </summary>
        public APICommonResultWithExtraInfo(APICommonResult result, IHttpRequestMessage request, IHttpResponseMessage response)
        {
            this.Success = result.Success;
            this.Code = result.Code;
            this.Message = result.Message;

            this.Request = request;
            this.Response = response;

            // TraceIdentity is left null unless a response exists and its header has at least one
            // value.
            if (Response != null)
            {

                var v = Response.Headers.GetHeaderValues("X-Correlation-ID");
                if (v != null && v.Count() > 0)
                {

                    this.TraceIdentity = v.ToArray<String>();
                }
            }
            
            
        }
    }
    

    public class APICommonResultWithExtraInfo<T> : APICommonResultWithExtraInfo
    {
        public T Result { get; }

        /// <summary>
        /// The base constructor runs first, so Success, Code, Message and TraceIdentity are already
        /// set when Result is copied.
        /// </summary>
        public APICommonResultWithExtraInfo(APICommonResult<T> result, IHttpRequestMessage request, IHttpResponseMessage response): base( result, request, response)
        {
            this.Result = result.Result;
            
        }
    }
}
