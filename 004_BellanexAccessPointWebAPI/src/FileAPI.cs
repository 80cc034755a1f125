/*
 * Client for the file endpoints. Most methods are thin wrappers that post a request to the shared
 * IWebAPI with 200/400 handlers. The two multipart upload flows also talk straight to Aliyun OSS:
 * they get an access token from the server, decompress and parse it into OSS credentials, and push
 * the stream in parts on a thread-pool task. They then report the stored path and size through
 * UpdateFileInfoAsync, and the media variant adds a final ProcessUploadedMedia request. In both
 * flows, failures before that last request surface as exceptions, not as failed results.
 */
using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using Aliyun.OSS;
using Aliyun.OSS.Common.Authentication;
using Bellanex.Common;
using Bellanex.RestClient;
using Bellanex.StorageClient.Aliyun;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using HttpResponseHandlers = System.Collections.Generic.Dictionary<int, System.Tuple<System.Type, System.Func<object, object>>>;

namespace Bellanex.AccessPoint.WebAPI {
    public class FileAPI {

        /// <summary>
        /// Shared client for every server request in this class. It is assigned only in the
        /// constructor.
        /// </summary>
        private IWebAPI _API;

        public FileAPI(IWebAPI api) {
            _API = api;
        }

        public async Task<APICommonResultWithExtraInfo<APIFileInfo>> GetFileInfoAsync(APIGetFileInfo req) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult<APIFileInfo>>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            return await this._API.SendPostRequestAsync<APIGetFileInfo, APIFileInfo>("File/GetFileInfo", "1.0", req, r, null);
        }

        public async Task<APICommonResultWithExtraInfo<APIFileInfo>> GetMediaFileInfoAsync(APIGetFileInfo req) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult<APIFileInfo>>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            return await this._API.SendPostRequestAsync<APIGetFileInfo, APIFileInfo>("File/GetMediaFileInfo", "1.0", req, r, null);
        }

        public async Task<APICommonResultWithExtraInfo> CheckFileForwardStateAsync(APICheckFileForwardState req) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            return await this._API.SendPostRequestAsync<APICheckFileForwardState>("File/CheckFileForwardState", "1.0", req, r, null);
        }

        public async Task<APICommonResultWithExtraInfo> CheckMediaFileForwardStateAsync(APICheckFileForwardState req) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            return await this._API.SendPostRequestAsync<APICheckFileForwardState>("File/CheckMediaFileForwardState", "1.0", req, r, null);
        }

        /// <summary>
        /// Returns an APIFileInfo whose only set member is Path, equal to the PathName issued with
        /// the token. The stream must support Length: it is read before the upload and later sent
        /// as FileSize. sequenceInputStream chooses the StreamMode handed to the part uploader.
        /// </summary>
        public async Task<APIFileInfo> UploadUserFileAsync(Stream file_content, string filename, bool sequenceInputStream, EventHandler<StreamTransferProgressArgs> streamTransferProgress = null, CancellationToken cancellationToken = default(CancellationToken)) {
            var uploadInfo = await GetAccessTokenForUploadAsync(new APIGetAccessTokenForUpload {
                Filename = filename
            });
            // A failed response or a null Result falls to the outer else and throws "Unexpected
            // Result" before anything is uploaded.
            if (uploadInfo.Success && uploadInfo.Result != null) {
                // Type 0x01 is the only token kind handled. Any other value throws "Unknown Type
                // of AccessToken".
                if (uploadInfo.Result.Type == 0x01) {        // Aliyun OSS
                                                             // Now upload the file content
                    var fileSize = file_content.Length;
                    // The token string is decompressed with the Decompress extension before its
                    // JSON is parsed. The parsed object supplies the endpoint, bucket, key ID, key
                    // secret and security token.
                    var accessToken = JsonConvert.DeserializeObject<AccessToken_Aliyun>(uploadInfo.Result.AccessToken.Decompress());
                    // A new client is built for each upload from the credentials in this token.
                    // Nothing is kept between calls.
                    var client = new OssClient(accessToken.EndpointName, new DefaultCredentialsProvider(new DefaultCredentials(accessToken.AccessKeyId, accessToken.AccessKeySecret, accessToken.SecurityToken)));
                    Exception exception = null;
                    // UploadMultipart is a blocking call, so it runs inside Task.Run. The
                    // cancellation token is given only to the uploader, not to Task.Run.
                    await System.Threading.Tasks.Task.Run(() => {
                        try {
                            // Part size is 256 KiB (262,144 bytes), or 128 KiB for files under 2
                            // MiB. For example, a 1,500,000-byte file is below 2,097,152, so it
                            // uses 131,072-byte parts.
                            var partSize = 256 * 1024;
                            if (fileSize < 2 * 1024 * 1024) {
                                partSize = 128 * 1024;
                            }

                            // The object key joins BaseFolder and PathName with a slash. For
                            // example, "a" and "b.jpg" give "a/b.jpg". Only PathName is reported
                            // to the server afterwards.
                            MultipartUploadUtility.UploadMultipart(
                                client,
                                accessToken.BucketName,
                                $"{uploadInfo.Result.BaseFolder}/{uploadInfo.Result.PathName}",
                                file_content,
                                partSize,
                                sequenceInputStream ? StreamMode.SequenceInputStream : StreamMode.PartialFileStream,
                                (s,e) => {
                                    // Each upload progress event becomes a
                                    // StreamTransferProgressArgs carrying transferred and total
                                    // bytes. With no handler the event is dropped.
                                    streamTransferProgress?.Invoke(s, new StreamTransferProgressArgs(e.TransferredBytes, e.TotalBytes));
                                },
                                cancellationToken);
                        }
                        catch (Exception ex) {
                            // Any exception from the upload, including one from cancellation, is
                            // stored here and rethrown after the await. This means
                            // UpdateFileInfoAsync is not called for a failed transfer.
                            exception = ex;
                        }
                    });

                    // The file is registered only after a successful transfer. A non-success
                    // update throws even though the object already sits in OSS.
                    if (exception == null) {
                        // Update File Infor
                        var updateResult = await UpdateFileInfoAsync(new APIUpdateFileInfo {
                            Type = 0x01,         // Aliyun OSS
                            PathName = uploadInfo.Result.PathName,
                            FileSize = fileSize
                        });
                        if (!updateResult.Success) {
                            throw new Exception("Unexpected Result");
                        }

                        // The returned info carries only Path. All other APIFileInfo members keep
                        // their defaults.
                        return new APIFileInfo {
                            Path = uploadInfo.Result.PathName
                        };
                    } else {
                        // Rethrows the exception captured inside the Task.Run lambda.
                        throw exception;
                    }
                } else {
                    throw new Exception("Unknown Type of AccessToken");
                }
            } else {
                throw new Exception("Unexpected Result");
            }
        }

        /// <summary>
        /// Asks the server where and how to store filename. The result supplies Type, the
        /// compressed AccessToken, BaseFolder and PathName, which both upload flows use.
        /// </summary>
        public async Task<APICommonResultWithExtraInfo<APIAccessToken>> GetAccessTokenForUploadAsync(APIGetAccessTokenForUpload req) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult<APIAccessToken>>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            return await this._API.SendPostRequestAsync<APIGetAccessTokenForUpload, APIAccessToken>("File/GetAccessToken/Upload", "1.0", req, r, null);
        }

        /// <summary>
        /// Registers an uploaded object by storage type, PathName and size in bytes. Both upload
        /// flows call it after the OSS transfer and throw if it reports failure.
        /// </summary>
        public async Task<APICommonResultWithExtraInfo> UpdateFileInfoAsync(APIUpdateFileInfo req) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            return await this._API.SendPostRequestAsync<APIUpdateFileInfo>("File/UpdateFileInfo", "1.0", req, r, null);
        }

        public async Task<APICommonResultWithExtraInfo<APIFileInfo>> UploadUserMediaFileAsync(APIUploadMediaFile req, Stream fileStream, string filename) {
            var r = new HttpResponseHandlers();
            r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult<APIFileInfo>>(x));
            r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));
            // Sends req, the stream and the filename to the server in one multipart form request.
            // It skips the access-token and OSS steps entirely.
            return await this._API.SendMultipartFormRequestAsync<APIUploadMediaFile, APIFileInfo>("File/UploadMedia", "1.0", req, fileStream, filename, r, null);
        }

        //
        // See https://help.aliyun.com/document_detail/31993.html
        //
        public async Task<APICommonResultWithExtraInfo<APIFileInfo>> MultipartUploadUserMediaFileAsync(APIUploadMediaFile req, Stream file_content, string filename, bool sequenceInputStream, EventHandler<StreamTransferProgressArgs> streamTransferProgress = null, CancellationToken cancellationToken = default(CancellationToken)) {
            // Runs the same token, OSS upload and UpdateFileInfo steps as UploadUserFileAsync. It
            // then posts ProcessUploadedMedia and returns that request's typed result instead of
            // building one locally.
            var uploadInfo = await GetAccessTokenForUploadAsync(new APIGetAccessTokenForUpload {
                Filename = filename
            });
            if (uploadInfo.Success && uploadInfo.Result != null) {
                if (uploadInfo.Result.Type == 0x01) {        // Aliyun OSS
                                                             // Now upload the file content
                    var fileSize = file_content.Length;
                    // Same decompress-then-parse step as in UploadUserFileAsync. The token must
                    // come back with Type 0x01 to reach here.
                    var accessToken = JsonConvert.DeserializeObject<AccessToken_Aliyun>(uploadInfo.Result.AccessToken.Decompress());
                    var client = new OssClient(accessToken.EndpointName, new DefaultCredentialsProvider(new DefaultCredentials(accessToken.AccessKeyId, accessToken.AccessKeySecret, accessToken.SecurityToken)));
                    Exception exception = null;
                    await System.Threading.Tasks.Task.Run(() => {
                        try {
                            var partSize = 256 * 1024;
                            if (fileSize < 2 * 1024 * 1024) {
                                partSize = 128 * 1024;
                            }

                            MultipartUploadUtility.UploadMultipart(
                                client,
                                accessToken.BucketName,
                                $"{uploadInfo.Result.BaseFolder}/{uploadInfo.Result.PathName}",
                                file_content,
                                partSize,
                                sequenceInputStream ? StreamMode.SequenceInputStream : StreamMode.PartialFileStream,
                                (s, e) => {
                                    streamTransferProgress?.Invoke(s, new StreamTransferProgressArgs(e.TransferredBytes, e.TotalBytes));
                                },
                                cancellationToken);
                        }
                        catch (Exception ex) {
                            exception = ex;
                        }
                    });

                    // Up to the file-info update this follows the success path of
                    // UploadUserFileAsync, with the same exception rethrow when the transfer
                    // fails.
                    if (exception == null) {
                        // Update File Infor
                        var updateResult = await UpdateFileInfoAsync(new APIUpdateFileInfo {
                            Type = 0x01,         // Aliyun OSS
                            PathName = uploadInfo.Result.PathName,
                            FileSize = fileSize
                        });
                        if (!updateResult.Success) {
                            throw new Exception("Unexpected Result");
                        }

                        var r = new HttpResponseHandlers();
                        r.AddTextHandler(200, x => this._API.DeserializeJsonResponse<APICommonResult<APIFileInfo>>(x));
                        r.AddTextHandler(400, x => this._API.DeserializeJsonResponse<APICommonResult<ErrorInfo>>(x));

                        // Links the uploaded object, passed as MediaFile = PathName, with the
                        // caller's Type and OriginalFile. The body type here is
                        // APIProcessUploadedMediaFile, not req's type.
                        return await this._API.SendPostRequestAsync<APIProcessUploadedMediaFile, APIFileInfo>("File/ProcessUploadedMedia", "1.0", new APIProcessUploadedMediaFile {
                            Type = req.Type,
                            MediaFile = uploadInfo.Result.PathName,
                            OriginalFile = req.OriginalFile
                        }, r, null);
                    } else {
                        throw exception;
                    }
                } else {
                    // Reached when the token's Type is not 0x01. Nothing has been uploaded.
                    throw new Exception("Unknown Type of AccessToken");
                }
            } else {
                throw new Exception("Unexpected Result");
            }
        }
    }
}
