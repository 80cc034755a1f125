/*
 * Keeps announcement reads, acknowledgements and per-user response statuses in step between the
 * notification web API and the local SQLite cache, where each response row is keyed by
 * announcement and user. Reads of your own response (GetSelfResponse) look only at the cache, so
 * they show whatever the last refresh, fetch, mark or acknowledge wrote. FetchAnnouncement looks
 * in the cache first. On a miss it downloads the announcement, stores it, adds a home-page entry
 * and records your own status. PostAnnouncement sends a new announcement and then loads it back
 * through FetchAnnouncement using the ID the server returns.
 */
using Bellanex.ChatClient.VM;
using Bellanex.Chat.Common.Protocol;
using Bellanex.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Bellanex.AccessPoint.WebAPI;
using AccessPointCommon.Enums;
using System.Collections.Concurrent;
using Bellanex.Models.Common;
using Bellanex.AppLink;
using AccessPointCommon.Models;
using System.Security.Cryptography;
using AccessPoint.API;
using Newtonsoft.Json;
using AccessPoint.API.Models;

namespace Bellanex.ChatClient
{
    partial class ViewModelClient
    {
        public List<AnnouncementUserResponse> GetAnnouncementResponses(long announcementId)
        {
            // A null UserStatus list makes the method return null rather than an empty list, so
            // callers must check for null.
            var log = WebApis.GetNotificationStatus(announcementId, Uid, SessionKey);
            if (log.UserStatus != null)
            {
                // Your own row is written to the cache as a side effect, which keeps later
                // GetSelfResponse calls up to date. A missing UpdateTime is stored as -1L.
                var self = log.UserStatus.FirstOrDefault(x => x.User_ID == Uid);
                if (self != null)
                {
                    _sqliteConnection.InsertOrReplace(new AnnouncementUserResponse()
                    {
                        AnnouncementId = announcementId,
                        UserId = Uid,
                        ResponseType = (ResponseType)self.Status,
                        LastUpdated = self.UpdateTime ?? -1L
                    });
                }
                // Ordered ascending by the numeric value of ResponseType, so responses of the same
                // kind sit next to each other.
                return log.UserStatus.Select(x => new AnnouncementUserResponse()
                {
                    AnnouncementId = announcementId,
                    UserId = x.User_ID,
                    ResponseType = (ResponseType)x.Status,
                    LastUpdated = x.UpdateTime ?? -1L
                }).OrderBy(x => x.ResponseType).ToList();
            }
            return null;
        }
        public ResponseType GetSelfResponse(long announcementId)
        {
            // Only the local cache is read. ResponseType.None means no row exists for this
            // announcement and user.
            var self = _sqliteConnection.Find<AnnouncementUserResponse>(x => x.AnnouncementId == announcementId && x.UserId == Uid);
            if (self != null)
            {
                return self.ResponseType;
            }
            return ResponseType.None;
        }
        public void MarkAnnouncementRead(long announcementId)
        {
            // The server is updated before the cache. If the web call throws, no local row is
            // written. LastUpdated is left unset here, unlike rows built from server status.
            WebApis.UpdateNotificationStatus(announcementId, (int)ResponseType.Read, Uid, SessionKey);
            _sqliteConnection.InsertOrReplace(new AnnouncementUserResponse() { AnnouncementId = announcementId, UserId = Uid, ResponseType = ResponseType.Read });
        }
        public void AcknowledgeAnnouncement(long announcementId)
        {
            WebApis.UpdateNotificationStatus(announcementId, (int)ResponseType.Acknowledged, Uid, SessionKey);
            _sqliteConnection.InsertOrReplace(new AnnouncementUserResponse() { AnnouncementId = announcementId, UserId = Uid, ResponseType = ResponseType.Acknowledged });
        }
        public void ToggleAnnouncementVisibility(long announcementId, bool isVisible)
        {
            // Any exception from the lookup or the write is swallowed, so the call never reports a
            // failure to its caller.
            try
            {
                var existing = GetAnnouncementById(announcementId);
                // Visibility is stored as an integer flag: 1 when visible, 0 when hidden.
                existing.Expand = isVisible ? 1 : 0;
                _sqliteConnection.InsertOrReplace(existing);
            }
            catch { }
        }
        public ZhihuiInfo FetchAnnouncement(long announcementId)
        {
            try
            {
                // A cache hit returns at once and does not refresh the cached response status.
                var local = _sqliteConnection.Find<ZhihuiInfo>(announcementId);
                if (local == null)
                {
                    var announcement = ZhihuiInfo.FromWebResponse(WebApis.GetNotification(announcementId, Uid, SessionKey));
                    _sqliteConnection.InsertOrReplace(announcement);
                    // The home-page entry is created and saved only on the first download, because
                    // cached announcements take the early return.
                    MyHomePage.CreateAnnouncementEntry(announcement);
                    MyHomePage.Save();
                    var log = WebApis.GetNotificationStatus(announcementId, Uid, SessionKey);
                    // The null-conditional chain skips the status write when the response or its
                    // list is null.
                    var self = log?.UserStatus?.FirstOrDefault(x => x.User_ID == Uid);
                    if (self != null)
                    {
                        _sqliteConnection.InsertOrReplace(new AnnouncementUserResponse()
                        {
                            AnnouncementId = announcementId,
                            UserId = Uid,
                            ResponseType = (ResponseType)self.Status,
                            LastUpdated = self.UpdateTime ?? -1L
                        });
                    }

                    return announcement;
                }
                else return local;
            }
            catch (Exception e)
            {
                // Any failure in the download, cache or home-page steps is logged and turned into
                // a null result.
                Logger.Error(e);
            }
            return null;
        }
        public ZhihuiInfo PostAnnouncement(APISendNotification request)
        {

            var response = WebApis.SendNotification(request, Uid, SessionKey);

            // A newly created announcement is normally not cached yet, so this goes down the
            // download path and also records your status.
            return FetchAnnouncement(response.ID);
        }
    }
}
