using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Polly;
using SQLite;

using Bellanex.AccessPoint.WebAPI;
using Bellanex.ChatClient.Database;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Bellanex.Models.Common;

using AccountPreferences = Bellanex.ChatClient.VM.AccountPreferences;
using SessionPreferences = Bellanex.ChatClient.VM.SessionPreferences;

namespace Bellanex.ChatClient
{
	public partial class ViewModelClient : IDisposable, IDYHCredentialProvider
	{
		public async Task DemoteGroupMember(long groupId, long userId)
		{
			await AccessPointClient.ChatGroup.ChangeUserPermissionAsync(new global::AccessPoint.API.V1.Models.APIChangeChatGroupUserPermission()
			{
				GroupID = groupId,
				UserID = userId,
				IsAdmin = false,
			});
			var m  = this.GetGroupMemberInfo(groupId, userId);
			if (m != null)
			{
				m.IsAdmin = false;
				_sqliteConnection.InsertOrReplace(m);
			}
		}

		public GroupMember GetGroupMemberInfo(long gid, long uid)
		{
			return _sqliteConnection.Find<GroupMember>(x => x.Gid == gid && x.Uid == uid);
		}

		public bool IsUserAdmin(long groupId, long userId)
		{
			var m = GetGroupMemberInfo(groupId, userId);
			return m?.IsAdmin == true;
		}

		public void SaveGroupMember(GroupMember mem)
		{
			this._sqliteConnection.InsertOrReplace(mem);
			this.FireEvent(ViewModelEventType.NameUpdate, null);
		}

		public List<GroupMember> GetGroupMembersInfo(long gid)
		{
			return this._sqliteConnection.Table<GroupMember>().Where(x => x.Gid == gid).ToList();
		}

		public void SetInGroupNickname(long groupId, string name)
		{
			WebApis.ChatGroupSetUserNickName(groupId, name, Uid, SessionKey);
			var member = GetGroupMemberInfo(groupId, Uid) ?? new GroupMember { Gid = groupId, Uid = Uid };
			member.Nickname = string.IsNullOrWhiteSpace(name) ? null : name;
			_sqliteConnection.InsertOrReplace(member);
			NewEvent?.Invoke(this, ViewModelEventType.NameUpdate, null);
		}

		public ChatGroupInfo ForceUpdateChatGroupZhihuiId(long groupid)
		{
			var o = WebApis.GetGroupChatInfo(groupid, Uid, _chatClient.SessionKey);
			if (o.ZhiHui_ID != null)
			{
				var info = SaveGroupChat(o);
				return info;
			}
			else
			{
				return null;
			}
		}

		public ChatGroupInfo ForceUpdateChatGroupInfo(long groupid)
		{
			try
			{
				// The group info is stored before the settings, because SaveGroupChat(gid,
				// settings) updates the stored row and inserts a bare one only when none exists
				// yet.
				var o = WebApis.GetGroupChatInfo(groupid, Uid, _chatClient.SessionKey);
				SaveGroupChat(o);
				var gsetting = WebApis.ChatGroupGetSetting(groupid, Uid, _chatClient.SessionKey);
				var info = SaveGroupChat(groupid, gsetting);
				if (info.ChatGroupType == ChatGroupType.ChatGroup_ZhiHui_Group)
				{
					// A zero id is treated the same as a missing one, so no announcement is
					// fetched for it.
					if (info.ZhihuiId == null || info.ZhihuiId.Value == 0)
					{
						// Runs in the background so the caller gets the group at once while the
						// ZhiHui id, which may not be assigned yet, is polled for separately.
						System.Threading.Tasks.Task.Run(async () =>
						{
							for (var i = 0; i < 10; ++i)
							{
								var updated = ForceUpdateChatGroupZhihuiId(groupid);
								if (updated?.ZhihuiId != null && updated.ZhihuiId.Value != 0)
								{
									FetchAnnouncement(updated.ZhihuiId.Value);
									break;
								}
								// Backoff grows linearly: the first retry follows with no wait,
								// then 200 ms, 400 ms and so on, up to 1800 ms before the tenth
								// and last attempt, about 9 s in total. If no id ever arrives, no
								// announcement is fetched.
								await Task.Delay(200 * i);
							}
						});
					}
					else
					{
						FetchAnnouncement(info.ZhihuiId.Value);
					}
				}
				return info;
			}
			catch (Exception ex)
			{
				Logger.Error($"ForceUpdateChatGroupInfo {groupid} exception {ex.Message} {ex.StackTrace}");
				throw;
			}
		}

		public void SaveGroupSafe(ChatGroupInfo gi)
		{
			try
			{
				this._sqliteConnection.Update(gi);
			}
			catch
			{

			}
		}

		public ChatGroupInfo FetchGroup(long gid, long timstamp)
		{
			var group = this._sqliteConnection.Find<ChatGroupInfo>(gid);
			// Version acts as a timestamp; a cached group at least as new as the requested time is
			// returned without any server call.
			if (group != null && group.Version >= timstamp)
			{
				return group;
			}
			// The member list is refreshed after the group row, and it is refreshed whenever the
			// group itself was refetched.
			var newg = this.ForceUpdateChatGroupInfo(gid);
			this.ForceUpdateChatMemberList(gid);
			return newg;
		}

		ChatGroupInfo SaveChatGroupInfoForRemovedGroup(long gid, 
			global::AccessPoint.API.Models.APIGroupInfoSnapshot ginfo, long ts)
		{
			bool isNew = false;
			var cgi = this._sqliteConnection.Find<ChatGroupInfo>(gid);
			if(cgi == null)
			{
				// A new row takes ts as its Version; an existing row keeps its old Version even
				// when updated.
				cgi = new ChatGroupInfo() { GID = gid, Version = ts};
				isNew = true;
			}
			else if(cgi.Version >= ts)
			{
				return cgi;
			}
			cgi.Avatar = ginfo.AvatarUri;
			cgi.ChatGroupType = (ChatGroupType)ginfo.ChatGroupType;
			cgi.OriginalName = ginfo.DisplayName;
			cgi.Status = ChatGroupStatus.Removed;
			if (isNew)
			{
				this._sqliteConnection.Insert(cgi);
			}
			else
			{
				this._sqliteConnection.Update(cgi);
			}
			return cgi;
		}

		ChatGroupInfo SaveGroupChat(long gid, global::AccessPoint.API.Models.APIGroupChatSettings gsetting)
		{
			bool isnew = false;
			var g = _sqliteConnection.Find<ChatGroupInfo>(gid);
			if (g == null)
			{
				g = new ChatGroupInfo { GID = gid };
				isnew = true;
			}
			g.IsMessagingRestricted = gsetting.RejectButAdmin;
			g.IsGroupPushDisabled = gsetting.MuteButAdmin;
			g.AddUserPolicy = gsetting.AddUserPolicy;
			g.AreMembersInvisible = gsetting.MemberInvisible;
			// IsFriendingRestricted is the CouldNotViewMemberInfo the client sends: the negation.
			g.IsFriendingRestricted = !gsetting.CouldViewMemberInfo;
			// With one mute window its own end is used; with two or more, the window runs from the
			// first start to the second end, and any further entries are ignored. An empty or null
			// list leaves the stored times unchanged.
			if (gsetting.MuteUtcTime != null && gsetting.MuteUtcTime.Count > 0)
			{
				g.GroupPushDisabledStartAt = gsetting.MuteUtcTime[0].FromMillisecond;
				g.GroupPushDisabledEndAt = gsetting.MuteUtcTime.Count == 1
				? gsetting.MuteUtcTime[0].ToMillisecond : gsetting.MuteUtcTime[1].ToMillisecond;
			}
			if (isnew)
			{
				_sqliteConnection.Insert(g);
			}
			else
			{
				_sqliteConnection.Update(g);
			}
			return g;
		}

		public ChatGroupInfo CreateGeneralGroup(string name, List<global::AccessPoint.API.Models.APICreateGroupChatItem> members)
		{
			var resp = WebApis.GroupChatCreate(name, members, ChatGroupType.ChatGroup_Public, 0, Uid, SessionKey);
			// FILETIME of the current UTC time, so the new group is always fetched from the server
			// unless a cached row has an even later Version.
			var g = this.FetchGroup(resp, DateTime.Now.ToUniversalTime().ToFileTime());
			return g;
		}

		void UpdateChatMemberList(long gid, long requestTime)
		{
			var g = this._sqliteConnection.Find<ChatGroupInfo>(gid);
			// The server is skipped only when the group is up to date and at least one member is
			// cached; an empty member list always triggers a refetch.
			if (g != null && g.Version >= requestTime)
			{
				var mems = this.GetGroupMembersInfo(gid);
				if (mems != null && mems.Count != 0)
				{
					return;
				}
			}
			this.ForceUpdateChatMemberList(gid);
		}

		public void ForceUpdateChatMemberList(long gid)
		{
			var members = WebApis.GetChatGroupUsersInfo(gid, Uid, _chatClient.SessionKey);
			this.SaveChatGroupUserList(members);
			this.SaveGroupChatMembers(gid, members);
		}

		void SaveChatGroupUserList(List<global::AccessPoint.API.Models.APIUserInfo> users)
		{
			foreach (var i in users)
			{
				try
				{
					var u = UserInfo.FromWebResponse(i);
					this._sqliteConnection.InsertOrReplace(u);
				}
				catch (Exception ex)
				{
					Logger.Error(ex);
				}
			}
		}

		public async Task AddGroupMembers(long groupId, List<global::AccessPoint.API.V1.Models.APIAddUserToChatGroup> members)
		{
			foreach (var i in members)
			{
				i.GroupID = groupId;
			}
			var e = await AddGroupMembers(members.ToArray());
			// The cache is refreshed before any failure is rethrown, so members that were added
			// successfully still show up.
			UpdateChatMemberList(groupId, DateTime.UtcNow.ToFileTime());
			if (e != null)
			{
				throw e;
			}
		}

		/// <summary>
		/// Every request is attempted even after failures. Errors are gathered in request order,
		/// API errors by their message and others by their innermost exception. Returns null when
		/// all succeed and never throws for a per-request failure.
		/// </summary>
		public async Task<Exception> AddGroupMembers(params global::AccessPoint.API.V1.Models.APIAddUserToChatGroup[] requests)
		{
			var exceptions = new Exception[requests.Length];
			for(int i = 0; i < requests.Length; ++i)
			{
				var request = requests[i];
				try
				{
					await AccessPointClient.ChatGroup.AddUserAsync(request);
				}
				catch (APICommonException ace)
				{
					exceptions[i] = new Exception(ace.ErrorInfo.Message);
				}
				catch (Exception ex)
				{
					while(ex.InnerException != null) {
						ex = ex.InnerException;
					}
					exceptions[i] = ex;
				}
			}
			var ee = exceptions.Where(x => x != null).ToList();
			if(ee.Count != 0)
			{
				return new AggregateException(ee);
			}
			return null;
		}

		public void RemoveGroupMembers(long groupId, params long[] memberIds)
		{
			var es = new Exception[memberIds.Length];
			for(int i = 0; i < memberIds.Length; ++i)
			{
				var mid = memberIds[i];
				try
				{
					WebApis.ChatGroupRemoveUser(groupId, mid, Uid, SessionKey);
					// A member is dropped locally only after the server call for that member
					// succeeds; failures are collected and thrown together at the end.
					this.RemoveGroupMember(groupId, mid);
				}
				catch (Exception ex)
				{
					while(ex.InnerException != null)
					{
						ex = ex.InnerException;
					}
					es[i] = ex;
				}
			}
			var ee = es.Where(x => x != null).ToList();
			if (ee.Count != 0)
			{
				throw new AggregateException(ee);
			}
		}

		public void RemoveGroupMember(long groupId, params long[] users)
		{
			foreach(var id in users)
			{
				this._sqliteConnection.Delete<GroupMember>(x => x.Gid == groupId && x.Uid == id);
			}
		}

		public void ToggleSenderNames(long groupId, bool showSenders = true)
		{
			WebApis.UserFigureSetUserShowDisplayName(groupId, UidType.GroupChat, (byte)(showSenders ? 1 : 0), Uid, SessionKey);
			// Existing name and mute preferences are carried over, and only ShowFrom changes.
			var p = this.GetSessionPreferences(UidType.GroupChat, groupId);
			if (p == null)
			{
				this._sqliteConnection.InsertOrReplace(new SessionPreferences
				{
					SessionType = UidType.GroupChat,
					SessionId = groupId,
					PreferredName = null,
					IsMuted = false,
					ShowFrom = showSenders
				});
			}
			else
			{
				this._sqliteConnection.InsertOrReplace(new SessionPreferences
				{
					SessionType = UidType.GroupChat,
					SessionId = groupId,
					PreferredName = p.PreferredName,
					IsMuted = p.IsMuted,
					ShowFrom = showSenders
				});
			}
		}

		public async Task<ChatGroupInfo> UpdateGroupCache(long groupId, bool updateReferences = true, CancellationToken cancellation = default)
		{
			var response = (await AccessPointClient.ChatGroup.GetInfoAsync(new global::AccessPoint.API.V1.Models.APIGetChatGroupInfo { GroupID = groupId }).ConfigureAwait(false)).Result;
			cancellation.ThrowIfCancellationRequested();

			var membersResponse = WebApis.GetChatGroupUsersInfo(groupId, Uid, SessionKey);
			cancellation.ThrowIfCancellationRequested();

			var groupInfo = ChatGroupInfo.FromWebResponse(response);

			// Each retry reruns the whole block, so all writes use InsertOrReplace to stay
			// repeatable.
			Policy.Handle<SQLiteException>().Retry(3).Execute(() =>
			{
				_sqliteConnection.InsertOrReplace(groupInfo);

				foreach (var memberResponse in membersResponse)
				{
					var member = UserInfo.FromWebResponse(memberResponse);
					_sqliteConnection.InsertOrReplace(member);
					var groupMember = new GroupMember
					{
						Uid = memberResponse.Uid,
						Gid = groupId,
						Nickname = memberResponse.NickNameInGroupChat,
						IsAdmin = memberResponse.IsAdmin == 1,
					};
					_sqliteConnection.InsertOrReplace(groupMember);
				}
			});
			cancellation.ThrowIfCancellationRequested();

			if (updateReferences)
			{
				// References are fetched with updateReferences false, so group, ZhiHui and school
				// updates never recurse back into each other.
				await Task.WhenAll(
					groupInfo.ZhihuiId != null ? UpdateZhihuiCache(groupInfo.ZhihuiId.Value, false, cancellation) : Task.CompletedTask,
					groupInfo.School_ID != null ? UpdateSchoolCache(groupInfo.School_ID.Value, false, cancellation) : Task.CompletedTask).ConfigureAwait(false);
			}

			return groupInfo;
		}

		public async Task<ZhihuiInfo> UpdateZhihuiCache(long zhihuiId, bool updateReferences = true, CancellationToken cancellation = default)
		{
			var response = WebApis.GetNotification(new global::AccessPoint.API.Models.APIGetNotification
			{
				ID = zhihuiId,
			}, Uid, SessionKey);
			cancellation.ThrowIfCancellationRequested();

			var notification = ZhihuiInfo.FromWebResponse(response);

			Policy.Handle<SQLiteException>().Retry(3).Execute(() => _sqliteConnection.InsertOrReplace(notification));
			cancellation.ThrowIfCancellationRequested();

			if (updateReferences)
			{
				// Passes false so the group update does not call back into this notice.
				await UpdateGroupCache(notification.ChatId, false, cancellation).ConfigureAwait(false);
			}

			return notification;
		}

		/// <param name="schoolId">The school to fetch.</param>
		/// <param name="updateReferences">If true, the groups and roster will also be updated.</param>
		public async Task<School> UpdateSchoolCache(long schoolId, bool updateReferences = true, CancellationToken cancellation = default)
		{
			var response = (await AccessPointClient.School.GetSchoolInfoAsync(new global::AccessPoint.API.V1.Models.APIGetSchoolInfo { School_ID = schoolId }).ConfigureAwait(false)).Result;
			cancellation.ThrowIfCancellationRequested();

			School school = null;
			Policy.Handle<SQLiteException>().Retry(3).Execute(() =>
			{
				// Looked up by the id the server returns but created with the requested one. New
				// schools default to the Teacher role.
				school = _sqliteConnection.Find<School>(response.School_ID) ?? new School { SchooldID = schoolId, Roles = UserRoleInSchool.Teacher };
				school.DisplayName = response.DisplayName;
				school.Avatar = response.Avatar;
				_sqliteConnection.InsertOrReplace(school);
			});

			// Falls back to an unsaved object built from the response if the stored one could not
			// be read.
			if (school == null)
			{
				school = new School { SchooldID = schoolId, DisplayName = response.DisplayName, Avatar = response.Avatar, Roles = UserRoleInSchool.Teacher };
			}

			if (!updateReferences)
			{
				return school;
			}

			await UpdateSchoolRosterCache(schoolId, cancellation).ConfigureAwait(false);
			await UpdateSchoolGroupsCache(schoolId, cancellation).ConfigureAwait(false);
			return school;
		}

		public async Task UpdateSchoolRosterCache(long schoolId, CancellationToken cancellation = default)
		{
			var response = (await AccessPointClient.School.GetTeachersAsync(new global::AccessPoint.API.V1.Models.APIGetSchoolTeachers { School_ID = schoolId })
				.ConfigureAwait(false)).Result;
			cancellation.ThrowIfCancellationRequested();

			foreach (var responseTeacher in response)
			{
				var teacher = UserInfo.FromWebResponse(responseTeacher, schoolId);

				_sqliteConnection.InsertOrReplace(teacher);
			}
		}

		public async Task UpdateSchoolGroupsCache(long schoolId, CancellationToken cancellation = default)
		{
			var response = WebApis.GetClassList(schoolId, Uid, SessionKey);
			cancellation.ThrowIfCancellationRequested();

			// The group updates run concurrently and are all awaited, so this method returns only
			// after they finish and their exceptions reach the caller.
			await Task.WhenAll(response.Select(
				@class => UpdateGroupCache(@class.GroupChatID, false, cancellation))).ConfigureAwait(false);
		}

		/// <summary>The row FetchUserInfo stored for this account, or Default while there is none.</summary>
		public AccountPreferences GetMyAccountPreferences()
		{
			var uid = Uid;
			return _sqliteConnection.Table<AccountPreferences>().FirstOrDefault(x => x.UserId == uid)
				?? new AccountPreferences
				{
					UserId = uid,
					StoreVisibility = StoreVisibility.Default,
				};
		}

		public StoreVisibility GetGlobalStoreVisibility()
		{
			return GetMyAccountPreferences().StoreVisibility;
		}

		public async Task<School> SetSchoolStoreVisibility(long schoolId, StoreVisibility value)
		{
			await AccessPointClient.School.SetStoreVisibilityAsync(schoolId, value).ConfigureAwait(false);

			var data = Policy.Handle<SQLiteException>().Retry(3)
				.Execute(() =>
				{
					// Throws if the school is not cached locally, after the server has already
					// been changed.
					var school = _sqliteConnection.Find<School>(schoolId);
					school.StoreVisibility = value;
					_sqliteConnection.Update(school);
					return school;
				});
			StoreVisibilityChanged?.Invoke(this, EventArgs.Empty);
			return data;
		}

		public async Task UpdateUserProfileForContact(long userId, long messageId, bool unfriend = false)
		{
			var userProfile = await Policy
				.Handle<ChatClientException>().RetryAsync(3)
				.ExecuteAsync(async () =>
				{
					// Each attempt gets its own 10 s timeout; a ChatClientException is retried up
					// to 3 times.
					var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(10));
					var ret = await AccessPointClient.User.GetProfileAsync(new global::AccessPoint.API.V1.Models.APIGetUserProfile { Uid = userId }, cancellation.Token);
					return UserInfo.FromWebResponse(ret.Result);
				}).ConfigureAwait(false);
			// When unfriend is set, the profile is still refreshed but no contact row is written.
			var contact = !unfriend ? new ContactItem { Uid = userProfile.Uid } : null;

			await Policy.Handle<SQLiteException>().RetryAsync(3)
				.ExecuteAsync(() =>
				{
					_sqliteConnection.InsertOrReplace(userProfile);
					if (contact != null)
					{
						_sqliteConnection.InsertOrReplace(contact);
					}
					return Task.CompletedTask;
				})
				.ConfigureAwait(false);
		}

		public async Task AddUserProfileToContacts(long userId, long messageId)
		{
			var data = Policy.Handle<SQLiteException>().Retry(3)
				.Execute(() =>
				{
					var userProfile = _sqliteConnection.Find<UserInfo>(userId);
					return userProfile;
				});
			if (data == null)
			{
				await UpdateUserProfileForContact(userId, messageId).ConfigureAwait(false);
				data = _sqliteConnection.Find<UserInfo>(userId);
				NewContactAdded?.Invoke(this, new ContactUpdatedEventArgs(data));
			}
			else
			{
				var contact = new ContactItem { Uid = data.Uid };
				Policy.Handle<SQLiteException>().Retry(3).Execute(() => _sqliteConnection.InsertOrReplace(contact));
				NewContactAdded?.Invoke(this, new ContactUpdatedEventArgs(data));
			}
		}

		public async Task CheckForContactsUpdate()
		{
			var now = DateTime.Now;
			var lastUpdate = Policy.Handle<SQLiteException>().Retry(3)
				.Execute(() => DateTime.FromFileTimeUtc(
					_sqliteConnection.Get<DatabaseProperties>(SQLiteNetExtensions.GetUserVersion(_sqliteConnection)).Contacts).ToLocalTime());
			// Contacts are refreshed at most once every 7 days, based on the stored FILETIME of
			// the last update.
			if (now - lastUpdate < TimeSpan.FromDays(7))
			{
				return;
			}
			UpdateContactsListStatus(now.ToFileTimeUtc());
		}

		public async Task<bool> UpdateSchoolsCache()
		{
			List<School> schools;
			DatabaseProperties databaseInfo;
			try
			{
				databaseInfo = _sqliteConnection.Find<DatabaseProperties>(SQLiteNetExtensions.GetUserVersion(_sqliteConnection));
				// The Schools field holds the time of the last refresh; the list is refetched
				// whenever that time is earlier than now.
				if (databaseInfo.Schools >= DateTimeOffset.Now.ToFileTime())
				{
					return true;
				}
			}
			catch
			{
				return false;
			}

			List<global::AccessPoint.API.Models.APISchool> basicSchools;
			try
			{
				basicSchools = WebApis.GetSchoolList(Uid, SessionKey);
				schools = new List<School>(basicSchools.Count);
			}
			catch
			{
				return false;
			}

			foreach (var basicSchool in basicSchools)
			{
				try
				{
					var schoolsInfo = await AccessPointClient.School.GetSchoolInfoAsync(basicSchool.SchoolID).ConfigureAwait(false);
					// Throwing here sends the school to the catch below, so a school whose details
					// fail is left out rather than failing the whole refresh.
					if (!schoolsInfo.Success || schoolsInfo.Result == null)
					{
						throw new InvalidOperationException();
					}
					schools.Add(new School
					{
						SchooldID = basicSchool.SchoolID,
						DisplayName = schoolsInfo.Result.DisplayName ?? basicSchool.DisplayName,
						Avatar = schoolsInfo.Result.Avatar,
						Roles = basicSchool.Roles,
					});
				}
				catch
				{
					continue;
				}
			}

			try
			{
				// An empty result leaves the stored schools untouched instead of wiping them.
				// Otherwise they are deleted and reinserted in one transaction, so readers never
				// see a partial list.
				if (schools.Count != 0)
				{
					_sqliteConnection.RunInTransaction(() =>
					{
						_sqliteConnection.DeleteAll<School>();
						_sqliteConnection.InsertAll(schools, true);
					});
				}
			}
			catch
			{
				return false;
			}

			// Failures in the event or the timestamp write are ignored; the next call just
			// refetches.
			try
			{
				FireEvent(ViewModelEventType.SchoolListUpdate, schools);
				databaseInfo.Schools = DateTimeOffset.Now.ToFileTime();
				_sqliteConnection.Update(databaseInfo);
			}
			catch
			{
			}
			return true;
		}

		public async Task<global::AccessPoint.API.V1.Models.APIUserInfoInSchool[]> GetSchoolTeachers(long id)
		{
			try
			{
				var r = (await AccessPointClient.School.GetTeachersAsync(id).ConfigureAwait(false));
				if (!r.Success)
				{
					throw new ChatClientException("无法获取学校教师列表");
				}
				// Writes run in parallel on one shared connection.
				Parallel.ForEach(r.Result, teacher =>
				{
					_sqliteConnection.InsertOrReplace(new UserInfo
					{
						Uid = teacher.Uid,
						Name = teacher.Name,
						OriginalDisplayName = teacher.DisplayName,
						AvatarUri = teacher.AvatarUri,
						RouteBy = id
					});
				});
				return r.Result;
			}
			catch (APICommonException ex)
			{
				// Rethrows an API error as a ChatClientException; the return after it exists only
				// to satisfy the compiler.
				Pitcher.ThrowChatClientException(ex);
				return null;
			}
		}

		public void UpdateSchool(School school)
		{
			_sqliteConnection.Update(school);
		}
	}
}
