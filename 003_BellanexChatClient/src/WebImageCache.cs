/*
 * Keeps a disk cache of downloaded files in one folder, each named by a hash of its URL plus an
 * optional extension. Queued downloads go through an ActionBlock that runs ProcessRequest on at
 * most two requests at once, and results come back through the request's callbacks, which
 * GetImageAsync turns into an awaitable task. Each download is first written to a sibling .tmp
 * file and renamed to its final name once complete. Temp-file creation, deletion and renames share
 * a lock on this instance. The path-based DownloadFile and GetHttp use the same HttpClient
 * directly, outside the queue.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.IO;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Flurl.Http;

namespace Bellanex.ChatClient
{
    public class WebImageCache : IDisposable
    {
        /// <summary>
        /// Every cached file name is built by combining this folder with CalculateMD5Hash(url) and
        /// an optional extension.
        /// </summary>
        private string _CacheFolder;
        /// <summary>
        /// Receives requests from DownloadFile and GetImageAsync, and from ProcessRequest itself
        /// when it re-posts a request whose temp file is busy.
        /// </summary>
        private ActionBlock<WebImageRequest> ActionQueue;

        /// <summary>
        /// Dispose disposes this client and sets it to null.
        /// </summary>
        public HttpClient _client;

        public WebImageCache(string CacheFolder)
        {
            _CacheFolder = CacheFolder;
            ActionQueue = new ActionBlock<WebImageRequest>(ProcessRequest, new ExecutionDataflowBlockOptions() { MaxDegreeOfParallelism = 2 });
            // The 120-second timeout limits each whole request, while ProcessRequest also applies
            // a 15-second limit per read.
            _client = new HttpClient() { Timeout = new TimeSpan(0, 0, 120) };
        }
        /// <summary>
        /// Returns a fresh temp stream, or null when a leftover .tmp file exists and cannot be
        /// deleted; CreateNew throws if the file reappears between the delete and the open.
        /// </summary>
        private FileStream GetTempFile(string filename)
        {
            string tmpfilename = filename + ".tmp";
            bool tempFileBusy = false;
            FileStream retVal = null;

            lock (this)
            {
                if (File.Exists(tmpfilename))
                {
                    try
                    {
                        File.Delete(tmpfilename);
                    }
                    catch (Exception ex)
                    {
                        tempFileBusy = true;
                    }
                }

                if (tempFileBusy == false)
                    retVal = File.Open(tmpfilename, FileMode.CreateNew);
            }
            return retVal;
        }
        /// <summary>
        /// Closing the stream before the move is needed because the open handle would block the
        /// rename; File.Move throws if the final name already exists.
        /// </summary>
        private void CloseTempFile(FileStream fileStream, string filename)
        {
            string tmpfilename = filename + ".tmp";

            lock (this)
            {
                fileStream.Close();
                fileStream.Dispose();
                File.Move(tmpfilename, filename);
            }
        }

        /// <summary>
        /// Silently does nothing when the file is already cached or the temp file is busy; no
        /// extension is added to the name.
        /// </summary>
        public void SaveImage(string url, byte[] data)
        {
            string filename = Path.Combine(_CacheFolder, CalculateMD5Hash(url));

            if (File.Exists(filename))
                return;

            FileStream fileStream = GetTempFile(filename);
            if (fileStream != null)
            {
                fileStream.Write(data, 0, data.Length);
                CloseTempFile(fileStream, filename);
            }
        }

        /// <summary>
        /// The existence check and the move both use the name with ext appended.
        /// </summary>
        public void MoveToCache(string url, string file, bool force = true, string ext = null)
        {
            // With force true an existing cached file is replaced; with force false the existing
            // one is kept and the source file is left where it is. A null ext adds nothing to the
            // name.
            string filename = Path.Combine(_CacheFolder, CalculateMD5Hash(url)) + ext;

            lock (this)
            {
                if (File.Exists(filename))
                {
                    if (force)
                    {
                        File.Delete(filename);
                    }
                    else
                    {
                        return;
                    }
                }
                File.Move(file, filename);
            }

        }

        /// <summary>
        /// Returns the cached path immediately on a hit, otherwise null; the download result
        /// arrives only through onComplete, so with onComplete null this call just checks the
        /// cache.
        /// </summary>
        public string DownloadFile(string url, Action<string, object> onComplete, object obj, Action<Exception, object> onError = null, Action<long, long> onProgress = null, string extension = "")
        {
            // The hash is computed before the URL check, so a URL too short for CalculateMD5Hash
            // throws to the caller here rather than reaching onError.
            string filename = Path.Combine(_CacheFolder, CalculateMD5Hash(url)) + extension;


            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {

                onError?.Invoke(new InvalidOperationException("malform url " + url), obj);

                return null;
            }

            if (File.Exists(filename))
            {
                return filename;
            }

            if (onComplete != null)
            {
                WebImageRequest req = new WebImageRequest()
                {
                    CallBack = onComplete,
                    ErrorCallBack = onError,
                    ProgressCallBack = onProgress,
                    Url = url,
                    Tag = obj,
                    Ext = extension
                };

                // Post returns false if the block no longer accepts items; that result is not
                // checked.
                ActionQueue.Post(req);
            }



            return null;

        }

        /// <summary>
        /// Unlike DownloadFile, a miss always queues a request and the returned task completes with
        /// the path or faults with the download's exception.
        /// </summary>
        public async Task<string> GetImageAsync(string url, Action<long, long> ProgressAction = null, string ext = "")
        {
            string filename = Path.Combine(_CacheFolder, CalculateMD5Hash(url)) + ext;

            if (File.Exists(filename))
            {
                return filename;
            }

            // The TaskCompletionSource travels as the request's Tag and is completed by one of the
            // two callbacks below.
            var completion = new TaskCompletionSource<string>();

            var req = new WebImageRequest()
            {
                CallBack = GetImageAsyncFinishCallBack,
                ErrorCallBack = GetImageAsyncErrorCallBack,
                ProgressCallBack = ProgressAction,
                Url = url,
                Tag = completion,
                Ext = ext
            };

            ActionQueue.Post(req);

            return await completion.Task;

        }

        private void GetImageAsyncFinishCallBack(string Res, object TskSrc)
        {
            var TaskSrc = (TaskCompletionSource<string>)TskSrc;

            // Completing inside Task.Run keeps the awaiting code's continuation off the queue
            // worker, which is still inside ProcessRequest when this callback runs.
            Task.Run(() =>
            {
                TaskSrc?.SetResult(Res);
            });

        }

        private void GetImageAsyncErrorCallBack(Exception ex, object TskSrc)
        {
            var TaskSrc = (TaskCompletionSource<string>)TskSrc;

            Task.Run(() =>
            {
                TaskSrc?.SetException(ex);
            });

        }


        private string CalculateMD5Hash(string input)
        {
            MD5 md5 = MD5.Create();

            byte[] inputBytes = Encoding.UTF8.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();

            foreach (var item in hash)
            {
                sb.Append(item.ToString("X2"));
            }

            // A URL shorter than three characters makes Substring throw
            // ArgumentOutOfRangeException.
            inputBytes = Encoding.UTF8.GetBytes(input.Substring(input.Length - 3, 2));

            foreach (var item in inputBytes)
            {
                sb.Append(item.ToString("X2"));
            }

            return sb.ToString();
        }

        public void Dispose()
        {
            _client?.Dispose();
            _client = null;
        }

        /// <summary>
        /// Runs on the ActionBlock; every callback call is wrapped in an empty catch, because an
        /// exception escaping the delegate would fault the block and stop all later requests.
        /// </summary>
        private async Task ProcessRequest(WebImageRequest req)
        {
            try
            {
                string filename = Path.Combine(_CacheFolder, CalculateMD5Hash(req.Url)) + req.Ext;
                // The file may have been fetched by an earlier queued request for the same URL, so
                // the cache is checked again before downloading.
                if (File.Exists(filename))
                {
                    try
                    {
                        req.CallBack?.Invoke(filename, req.Tag);
                    }
                    catch
                    {

                    }

                    return;
                }
                string tmpfilename = filename + ".tmp";
                bool tempFileBusy = false;
                FileStream fileStream = null;
                lock (this)
                {
                    if (File.Exists(tmpfilename))
                    {
                        try
                        {
                            // Renaming the leftover temp file to a unique name first fails when
                            // another request still has it open, which marks it busy instead of
                            // deleting it from under that request.
                            string tmpfilename2 = filename + Guid.NewGuid().ToString("N");
                            File.Move(tmpfilename, tmpfilename2);
                            File.Delete(tmpfilename2);
                        }
                        catch (Exception ex)
                        {
                            tempFileBusy = true;
                        }
                    }
                    if (tempFileBusy == false)
                        fileStream = File.Open(tmpfilename, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                }

                // A busy temp file means another download of the same URL is in progress; the
                // request waits one second and re-queues, usually finding the finished file on the
                // next pass.
                if (tempFileBusy == true)
                {
                    await Task.Delay(1000);
                    ActionQueue.Post(req);
                    return;
                }


                Exception exception = null;

                // Up to three attempts; an exception or non-success status other than 404 moves on
                // to the next attempt.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        // This token bounds the wait for response headers to 15 seconds on top of
                        // the client timeout.
                        var cs = new CancellationTokenSource(15000);
                        using (var resp = await _client.GetAsync(req.Url, HttpCompletionOption.ResponseHeadersRead, cs.Token))
                        {
                            // A 404 ends the retries and is recorded as an error, so the .tmp
                            // file is not moved into place.
                            if (resp.StatusCode == System.Net.HttpStatusCode.NotFound)
                            {
                                exception = new HttpRequestException("Response status code " + (int)resp.StatusCode);
                                break;
                            }
                            if (!resp.IsSuccessStatusCode)
                            {
                                // A non-success status, other than 404, uses up an attempt and is
                                // recorded as the error for that attempt.
                                exception = new HttpRequestException("Response status code " + (int)resp.StatusCode);
                                continue;
                            }

                            using (var strm = await resp.Content.ReadAsStreamAsync())
                            {
                                byte[] buf = new byte[1024];

                                while (strm.CanRead)
                                {
                                    // Each read resets the deadline, so a download fails only when
                                    // a single read stalls for 15 seconds, not when the whole
                                    // transfer takes longer.
                                    cs.CancelAfter(15000);
                                    int len = await strm.ReadAsync(buf, 0, 1024, cs.Token);

                                    if (len == 0)
                                        break;

                                    await fileStream.WriteAsync(buf, 0, len);

                                    try
                                    {
                                        // Reading strm.Length can throw on a stream that does not
                                        // support seeking; the empty catch swallows that along
                                        // with callback errors, so progress may simply not be
                                        // reported.
                                        req.ProgressCallBack?.Invoke(fileStream.Position, strm.Length);
                                    }
                                    catch (Exception)
                                    {

                                    }

                                }
                            }
                        }

                        // Reached only after the stream is read to its end, which clears any error
                        // recorded by an earlier attempt.
                        exception = null;
                        break;
                    }
                    catch (Exception ex)
                    {
                        //abandon per attempt.
                        exception = ex;
                        // Rewinds the temp stream so the next attempt writes from the start.
                        fileStream.Seek(0, SeekOrigin.Begin);
                    }
                }

                // After all attempts fail or a 404 ends them, the temp stream is closed but the
                // .tmp file stays on disk; the next request for this URL removes it through the
                // leftover-file step above.
                if (exception != null)
                {
                    //abandon temp file.
                    fileStream.Close();
                    fileStream.Dispose();

                    try
                    {
                        req.ErrorCallBack?.Invoke(exception, req.Tag);
                    }
                    catch
                    {

                    }

                    return;
                }

                // The rename is retried three times, 300 ms apart, because the target or source
                // may be briefly locked. If all three fail, the error callback runs.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        lock (this)
                        {
                            // The null-conditional calls let later rename attempts skip the close,
                            // since the stream is already closed and set to null on the first
                            // pass.
                            fileStream?.Close();
                            fileStream?.Dispose();
                            fileStream = null;

                            File.Move(tmpfilename, filename);
                        }
                        try
                        {
                            req.CallBack?.Invoke(filename, req.Tag);
                        }
                        catch
                        {

                        }

                        return;
                    }
                    catch (Exception ex2)
                    {
                        exception = ex2;
                        await Task.Delay(300);
                    }
                }
                try
                {
                    req.ErrorCallBack?.Invoke(exception, req.Tag);
                }
                catch
                {

                }
            }
            catch (Exception ex)
            {
                // Catches anything the steps above did not handle, such as a failing File.Open or
                // hash, and reports it through the error callback.
                try
                {
                    req.ErrorCallBack?.Invoke(ex, req.Tag);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Downloads straight to a caller-chosen path, bypassing the queue and the cache naming,
        /// and reports failure by throwing.
        /// </summary>
        public async Task DownloadFile(string url, string path, Action<long, long> ProgressAction = null)
        {
            string tmpfilename = path + ".tmp";

            if (File.Exists(tmpfilename))
            {
                try
                {
                    File.Delete(tmpfilename);
                }
                catch (Exception ex)
                {
                    // A temp file that cannot be deleted is reported with a fixed user-facing
                    // ChatClientException message.
                    throw new ChatClientException("本地文件被占用，请重启 App 再试。");
                }
            }


            FileStream fileStream = File.Create(tmpfilename);

            Exception exception = null;

            // Up to five attempts; GetStreamAsync throws on a non-success status, which counts as
            // a failed attempt.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    var cs = new CancellationTokenSource(15000);
                    // No token is passed here, so the 15-second source limits only the reads
                    // below, not the wait for the response.
                    using (var s = await _client.GetStreamAsync(url))
                    {
                        byte[] buf = new byte[1024];

                        while (s.CanRead)
                        {
                            cs.CancelAfter(15000);
                            int len = await s.ReadAsync(buf, 0, 1024, cs.Token);

                            if (len == 0)
                                break;

                            await fileStream.WriteAsync(buf, 0, len);

                            try
                            {
                                ProgressAction?.Invoke(fileStream.Position, s.Length);
                            }
                            catch (Exception ex2)
                            {

                            }
                        }
                    }
                    exception = null;
                    break;
                }
                catch (Exception ex)
                {
                    exception = ex;
                    // Rewinds so the next attempt overwrites from the start of the temp file.
                    fileStream.Seek(0, SeekOrigin.Begin);
                }
            }

            fileStream.Close();
            fileStream.Dispose();

            // The stream is already closed at this point, so a failure leaves the .tmp file behind
            // and rethrows the last attempt's exception.
            if (exception != null)
                throw exception;

            // File.Move throws if a file already exists at path.
            File.Move(tmpfilename, path);
        }

        /// <summary>
        /// Returns the body as text on a success status, otherwise null; network errors and
        /// timeouts propagate as exceptions.
        /// </summary>
        public async Task<string> GetHttp(string url)
        {
            var resp = await _client.GetAsync(url);

            if (resp.IsSuccessStatusCode)
            {
                return await resp.Content.ReadAsStringAsync();
            }

            return null;
        }

    }

}
