/*
 * Produces shareable QR link data for the current user and for groups, and resolves scanned links
 * back into user, group or school records. The usual path runs like this: DecodeLink checks the
 * link format locally, then asks the server for the link's payload and deserializes it into an
 * IAppLink. BarcodeLinkToUidType picks the kind of record. BarcodeLinkToUserInfo,
 * BarcodeLinkToGroupInfo or BarcodeLinkToSchool then build the record, caching users and groups
 * only when they are not cached already. JoinGroupByBarcode takes the link ID that DecodeLink
 * returned. API errors are turned into ChatClientException through ThrowChatClientException, and
 * other exceptions become a generic ChatClientException.
 */
using AccessPointCommon.Enums;
using AccessPointCommon.Models;
using Bellanex.ChatClient.VM;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.AppLink;
using Bellanex.Chat.Common.InterprocessCommunication;
using Bellanex.Models.Common;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Bellanex.Interfaces;
using System.Security.Cryptography;
using Bellanex.ChatClient.Global;
using AccessPoint.API.Models;
using AccessPoint.API;
using AccessPointInterface;

namespace Bellanex.ChatClient
{
    public partial class ViewModelClient
    {
        public async Task<(string QRCodeData, DateTime ExpireTime)> GenerateUserBarcode()
        {
            try
            {
                // ExpireTime is a UTC Windows file time. It is converted to local time for
                // display.
                var appLinkData = await AccessPointClient.User.GetQRCodeLink().ConfigureAwait(false);
                // This exception is thrown inside the try, so the bare catch below catches it and
                // throws a new ChatClientException with the same message.
                if (appLinkData.Result == null) throw new ChatClientException("生成二维码时遇到未知问题");

                return (appLinkData.Result.AppLink, DateTime.FromFileTimeUtc(appLinkData.Result.ExpireTime).ToLocalTime());


            }
            catch (APICommonException ex)
            {
                ex.ThrowChatClientException();
            }
            catch
            {
                throw new ChatClientException("生成二维码时遇到未知问题");
            }
            // Reached only if ThrowChatClientException returns instead of throwing. The caller
            // then gets a null link and the current time.
            return (null, DateTime.Now);
        }
        public async Task<(string QRCodeData, DateTime ExpireTime)> GenerateGroupBarcode(long id)
        {
            try
            {
                // Same flow as GenerateUserBarcode, but the link is created for the group with the
                // given id.
                var appLinkData = await AccessPointClient.ChatGroup.GetQRCodeLink(id).ConfigureAwait(false);
                if (appLinkData.Result == null) throw new ChatClientException("生成二维码时遇到未知问题");

                return (appLinkData.Result.AppLink, DateTime.FromFileTimeUtc(appLinkData.Result.ExpireTime).ToLocalTime());


            }
            catch (APICommonException ex)
            {
                ex.ThrowChatClientException();
            }
            catch
            {
                throw new ChatClientException("生成二维码时遇到未知问题");
            }
            return (null, DateTime.Now);
        }

        public async Task<(string linkID, IAppLink decodedLink)> DecodeLink(Uri link)
        {
            // The link is parsed locally first, so links in a foreign format are rejected before
            // any network request.
            var info = AppLinkParser.Parse(link.ToString());
            if (info == null || !info.IsValid())
            {
                throw new ChatClientException("此二维码未使用道业惑支持的格式。请检查其是否为道业惑二维码，或更新道业惑版本。");
            }
            try
            {
                var response = await AccessPointClient.User.GetAppLinkData(new global::AccessPoint.API.V1.Models.APIGetAppLinkData
                {
                    LinkID = info.LinkID,
                    Prefix = info.Prefix,
                    Level = 3
                }).ConfigureAwait(false);
                if (response.Result == null) throw new ChatClientException("解析二维码时遇到未知问题。");
                // The server's payload is deserialized into a concrete IAppLink subtype, whose
                // Type string the BarcodeLinkTo* methods switch on.
                var decodedData = new AppLinkSerializer().Deserialize(response.Result);
                if (decodedData == null) throw new ChatClientException("解析二维码时遇到未知问题。");

                // The LinkID is returned along with the decoded data because JoinGroupByBarcode
                // needs it to prove the invitation.
                return (info.LinkID, decodedData);
            }
            catch (APICommonException ex)
            {
                ex.ThrowChatClientException();
            }
            catch (Exception ex)
            {
                // Unexpected failures are logged with their details but reach the caller only as a
                // generic message.
                Logger.Error(ex);
                throw new ChatClientException("解析二维码时遇到未知问题。");
            }
            return (null, null);
        }
        /// <summary>
        /// Matches by case-insensitive prefix, so versioned types map by their family. For example,
        /// "UserInfo_V2" gives User, "ChatGroupInfo_V1" gives GroupChat, "SchoolInfo_V1" gives
        /// School, and anything else gives None.
        /// </summary>
        public static UidType BarcodeLinkToUidType(IAppLink link)
        {
            if (link.Type.StartsWith("User", StringComparison.OrdinalIgnoreCase))
            {
                return UidType.User;
            }
            else if (link.Type.StartsWith("ChatGroup", StringComparison.OrdinalIgnoreCase))
            {
                return UidType.GroupChat;
            }
            else if (link.Type.StartsWith("School", StringComparison.OrdinalIgnoreCase))
            {
                return UidType.School;
            }
            return UidType.None;
        }
        public UserInfo BarcodeLinkToUserInfo(IAppLink link)
        {
            // V1 links carry only a user name and are resolved through a server search. V2 links
            // carry enough data to build the record locally.
            switch (link.Type)
            {
                case "UserInfo_V1":
                    {
                        if (!(link is AppLink_UserInfo_V1 u1)) throw new ChatClientException("此道业惑二维码对应的用户不存在。");
                        else
                        {
                            // The search must return exactly one user. Zero matches and several
                            // matches both throw the same "user does not exist" exception.
                            var result = SearchForUsers(u1.UserName, -1L);
                            if (result.Count != 1)
                            {
                                throw new ChatClientException("此道业惑二维码对应的用户不存在。");
                            }
                            return UserInfo.FromWebResponse(result[0]);
                        }
                    }
                case "UserInfo_V2":
                    {
                        if (!(link is AppLink_UserInfo_V2 u2)) throw new ChatClientException("此道业惑二维码对应的用户不存在。");
                        else
                        {
                            // The record is built from the link whether or not the cache write
                            // succeeds.
                            var localUserInfo = UserInfo.FromAppLink(u2);

                            try
                            {
                                if (GetUserInfoFromLocalCache(u2.User_ID) == null)
                                {
                                    // Insert runs only when no cached row exists, so a user
                                    // already cached keeps its stored data. Cache errors are only
                                    // logged.
                                    _sqliteConnection.Insert(localUserInfo);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex, "Cannot save Group info to cache during barcode parsing.");
                            }

                            return localUserInfo;
                        }
                    }

            }
            // Link types that are neither user version fall through to this exception.
            throw new ChatClientException("此道业惑二维码对应的用户不存在。");

        }
        public (ChatGroupInfo ChatGroup, School School) BarcodeLinkToGroupInfo(IAppLink link)
        {
            // Both group versions cache the group only if it is absent, and they return the record
            // built from the link even when caching fails. Only V2 can carry a school.
            switch (link.Type)
            {
                case "ChatGroupInfo_V1":
                    {
                        if (!(link is AppLink_ChatGroupInfo_V1 u1)) throw new ChatClientException("此道业惑二维码对应的群聊不存在。");
                        else
                        {
                            var localInfo = ChatGroupInfo.FromAppLink(u1);

                            try
                            {
                                if (GetChatGroupInfoFromLocalCache(u1.Chat_Group_ID) == null)
                                {
                                    _sqliteConnection.Insert(localInfo);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex, "Cannot save Group info to cache during barcode parsing.");
                            }

                            return (localInfo, null);
                        }
                    }
                case "ChatGroupInfo_V2":
                    {
                        if (!(link is AppLink_ChatGroupInfo_V2 u2)) throw new ChatClientException("此道业惑二维码对应的群聊不存在。");
                        else
                        {
                            var localInfo = ChatGroupInfo.FromAppLink(u2);

                            try
                            {
                                if (GetChatGroupInfoFromLocalCache(u2.Chat_Group_ID) == null)
                                {
                                    _sqliteConnection.Insert(localInfo);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex, "Cannot save Group info to cache during barcode parsing.");
                            }

                            School localSchool = null;
                            // A school is built and cached only when the link carries a School_ID.
                            // Otherwise the tuple's School part is null.
                            if (u2.School_ID != null)
                            {
                                localSchool = School.FromAppLink(u2);
                                try
                                {
                                    // The school lookup and insert are guarded separately, so a
                                    // school cache failure does not affect the group result.
                                    if (GetSchool(u2.School_ID.Value) == null)
                                    {
                                        _sqliteConnection.Insert(localSchool);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex, "Cannot save School info to cache during barcode parsing.");
                                }
                            }

                            return (localInfo, localSchool);
                        }
                    }
            }
            throw new ChatClientException("此道业惑二维码对应的群聊不存在。");

        }

        public School BarcodeLinkToSchool(IAppLink link)
        {
            // Only SchoolInfo_V1 is recognised. Any other type returns null instead of throwing,
            // unlike the user and group methods.
            switch (link.Type)
            {
                case "SchoolInfo_V1":
                    {
                        return School.FromAppLink(link as AppLink_SchoolInfo_V1);
                    }
            }
            return null;
        }

        public async Task<ChatGroupInfo> JoinGroupByBarcode(long groupId, string linkId)
        {
            // A cached group with status OK means you are already a member, so it is returned with
            // no server call.
            var localInfo = GetChatGroupInfoFromLocalCache(groupId);
            if (localInfo != null && localInfo.Status == ChatGroupStatus.OK) return localInfo;

            try
            {
                // linkId is the value DecodeLink returned for the scanned code.
                var result = await AccessPointClient.ChatGroup.JoinGroupByAppLinkAsync(new global::AccessPoint.API.V1.Models.APIJoinGroupByAppLink
                {
                    ChatGroupID = groupId,
                    LinkID = linkId
                }).ConfigureAwait(false);
                if (!result.Success)
                {
                    throw new ChatClientException("群聊不存在或无法加入。");
                }
                //在本地，更新 ChatGroupInfo 的 Status 为 OK
                _sqliteConnection.RunInTransaction(() =>
                {
                    // Find returns null when the group is not cached, and then there is no local
                    // record to update.
                    var chatgroup = _sqliteConnection.Find<ChatGroupInfo>(groupId);
                    if (chatgroup == null) return;
                    chatgroup.Status = ChatGroupStatus.OK;
                    _sqliteConnection.Update(chatgroup);
                });

                // The returned record is built from the server result, not from the cache row, and
                // sets only the ID, name, avatar and status.
                return new ChatGroupInfo()
                {
                    GID = result.Result.GID,
                    OriginalName = result.Result.Name,
                    Avatar = result.Result.Avatar,
                    Status = ChatGroupStatus.OK
                };
            }
            catch (APICommonException e)
            {
                e.ThrowChatClientException();
            }
            catch (Exception e)
            {
                Logger.Error(e);
                throw new ChatClientException("群聊不存在或无法加入。");
            }
            // Reached only if ThrowChatClientException returns without throwing.
            return null;
        }
    }
}
