/*
 * Wraps user, avatar and store-option endpoints over an injected IWebAPI. Each endpoint method
 * builds its own status-code handler map. A 200 response deserializes into a common result with
 * the expected payload, and a 400 response deserializes into one carrying error info. The method
 * then delegates to a GET, POST or multipart send with a route name and version "1.0". Store
 * visibility goes through a protected helper that wraps the enum in an options request. The class
 * keeps no state apart from the injected API object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

using Bellanex.RestClient;

using AccessPoint.API.V1.Models;
using AccessPoint.API.Models;
using API = AccessPoint.API;

using Bellanex.Interfaces;

namespace Bellanex.AccessPoint.WebAPI
{
// 用户及账户相关接口
    public class UserAPI
    {
        /// <summary>
        /// Set only in the constructor, and every request goes through it. A null passed in is not
        /// checked and fails at the first call.
        /// </summary>
        IWebAPI _API;
        public UserAPI(IWebAPI api)
        {
            _API = api;
        }


        /// <summary>
        /// 获取用于路由的学校列表
        /// </summary>
        /// <param name="req"></param>
        public async Task<APICommonResultWithExtraInfo<API.V1.Models.SchoolInfo[]>> GetSchoolsForRoutingAsync(APIGetSchoolsForRouting req)
        {
            // The map is rebuilt on each call, and its lambdas capture _API. Only status 200 and
            // 400 get handlers here.
            var responseHandlers = new Dictionary<int, Tuple<Type, Func<object, object>>>();
            responseHandlers.AddTextHandler((int)HttpStatusCode.OK, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<API.V1.Models.SchoolInfo[]>>(x));
            responseHandlers.AddTextHandler((int)HttpStatusCode.BadRequest, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<API.V1.Models.ErrorInfo>>(x));
            // The generic arguments give the request model and the payload type, here an array of
            // school info.
            return await _API.SendPostRequestAsync<API.V1.Models.APIGetSchoolsForRouting, API.V1.Models.SchoolInfo[]>("User/GetSchoolsForRouting", "1.0", req, responseHandlers);
        }


        /// <summary>
        /// 获取用户资料
        /// </summary>
        /// <param name="req"></param>
        public async Task<APICommonResultWithExtraInfo<APIUserInfo>> GetProfileAsync(APIGetUserProfile req, System.Threading.CancellationToken cancellationToken)
        {
            var responseHandlers = new Dictionary<int, Tuple<Type, Func<object, object>>>();
            responseHandlers.AddTextHandler((int)HttpStatusCode.OK, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<APIUserInfo>>(x));
            responseHandlers.AddTextHandler((int)HttpStatusCode.BadRequest, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<API.V1.Models.ErrorInfo>>(x));
            // Headers are passed as null so that the token can follow in position. This is the
            // only method in the class that accepts cancellation.
            return await _API.SendPostRequestAsync<API.V1.Models.APIGetUserProfile, APIUserInfo>("User/GetProfile", "1.0", req, responseHandlers, null, cancellationToken);
        }


        /// <summary>
        /// 获取QRCodeLink
        /// </summary>
        public async Task<APICommonResultWithExtraInfo<string>> GetQRCodeLink_V1()
        {
            var responseHandlers = new Dictionary<int, Tuple<Type, Func<object, object>>>();
            responseHandlers.AddTextHandler((int)HttpStatusCode.OK, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<string>>(x));
            responseHandlers.AddTextHandler((int)HttpStatusCode.BadRequest, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<API.V1.Models.ErrorInfo>>(x));
            // A GET with no query parameters whose payload is a raw string, unlike GetQRCodeLink,
            // which uses the GetQRCodeLink2 route and returns structured info.
            return await _API.SendGetRequestAsync<string>("User/GetQRCodeLink", "1.0", null, responseHandlers);
        }


        /// <summary>
        /// 获取QRCodeLink
        /// </summary>
        public async Task<APICommonResultWithExtraInfo<APIQRCodeLinkInfo>> GetQRCodeLink()
        {
            var responseHandlers = new Dictionary<int, Tuple<Type, Func<object, object>>>();
            responseHandlers.AddTextHandler((int)HttpStatusCode.OK, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<APIQRCodeLinkInfo>>(x));
            responseHandlers.AddTextHandler((int)HttpStatusCode.BadRequest, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<API.V1.Models.ErrorInfo>>(x));
            // Same handler pattern as the V1 method, but a 200 response deserializes into
            // APIQRCodeLinkInfo.
            return await _API.SendGetRequestAsync<APIQRCodeLinkInfo>("User/GetQRCodeLink2", "1.0", null, responseHandlers);
        }


        /// <summary>
        /// 获取AppLinkData
        /// </summary>
        /// <param name="req"></param>
        public async Task<APICommonResultWithExtraInfo<string>> GetAppLinkData(APIGetAppLinkData req)
        {
            var responseHandlers = new Dictionary<int, Tuple<Type, Func<object, object>>>();
            responseHandlers.AddTextHandler((int)HttpStatusCode.OK, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<string>>(x));
            responseHandlers.AddTextHandler((int)HttpStatusCode.BadRequest, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<API.V1.Models.ErrorInfo>>(x));
            // The request model is posted and the payload comes back as a plain string.
            return await _API.SendPostRequestAsync<API.V1.Models.APIGetAppLinkData, string>("User/GetAppLinkData", "1.0", req, responseHandlers);
        }


        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="req"></param>
        public async Task<APICommonResultWithExtraInfo<string>> ChangePassword(APIChangeAccountPassword req)
        {
            var responseHandlers = new Dictionary<int, Tuple<Type, Func<object, object>>>();
            responseHandlers.AddTextHandler((int)HttpStatusCode.OK, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<string>>(x));
            responseHandlers.AddTextHandler((int)HttpStatusCode.BadRequest, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<API.V1.Models.ErrorInfo>>(x));
            // The payload is a string. Failures with status 400 come back through the ErrorInfo
            // handler.
            return await _API.SendPostRequestAsync<API.V1.Models.APIChangeAccountPassword, string>("User/ChangePassword", "1.0", req, responseHandlers);
        }


        /// <summary>
        /// 上传用户头像信息
        /// </summary>
        /// <param name="fileStream"></param>
        /// <param name="filename"></param>
        public async Task<APICommonResultWithExtraInfo<APIAvatarInfo>> UploadAvatarAsync(Stream fileStream, string filename)
        {
            var responseHandlers = new Dictionary<int, Tuple<Type, Func<object, object>>>();
            responseHandlers.AddTextHandler((int)HttpStatusCode.OK, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<APIAvatarInfo>>(x));
            responseHandlers.AddTextHandler((int)HttpStatusCode.BadRequest, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<API.V1.Models.ErrorInfo>>(x));
            // The request type is object with a null value, so only the file stream and filename
            // make up the upload. The route is under Avatar rather than User.
            return await _API.SendMultipartFormRequestAsync<object, APIAvatarInfo>("Avatar/UploadUserAvatar", "1.0", null, fileStream, filename, responseHandlers);
        }


        /// <summary>
        /// 重置用户头像到默认状态
        /// </summary>
        public async Task<APICommonResultWithExtraInfo> ResetUserAvatar()
        {
            var responseHandlers = new Dictionary<int, Tuple<Type, Func<object, object>>>();
            // The OK handler uses the non-generic common result because this route returns no
            // payload.
            responseHandlers.AddTextHandler((int)HttpStatusCode.OK, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult>(x));
            responseHandlers.AddTextHandler((int)HttpStatusCode.BadRequest, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<API.V1.Models.ErrorInfo>>(x));
            // A POST with a null body typed as object. The avatar reset carries no request fields.
            return await _API.SendPostRequestAsync<object>("Avatar/ResetUserAvatar", "1.0", null, responseHandlers);
        }


        /// <summary>
        /// 设置用户的商店是否允许他人查询。
        /// </summary>
        /// <param name="value"></param>
        public Task<APICommonResultWithExtraInfo> SetStoreVisibilityAsync(StoreVisibility value)
        {
            // The enum's numeric value is sent as a byte in StoreOptions. The helper's task is
            // returned directly without awaiting.
            return SetStoreOptionsAsync(new APISetUserStoreOptions() {
                StoreOptions = (byte) value
            });
        }

        /// <summary>
        /// Protected, so derived classes can send a full APISetUserStoreOptions request directly.
        /// </summary>
        protected async Task<APICommonResultWithExtraInfo> SetStoreOptionsAsync(APISetUserStoreOptions req)
        {
            var responseHandlers = new Dictionary<int, Tuple<Type, Func<object, object>>>();
            responseHandlers.AddTextHandler((int)HttpStatusCode.OK, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult>(x));
            responseHandlers.AddTextHandler((int)HttpStatusCode.BadRequest, x => _API.DeserializeJsonResponse<API.V1.Models.APICommonResult<API.V1.Models.ErrorInfo>>(x));
            // Uses the non-generic POST, so the result carries no payload beyond the common
            // result.
            return await _API.SendPostRequestAsync<API.V1.Models.APISetUserStoreOptions>("User/SetStoreOptions", "1.0", req, responseHandlers);
        }

    }
}
