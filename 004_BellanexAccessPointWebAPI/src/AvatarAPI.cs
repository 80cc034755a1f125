/*
 * Requests a generated avatar image by name. Each non-null option becomes a short query key, and a
 * GET is sent through the shared IWebAPI with the same handler layout as the captcha call.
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
    public  class AvatarAPI
    {
        private IWebAPI _API;
        

        public AvatarAPI(IWebAPI api)
        {
            _API = api;
        }
	  
        /// <summary>
        /// size defaults to 64, and passing null for any option leaves its key out. For example,
        /// name "Ann" with all defaults yields only n=Ann and s=64, and name null with size null
        /// sends an empty dictionary.
        /// </summary>
        public async Task<APICommonResultWithExtraInfo<System.IO.Stream>> GetAvatarByNameAsync(String name, Nullable<int> size = 64, String backgroundColor=null, String foregroundColor=null, String backgroundFormat=null)
        {
            var dict = new Dictionary<string, string>();
            // Each key is added at most once, so Dictionary.Add cannot throw on a duplicate.
            if (name!=null)
            {
                dict.Add("n", name);
            }
            if (size!=null)
            {
                dict.Add("s", size.Value.ToString());
            }
            if (backgroundColor != null)
            {
                dict.Add("bg", backgroundColor);
            }
            if (foregroundColor != null)
            {
                dict.Add("fg", foregroundColor);
            }
            if (backgroundFormat != null)
            {
                dict.Add("f", backgroundFormat);
            }
            

            var responseHandlers = new Dictionary<int, Tuple<Type, Func<object, object>>>();
            // No deserializer is registered for 200, and a 400 body is parsed as
            // APICommonResult<ErrorInfo>.
            responseHandlers.AddTextHandler(200, null);
            responseHandlers.AddTextHandler(400, x =>  _API.DeserializeJsonResponse<s.APICommonResult<s.ErrorInfo>>(x) );
            // Unlike the captcha call, the options dictionary is passed instead of null.
            return await _API.SendGetRequestAsync<System.IO.Stream>($"Avatar/GetAvatarByName", "1.0",
                dict, responseHandlers);
        }

        
    }
}
