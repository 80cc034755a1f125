// Stand-in for the school's HTTP API and its object store: uploads (legacy multipart field
// uplTheFile, v1 multipart, and the OSS-style store at {endpoint}/{bucket}/{key} written part by
// part with an upload token), file info, forward checks and downloads under /api/file/ and
// /api/media/. Also the app links (QR codes) for users, groups and schools.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using Bellanex.AppLink;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bellanex.StubServer
{
    public class UploadToken
    {
        public string AccessKeyId;
        public string SecurityToken;
        public string Bucket;
        public string Key;
        public string PathName;
        public long Owner;
        public DateTime Expires;
    }

    public static class FileRoutes
    {
        public const string Bucket = "bellanex-files";
        const byte OssType = 0x01;

        public static void Map(WebApplication app, Http http, Store s, ServerHandle server)
        {
            http.Legacy("API/File/Upload", c => Save(s, c, "file", c.File?.FileName, c.FileBytes(), 0));
            http.Legacy("API/File/UploadCover", c => Save(s, c, "media", c.File?.FileName, c.FileBytes(), 0));
            http.V1("POST", "File/UploadMedia", c =>
            {
                var req = c.Arg<APIUploadMediaFile>();
                return Save(s, c, "media", c.File?.FileName, c.FileBytes(), req.Type);
            });

            http.V1("POST", "File/GetAccessToken/Upload", c =>
            {
                var req = c.Arg<APIGetAccessTokenForUpload>();
                var token = new UploadToken
                {
                    AccessKeyId = "STS." + Convert.ToHexString(RandomNumberGenerator.GetBytes(8)),
                    SecurityToken = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)),
                    Bucket = Bucket,
                    PathName = NewName(req.Filename),
                    Owner = c.Me.Uid,
                    Expires = DateTime.UtcNow.AddHours(1)
                };
                var baseFolder = "u" + c.Me.Uid;
                token.Key = baseFolder + "/" + token.PathName;
                s.UploadTokens[token.AccessKeyId] = token;
                var access = new
                {
                    EndpointName = server.HttpBase + "/oss",
                    AccessKeyId = token.AccessKeyId,
                    AccessKeySecret = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)),
                    SecurityToken = token.SecurityToken,
                    BucketName = Bucket
                };
                return new APIAccessToken { Type = OssType, BaseFolder = baseFolder, PathName = token.PathName, AccessToken = Compress(Json.Write(access)) };
            });
            // The object store: part 1 starts the object, later parts are appended in order.
            app.MapPut("/oss/{bucket}/{**key}", async ctx =>
            {
                var bucket = ctx.Request.RouteValues["bucket"]?.ToString();
                var key = ctx.Request.RouteValues["key"]?.ToString();
                int.TryParse(ctx.Request.Query["partNumber"].FirstOrDefault() ?? "1", out var part);
                var data = new MemoryStream();
                await ctx.Request.Body.CopyToAsync(data);
                lock (s.Sync)
                {
                    var id = ctx.Request.Headers["x-oss-access-key-id"].FirstOrDefault() ?? "";
                    // Only the key id, security token, expiry, bucket and key are checked here.
                    // The AccessKeySecret handed out with the token is random and never stored, so
                    // no request signature is checked. An OSS service, by contrast, rejects a PUT
                    // whose Authorization signature does not match that secret.
                    if (!s.UploadTokens.TryGetValue(id, out var token) || token.SecurityToken != ctx.Request.Headers["x-oss-security-token"].FirstOrDefault()
                        || token.Expires < DateTime.UtcNow || token.Bucket != bucket || token.Key != key)
                    {
                        ctx.Response.StatusCode = 403;
                        return;
                    }
                    var name = $"oss/{bucket}/{key}";
                    // Parts are joined in the order their requests arrive. A partNumber of 1, a
                    // missing one (read as 1) or an unreadable one (read as 0) starts the object
                    // over. An OSS service instead takes parts under an uploadId from an initiate
                    // call, and joins them by part number only when the upload is completed.
                    if (part <= 1 || !s.Blobs.TryGetValue(name, out var blob))
                        s.Blobs[name] = new StoredFile { Type = OssType, Path = token.PathName, Owner = token.Owner, Data = data.ToArray() };
                    else
                        blob.Data = blob.Data.Concat(data.ToArray()).ToArray();
                }
                ctx.Response.StatusCode = 200;
            });
            app.MapGet("/oss/{bucket}/{**key}", ctx => Download(ctx, s, $"oss/{ctx.Request.RouteValues["bucket"]}/{ctx.Request.RouteValues["key"]}"));
            http.V1("POST", "File/UpdateFileInfo", c =>
            {
                var req = c.Arg<APIUpdateFileInfo>();
                var blob = Uploaded(s, c, req.PathName);
                if (blob.Data.LongLength != req.FileSize) throw new ApiError(50, "文件大小不一致，请重新上传", "InvalidMediaInfo");
                s.Blobs["file/" + req.PathName] = blob;
                return null;
            });
            http.V1("POST", "File/ProcessUploadedMedia", c =>
            {
                var req = c.Arg<APIProcessUploadedMediaFile>();
                var blob = Uploaded(s, c, req.MediaFile);
                // A cover names its video (OriginalFile): the media path serves the video, and ?type=thumb the cover.
                var video = req.Type == (byte)APIUploadMediaFileTypes.Cover ? Find(s, "file", req.OriginalFile) : null;
                var media = new StoredFile { Type = req.Type, Path = req.MediaFile, Owner = blob.Owner, Data = video?.Data ?? blob.Data, Thumb = video == null ? null : blob.Data };
                s.Blobs["media/" + req.MediaFile] = media;
                return Info(media);
            });
            http.V1("POST", "File/GetFileInfo", c => Info(Find(s, "file", c.Arg<APIGetFileInfo>().PathName)));
            http.V1("POST", "File/GetMediaFileInfo", c => Info(Find(s, "media", c.Arg<APIGetFileInfo>().PathName)));
            http.V1("POST", "File/CheckFileForwardState", c => { Find(s, "file", c.Arg<APICheckFileForwardState>().PathName); return null; });
            http.V1("POST", "File/CheckMediaFileForwardState", c => { Find(s, "media", c.Arg<APICheckFileForwardState>().PathName); return null; });

            app.MapGet("/api/file/{**path}", ctx => Download(ctx, s, "file/" + ctx.Request.RouteValues["path"]));
            app.MapGet("/api/media/{**path}", ctx => Download(ctx, s, "media/" + ctx.Request.RouteValues["path"]));

            // App links
            http.V1("GET", "User/GetQRCodeLink", c => s.NewAppLink("u", c.Me.Uid, c.Me.Uid).AppLink);
            http.V1("GET", "User/GetQRCodeLink2", c => s.NewAppLink("u", c.Me.Uid, c.Me.Uid));
            http.V1("POST", "User/GetAppLinkData", c =>
            {
                var req = c.Arg<APIGetAppLinkData>();
                var link = s.ResolveAppLink(req.Prefix, req.LinkID);
                IAppLink data;
                switch (link.Prefix)
                {
                    case "u":
                        var u = s.GetUser(link.TargetId);
                        data = new AppLink_UserInfo_V2(u.Uid, u.Name, u.DisplayName, u.AvatarUri);
                        break;
                    case "g":
                        if (!s.Groups.TryGetValue(link.TargetId, out var g) || g.Closed) throw new ApiError(22, "群聊不存在或无法加入");
                        School school = null;
                        if (g.SchoolId.HasValue) s.Schools.TryGetValue(g.SchoolId.Value, out school);
                        data = new AppLink_ChatGroupInfo_V2(g.Gid, g.Name, g.Avatar, school?.Id, school?.DisplayName, school?.Avatar);
                        break;
                    default:
                        var o = s.Schools[link.TargetId];
                        data = new AppLink_SchoolInfo_V1(o.Id, o.DisplayName, o.Avatar);
                        break;
                }
                return new AppLinkSerializer().Serialize(data, req.Level == 0 ? (long)CompatibleLevels.Latest : req.Level);
            });
            http.V1("POST", "User/GetSchoolsForRouting", c =>
            {
                var user = s.FindUser(c.Arg<APIGetSchoolsForRouting>().Username) ?? throw new ApiError(9, "用户不存在");
                return s.Schools.Values.Where(x => x.Staff.ContainsKey(user.Uid)).Select(x => new SchoolInfo { School_ID = x.Id }).ToArray();
            });
        }

        /// <summary>Base64 of the GZip of the UTF-8 text: the form the client's Decompress reads.</summary>
        public static string Compress(string text)
        {
            var output = new MemoryStream();
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal, true))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                gzip.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(output.ToArray());
        }

        static string NewName(string filename) => Guid.NewGuid().ToString("N") + Path.GetExtension(filename ?? "");

        static APIFileInfo Save(Store s, Call c, string area, string filename, byte[] data, byte type)
        {
            var blob = new StoredFile { Type = type, Path = NewName(filename), Owner = c.Me.Uid, Data = data };
            s.Blobs[area + "/" + blob.Path] = blob;
            return Info(blob);
        }

        static APIFileInfo Info(StoredFile f) => new APIFileInfo { Type = f.Type, Path = f.Path, FileSize = f.Data.LongLength, ExpireTime = f.ExpireTime };

        /// <summary>The object the caller put in the store under an upload token for this path name.</summary>
        static StoredFile Uploaded(Store s, Call c, string pathName)
        {
            var token = s.UploadTokens.Values.FirstOrDefault(t => t.PathName == pathName && t.Owner == c.Me.Uid) ?? throw new ApiError(51, "文件不存在", "FileNotFoundOrExpired");
            return s.Blobs.TryGetValue($"oss/{token.Bucket}/{token.Key}", out var blob) ? blob : throw new ApiError(51, "文件尚未上传", "FileNotFoundOrExpired");
        }

        static StoredFile Find(Store s, string area, string path)
        {
            if (path == null || !s.Blobs.TryGetValue(area + "/" + path, out var f)) throw new ApiError(51, "文件不存在", "FileNotFoundOrExpired");
            if (f.ExpireTime.HasValue && f.ExpireTime.Value < DateTime.UtcNow.ToFileTimeUtc()) throw new ApiError(52, "文件已过期", "FileNotFoundOrExpired");
            return f;
        }

        static System.Threading.Tasks.Task Download(HttpContext ctx, Store s, string name)
        {
            StoredFile f;
            lock (s.Sync) s.Blobs.TryGetValue(name, out f);
            if (f == null)
            {
                ctx.Response.StatusCode = 404;
                return System.Threading.Tasks.Task.CompletedTask;
            }
            return Http.WriteBytes(ctx, ctx.Request.Query["type"] == "thumb" ? f.Thumb ?? f.Data : f.Data, "application/octet-stream");
        }
    }

    public partial class Store
    {
        public readonly System.Collections.Generic.Dictionary<string, UploadToken> UploadTokens = new System.Collections.Generic.Dictionary<string, UploadToken>();

        /// <summary>A new link (valid 7 days) to a user ("u"), group ("g") or school ("o").</summary>
        public APIQRCodeLinkInfo NewAppLink(string prefix, long targetId, long owner)
        {
            var entry = new AppLinkEntry
            {
                Prefix = prefix,
                LinkId = Convert.ToHexString(RandomNumberGenerator.GetBytes(10)).ToLowerInvariant(),
                TargetId = targetId,
                Owner = owner,
                ExpireTime = DateTime.UtcNow.AddDays(7).ToFileTimeUtc()
            };
            AppLinks[entry.LinkId] = entry;
            return new APIQRCodeLinkInfo { AppLink = AppLinkBuilder.Build(new AppLinkInfo { Prefix = prefix, LinkID = entry.LinkId }, true), ExpireTime = entry.ExpireTime };
        }

        public AppLinkEntry ResolveAppLink(string prefix, string linkId)
        {
            if (linkId == null || !AppLinks.TryGetValue(linkId, out var e) || e.Prefix != prefix)
                throw new ApiError(53, "二维码无效", "BadAppLink");
            if (e.ExpireTime < DateTime.UtcNow.ToFileTimeUtc()) throw new ApiError(54, "二维码已过期", "BadAppLink");
            return e;
        }
    }
}
