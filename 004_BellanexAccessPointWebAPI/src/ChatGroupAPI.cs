/*
 * Wraps the chat-group endpoints of the web API. Each method builds a table of response handlers
 * keyed by HTTP status, then passes the route, version "1.0", request and table to the shared
 * IWebAPI client and returns its typed result. Every method registers two handlers: 200 parses the
 * endpoint's success shape and 400 parses an ErrorInfo result. Other status codes get no handler
 * here.
 */
using AccessPoint.API.Models;
using Bellanex.RestClient;
using System;
using System.Threading.Tasks;
using AccessPoint.API.V1.Models;
using HttpResponseHandlers = System.Collections.Generic.Dictionary<int, System.Tuple<System.Type, System.Func<object, object>>>;

namespace Bellanex.AccessPoint.WebAPI {
    public class ChatGroupAPI {

        /// <summary>
        /// Shared client that sends every request and deserializes every response. It is assigned
        /// only in the constructor.
        /// </summary>
        private IWebAPI _API;

        public ChatGroupAPI(IWebAPI api) {
            _API = api;
        }

        public async Task<APICommonResultWithExtraInfo<APIGroupChatInfo>> GetInfoAsync(APIGetChatGroupInfo req) {
            var r = new HttpResponseHandlers();
            // The two generic arguments of SendPostRequestAsync name the request body type and the
            // result payload type. The 200 handler's payload type must match the second one.
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult<APIGroupChatInfo>>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            // ConfigureAwait(false) is used here and in AddUserAsync, so the continuation does not
            // return to the caller's synchronization context. The other methods await without it.
            return await this._API.SendPostRequestAsync<APIGetChatGroupInfo, APIGroupChatInfo>("ChatGroup/GetInfo", "1.0", req, r, null).ConfigureAwait(false);
        }

        public async Task<APICommonResultWithExtraInfo> AddUserAsync(APIAddUserToChatGroup req) {
            var r = new HttpResponseHandlers();
            // This endpoint has no typed payload, so the 200 handler parses a plain
            // APICommonResult and the single-generic overload is used.
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            return await this._API.SendPostRequestAsync<APIAddUserToChatGroup>("ChatGroup/AddUser", "1.0", req, r, null).ConfigureAwait(false);
        }

        public async Task<APICommonResultWithExtraInfo> ChangeUserPermissionAsync(APIChangeChatGroupUserPermission req) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            return await this._API.SendPostRequestAsync<APIChangeChatGroupUserPermission>("ChatGroup/ChangeUserPermission", "1.0", req, r, null);
        }

        /// <summary>
        /// Retrieve Chat Group Invitation Link
        /// </summary>
        public async Task<APICommonResultWithExtraInfo<string>> GetQRCodeLink_V1(long chat_group_id) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult<string>>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            // A GET with the group ID in the path and a null body, on the GetQRCodeLink route. The
            // link comes back as a plain string.
            return await this._API.SendGetRequestAsync<string>($"ChatGroup/GetQRCodeLink/{chat_group_id}", "1.0", null, r, null);
        }

        /// <summary>
        /// Retrieve Chat Group Invitation Link
        /// </summary>
        public async Task<APICommonResultWithExtraInfo<APIQRCodeLinkInfo>> GetQRCodeLink(long chat_group_id) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult<APIQRCodeLinkInfo>>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            // Same lookup through the GetQRCodeLink2 route. It returns a structured
            // APIQRCodeLinkInfo instead of a string.
            return await this._API.SendGetRequestAsync<APIQRCodeLinkInfo>($"ChatGroup/GetQRCodeLink2/{chat_group_id}", "1.0", null, r, null);
        }

        public async Task<APICommonResultWithExtraInfo<APIGroupChatBasicInfo>> JoinGroupByAppLinkAsync(APIJoinGroupByAppLink req) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult<APIGroupChatBasicInfo>>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            // On 200 the result carries an APIGroupChatBasicInfo payload.
            return await this._API.SendPostRequestAsync<APIJoinGroupByAppLink, APIGroupChatBasicInfo>("ChatGroup/JoinGroupByAppLink", "1.0", req, r, null);
        }
    }
}
