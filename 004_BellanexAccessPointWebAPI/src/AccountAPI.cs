/*
 * Calls account endpoints through a shared IWebAPI. Each method builds a table of handlers keyed
 * by HTTP status code, then passes the route, the version "1.0", its payload and that table to a
 * send call, whose result it returns. For 400, every method registers a deserializer into
 * APICommonResult<ErrorInfo>. For 200, the POST methods deserialize a plain APICommonResult, while
 * the captcha GET registers no deserializer and requests a Stream.
 */
using System;
using System.Threading.Tasks;
using s = AccessPoint.API.V1.Models;

using System.Collections.Generic;

using DateTime = System.DateTime;
using System.IO;

using Newtonsoft.Json;

using Bellanex.RestClient;


namespace Bellanex.AccessPoint.WebAPI
{
    public  class AccountAPI
    {
        /// <summary>
        /// This is the only dependency. It is set once in the constructor and never checked for
        /// null, so a null api fails only when a method is first called.
        /// </summary>
        private IWebAPI _API;
        

        public AccountAPI(IWebAPI api)
        {
            _API = api;
        }
	  

        public async Task<APICommonResultWithExtraInfo<System.IO.Stream>> GetCaptchaImageAsync(string guid)
        {
            // Null, empty or whitespace-only ids are rejected before any request is made, because
            // the id is placed directly into the route Captcha/{guid}.
            if (string.IsNullOrWhiteSpace(guid)) {
                throw new System.ArgumentException("Invalid Parameter", nameof(guid));
            }
            var responseHandlers = new Dictionary<int, System.Tuple<Type, System.Func<object,object>>>();
            // null is registered for 200 instead of a JSON deserializer, which differs from the
            // POST methods below.
            responseHandlers.AddTextHandler(200, null);
            responseHandlers.AddTextHandler(400, x =>  _API.DeserializeJsonResponse<s.APICommonResult<s.ErrorInfo>>(x) );
            return await _API.SendGetRequestAsync<System.IO.Stream>($"Captcha/{guid}","1.0", null, responseHandlers);
        }

        

        

        
	  

        /// <summary>
        /// Unlike the captcha call, req is not validated here; it is passed to the send call
        /// unchanged.
        /// </summary>
        public async Task<APICommonResultWithExtraInfo> SendVerifyCodeForRegisterAccountAsync(global::AccessPoint.API.V1.Models.APISendPhoneVerifyCode req)
        {
            var responseHandlers = new Dictionary<int, System.Tuple<Type, System.Func<object,object>>>();
            
            responseHandlers.AddTextHandler(200, x =>  _API.DeserializeJsonResponse<s.APICommonResult>( x ) );

            responseHandlers.AddTextHandler(400, x =>  _API.DeserializeJsonResponse<s.APICommonResult<s.ErrorInfo>>(x) );
            // The type argument is the request type, and the returned result is the non-generic
            // wrapper with no payload.
            return await _API.SendPostRequestAsync<global::AccessPoint.API.V1.Models.APISendPhoneVerifyCode>($"SendVerifyCode/RegisterAccount","1.0", req, responseHandlers);
        }

        

        

        
	  

        /// <summary>
        /// This uses the same handler table as the registration variant; only the route differs.
        /// </summary>
        public async Task<APICommonResultWithExtraInfo> SendVerifyCodeForResetPasswordAsync(global::AccessPoint.API.V1.Models.APISendPhoneVerifyCode req)
        {
            var responseHandlers = new Dictionary<int, System.Tuple<Type, System.Func<object,object>>>();
            
            responseHandlers.AddTextHandler(200, x =>  _API.DeserializeJsonResponse<s.APICommonResult>( x ) );

            responseHandlers.AddTextHandler(400, x =>  _API.DeserializeJsonResponse<s.APICommonResult<s.ErrorInfo>>(x) );
            return await _API.SendPostRequestAsync<global::AccessPoint.API.V1.Models.APISendPhoneVerifyCode>($"SendVerifyCode/ResetPassword","1.0", req, responseHandlers);
        }

        

        

        
	  

        public async Task<APICommonResultWithExtraInfo> RequestAddFriendAsync(global::AccessPoint.API.V1.Models.APIRequestAddFriend req)
        {
            var responseHandlers = new Dictionary<int, System.Tuple<Type, System.Func<object,object>>>();
            
            responseHandlers.AddTextHandler(200, x =>  _API.DeserializeJsonResponse<s.APICommonResult>( x ) );

            responseHandlers.AddTextHandler(400, x =>  _API.DeserializeJsonResponse<s.APICommonResult<s.ErrorInfo>>(x) );
            return await _API.SendPostRequestAsync<global::AccessPoint.API.V1.Models.APIRequestAddFriend>($"Account/UserFriend/RequestAddFriend","1.0", req, responseHandlers);
        }

        

        

        
	  

        /// <summary>
        /// This follows the same pattern as RequestAddFriendAsync, with the delete route as the
        /// only difference.
        /// </summary>
        public async Task<APICommonResultWithExtraInfo> DeleteUserFriendAsync(global::AccessPoint.API.V1.Models.APIDeleteUserFriend req)
        {
            var responseHandlers = new Dictionary<int, System.Tuple<Type, System.Func<object,object>>>();
            
            responseHandlers.AddTextHandler(200, x =>  _API.DeserializeJsonResponse<s.APICommonResult>( x ) );

            responseHandlers.AddTextHandler(400, x =>  _API.DeserializeJsonResponse<s.APICommonResult<s.ErrorInfo>>(x) );
            return await _API.SendPostRequestAsync<global::AccessPoint.API.V1.Models.APIDeleteUserFriend>($"Account/UserFriend/Delete","1.0", req, responseHandlers);
        }
    }
}
