/*
 * Wraps school-related endpoints of a remote web API as typed asynchronous calls, and delegates
 * all transport to the injected IWebAPI. Each method builds a fresh map from HTTP status code to a
 * deserializer. It registers 200 for the success shape and 400 for an error shape carrying
 * ErrorInfo. It then hands the route, the "1.0" string, the request and that map to a send method,
 * and returns the resulting task unawaited. Methods with no payload use the non-generic send and
 * result types. SchoolAPIExtensions builds request objects from plain ids and values and forwards
 * them to these methods.
 */
using AccessPoint.API.V1.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Bellanex.RestClient;

namespace Bellanex.AccessPoint.WebAPI
{
	public class SchoolAPI
	{
		/// <summary>
		/// Shared by every request method and assigned only in the constructor, so all calls go
		/// through one transport.
		/// </summary>
		private IWebAPI _API;

		/// <summary>
		/// A null api is not rejected here; the first request method would then throw
		/// NullReferenceException when it calls the send method on it.
		/// </summary>
		public SchoolAPI(IWebAPI api)
		{
			_API = api;
		}

		/// <summary>
		/// 学校增加管理员
		/// </summary>
		public Task<APICommonResultWithExtraInfo> AddAdminAsync(APIAddSchoolAdmin req)
		{
			// Built anew on each call, so concurrent requests never share handler state. Keys are
			// HTTP status codes, and each value holds a Type and a converter function filled in by
			// AddTextHandler.
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			// The success body decodes to the plain APICommonResult, which matches the non-generic
			// result type this method returns.
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult>(x));
			// Failure bodies decode to an envelope carrying ErrorInfo; only the codes 200 and 400
			// get handlers in this class.
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// CancellationToken.None can never be cancelled, so a caller has no way to abort this
			// request once it is sent.
			var task = _API.SendPostRequestAsync("School/AddAdmin", "1.0", req, responseHandle, null, CancellationToken.None);
			// The send method's task is passed straight back, with no await or extra handling
			// added here.
			return task;
		}

		/// <summary>
		/// 添加友校
		/// </summary>
		public Task<APICommonResultWithExtraInfo> AddFriendSchoolAsync(APIAddFriendSchool req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// This uses the same two handlers as AddAdminAsync; only the route and the request
			// type differ.
			var task = _API.SendPostRequestAsync("School/AddFriendSchool", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 学校增加老师
		/// </summary>
		public Task<APICommonResultWithExtraInfo> AddTeacherAsync(APIAddTeacherToSchool req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// The request is posted under "School/AddTeacher"; the extension overloads below fill
			// it in three different ways.
			var task = _API.SendPostRequestAsync("School/AddTeacher", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 获取学校政策
		/// </summary>
		public Task<APICommonResultWithExtraInfo<APISchoolSettings>> GetPolicyAsync(APIGetSchoolPolicy req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			// The payload is APISchoolSettings, and the send call below names the same type,
			// keeping the 200 handler and the returned task's payload type in step.
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult<APISchoolSettings>>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			var task = _API.SendPostRequestAsync<APIGetSchoolPolicy, APISchoolSettings>("School/GetPolicy", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 获得学校的二维码链接
		/// </summary>
		public Task<APICommonResultWithExtraInfo<APIQRCodeLinkInfo>> GetQRCodeLinkAsync(long school_id)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult<APIQRCodeLinkInfo>>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// The id travels in the URL path rather than in a body, so 42 yields
			// "School/GetQRCodeLink/42". Null is passed where the POST methods pass their request
			// object.
			var task = _API.SendGetRequestAsync<APIQRCodeLinkInfo>($"School/GetQRCodeLink/{school_id}", "1.0", null, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 获取学校信息
		/// </summary>
		public Task<APICommonResultWithExtraInfo<global::AccessPoint.API.Models.APISchoolInfo>> GetSchoolInfoAsync(APIGetSchoolInfo req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult<global::AccessPoint.API.Models.APISchoolInfo>>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// The route is "School/GetInfo", and the generic arguments repeat the request and
			// payload types used in the handler above.
			var task = _API.SendPostRequestAsync<APIGetSchoolInfo, global::AccessPoint.API.Models.APISchoolInfo>("School/GetInfo", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 获取某学校的老师
		/// </summary>
		public Task<APICommonResultWithExtraInfo<APIUserInfoInSchool[]>> GetTeachersAsync(APIGetSchoolTeachers req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			// The payload here is an array, while QueryFriendSchoolsAsync uses a List. Each send
			// call's generic argument matches its own 200 handler.
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult<APIUserInfoInSchool[]>>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			var task = _API.SendPostRequestAsync<APIGetSchoolTeachers, APIUserInfoInSchool[]>("School/GetTeachers", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 查询某学校的友校列表
		/// </summary>
		public Task<APICommonResultWithExtraInfo<List<global::AccessPoint.API.Models.APISchoolInfo>>> QueryFriendSchoolsAsync(APIQueryFriendSchools req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult<List<global::AccessPoint.API.Models.APISchoolInfo>>>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// The returned list holds APISchoolInfo entries from the same global:: namespace that
			// GetSchoolInfoAsync uses.
			var task = _API.SendPostRequestAsync<APIQueryFriendSchools, List<global::AccessPoint.API.Models.APISchoolInfo>>("School/QueryFriendSchools", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 学校移除管理员
		/// </summary>
		public Task<APICommonResultWithExtraInfo> RemoveAdminAsync(APIRemoveSchoolAdmin req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// The admin is removed with a plain result; the success body carries no payload.
			var task = _API.SendPostRequestAsync("School/RemoveAdmin", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 学校移除下属班级
		/// </summary>
		public Task<APICommonResultWithExtraInfo> RemoveClassAsync(APIRemoveSchoolClass req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// This method has no extension overload, so callers must build APIRemoveSchoolClass
			// themselves.
			var task = _API.SendPostRequestAsync("School/RemoveClass", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 删除友校
		/// </summary>
		public Task<APICommonResultWithExtraInfo> RemoveFriendSchoolAsync(APIRemoveFriendSchool req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// This pairs with AddFriendSchoolAsync, using the same result and handler shapes on a
			// separate route.
			var task = _API.SendPostRequestAsync("School/RemoveFriendSchool", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 学校移除老师
		/// </summary>
		public Task<APICommonResultWithExtraInfo> RemoveTeacherAsync(APIRemoveSchoolTeacher req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			var task = _API.SendPostRequestAsync("School/RemoveTeacher", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 设置学校显示名称
		/// </summary>
		public Task<APICommonResultWithExtraInfo> SetDisplayNameAsync(APISetSchoolDisplayName req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// The display name goes in the request body, not in the route.
			var task = _API.SendPostRequestAsync("School/SetDisplayName", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 修改学校政策：加入聊天群必须为管理员
		/// </summary>
		public Task<APICommonResultWithExtraInfo> SetPolicy_JoinChatGroupAsAdminAsync(APISetSchoolPolicy_JoinChatGroupAsAdmin req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// The policy name is a path segment under "School/SetPolicy/", unlike the
			// single-segment routes elsewhere in this class.
			var task = _API.SendPostRequestAsync("School/SetPolicy/JoinChatGroupAsAdmin", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 设置学校存储选项
		/// </summary>
		public Task<APICommonResultWithExtraInfo> SetStoreOptionsAsync(APISetSchoolStoreOptions req)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// Store options are posted as a plain request; SetStoreVisibilityAsync fills
			// StoreOptions from an enum.
			var task = _API.SendPostRequestAsync("School/SetStoreOptions", "1.0", req, responseHandle, null, CancellationToken.None);
			return task;
		}

		/// <summary>
		/// 上传学校显示头像
		/// </summary>
		public Task<APICommonResultWithExtraInfo<global::AccessPoint.API.Models.APIAvatarInfo>> UploadAvatarAsync(APIUploadSchoolAvatar req, Stream fileStream, string filename)
		{
			var responseHandle = new Dictionary<int, Tuple<Type, Func<object, object>>>();
			responseHandle.AddTextHandler(200,
				x => _API.DeserializeJsonResponse<APICommonResult<global::AccessPoint.API.Models.APIAvatarInfo>>(x));
			responseHandle.AddTextHandler(400,
				x => _API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

			// Unlike the other methods, this sends multipart form data to the "Avatar/" route
			// rather than "School/". The stream and file name are forwarded as given, with no
			// check made here.
			var task = _API.SendMultipartFormRequestAsync<APIUploadSchoolAvatar, global::AccessPoint.API.Models.APIAvatarInfo>("Avatar/UploadSchoolAvatar", "1.0", req, fileStream, filename, responseHandle, null, CancellationToken.None);
			return task;
		}
	}

	/// <summary>
	/// Each overload packs its plain arguments into the matching request object and forwards to a
	/// SchoolAPI method; none of them validates its inputs.
	/// </summary>
	public static class SchoolAPIExtensions
	{
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo<global::AccessPoint.API.Models.APISchoolInfo>> GetSchoolInfoAsync(this SchoolAPI api, long schoolId)
		{
			// Only School_ID is set; any other request fields keep their defaults.
			return api.GetSchoolInfoAsync(new APIGetSchoolInfo { School_ID = schoolId });
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo<APIUserInfoInSchool[]>> GetTeachersAsync(this SchoolAPI api, long schoolId)
		{
			return api.GetTeachersAsync(new APIGetSchoolTeachers { School_ID = schoolId });
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo<APISchoolSettings>> GetPoliciesAsync(this SchoolAPI api, long schoolId)
		{
			// The plural name forwards to the singular GetPolicyAsync.
			return api.GetPolicyAsync(new APIGetSchoolPolicy { School_ID = schoolId });
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo<global::AccessPoint.API.Models.APIAvatarInfo>> UploadAvatarAsync(this SchoolAPI api, long schoolId, Stream fileStream, string filename)
		{
			// The school id goes into the form request, while the stream and file name pass
			// through unchanged.
			return api.UploadAvatarAsync(new APIUploadSchoolAvatar { School_ID = schoolId }, fileStream, filename);
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo> SetDisplayNameAsync(this SchoolAPI api, long schoolId, string name)
		{
			return api.SetDisplayNameAsync(new APISetSchoolDisplayName { School_ID = schoolId, DisplayName = name });
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo> SetEnrollmentPolicyAsync(this SchoolAPI api, long schoolId, bool isRestricted)
		{
			// isRestricted is sent as OnlyAdminCanJoinChatGroup, so true asks the server to let
			// only admins join the chat group.
			return api.SetPolicy_JoinChatGroupAsAdminAsync(new APISetSchoolPolicy_JoinChatGroupAsAdmin { School_ID = schoolId, OnlyAdminCanJoinChatGroup = isRestricted });
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo> SetStoreVisibilityAsync(this SchoolAPI api, long schoolId, Bellanex.Interfaces.StoreVisibility visibility)
		{
			// The enum is cast to byte for StoreOptions. If its underlying type is wider than
			// byte, the default unchecked cast keeps only the low 8 bits, so 256 would become 0.
			return api.SetStoreOptionsAsync(new APISetSchoolStoreOptions { School_ID = schoolId, StoreOptions = (byte)visibility });
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo> AddAdminAsync(this SchoolAPI api, long schoolId, long userId)
		{
			// The admin is identified by user id, and the request uses the underscore field
			// spelling.
			return api.AddAdminAsync(new APIAddSchoolAdmin { School_ID = schoolId, User_ID = userId });
		}

		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo> RemoveAdminAsync(this SchoolAPI api, long schoolId, long userId)
		{
			return api.RemoveAdminAsync(new APIRemoveSchoolAdmin { School_ID = schoolId, User_ID = userId });
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo> AddTeacherFromContactsAsync(this SchoolAPI api, long schoolId, long userId)
		{
			// This request type spells its fields SchoolID and UserID, without the underscore the
			// other requests use. Relationship is fixed to Contact.
			return api.AddTeacherAsync(new APIAddTeacherToSchool { SchoolID = schoolId, UserID = userId, Relationship = global::AccessPoint.API.Models.APIRelationshipVia.Contact });
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo> AddTeacherByMobileAsync(this SchoolAPI api, long schoolId, string mobileNumber, string displayName)
		{
			// UserID is left at its default. The mobile number goes in RelationshipViaStr and the
			// display name in RemarkName, with Relationship set to Phone.
			return api.AddTeacherAsync(new APIAddTeacherToSchool
			{
				SchoolID = schoolId,
				Relationship = global::AccessPoint.API.Models.APIRelationshipVia.Phone,
				RelationshipViaStr = mobileNumber,
				RemarkName = displayName
			});
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo> AddTeacherByRelationshipAsync(this SchoolAPI api, long schoolId, long userId, global::AccessPoint.API.Models.APIRelationshipVia relationship, long relationshipId)
		{
			// The caller picks the relationship kind, and relationshipId goes in the numeric
			// RelationshipVia rather than in the string field the mobile overload fills.
			return api.AddTeacherAsync(new APIAddTeacherToSchool
			{
				SchoolID = schoolId,
				UserID = userId,
				Relationship = relationship,
				RelationshipVia = relationshipId
			});
		}
		public static System.Threading.Tasks.Task<APICommonResultWithExtraInfo> RemoveTeacherAsync(this SchoolAPI api, long schoolId, long userId)
		{
			// The removal request uses School_ID and User_ID, unlike the add-teacher request type.
			return api.RemoveTeacherAsync(new APIRemoveSchoolTeacher { School_ID = schoolId, User_ID = userId });
		}
	}
}
