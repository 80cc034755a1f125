/*
 * Wraps the chat server's HTTP API for the client: captcha download, SMS codes, registration,
 * contacts, group chats, schools, notifications, messages and file uploads. Public methods build a
 * request model and pass it to SendJson, which runs PostJson inside a retry policy wrapped by a
 * fallback policy. Public methods then turn a non-zero ErrorCode into a ChatClientException and
 * deserialize the Results string into the typed result. File uploads go through SendFile instead,
 * with no retry. Every request sends the HostName as its Host header and checks the server
 * certificate against that name, so HostName and ServerAddr must be set before the first call.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using NLog;
using AccessPoint.API.Models;
using Bellanex.Interfaces;
using Polly;

namespace Bellanex.ChatClient
{
    /// <summary>
    /// All state is static and shared by every caller: the server address, host name, timeout and
    /// the last captcha id live here for the whole process.
    /// </summary>
    public static class WebApis
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Sent as the dyhapi header next to the user id and session key, and only on requests made
        /// with a non-zero uid.
        /// </summary>
        public static string APIVer { get; private set; } = "1.0";
        /// <summary>
        /// Backing field for HostName; it stays null until set, and the getter treats null as not
        /// yet configured.
        /// </summary>
        private static string _HostName;
        /// <summary>
        /// Timeout in milliseconds for GetByteArray, GetString and PostJson; SendFile uses its own,
        /// much longer timeout.
        /// </summary>
        private static int Timeout = 5000;
        private static Flurl.Http.FlurlClient Flurl;
        /// <summary>
        /// Base address that request paths are appended to; PostJson, GetString and SendFile insert
        /// a "/" between it and the path, so with ServerAddr "S" the register call goes to
        /// "S/api/Account/Register".
        /// </summary>
        public static string ServerAddr { get; set; }
        /// <summary>
        /// Read by every request to set the Host header and by the certificate callback, so a
        /// missing value makes each call fail with InvalidOperationException before any network
        /// traffic.
        /// </summary>
        public static string HostName
        {
            get
            {
                if (_HostName == null) throw new InvalidOperationException("HostName not been set");
                return _HostName;
            }
            internal set
            {
                _HostName = value;
            }
        }
        /// <summary>
        /// Captcha id shared between GetCaptcha, which writes a fresh one, and the two-argument SMS
        /// methods, which send it; a later GetCaptcha call replaces it, so the captcha answer must
        /// belong to the most recent download.
        /// </summary>
        public static Guid _guid;

        /// <summary>
        /// Makes a new captcha id, then downloads the captcha bytes for it; all attempts use the
        /// same id, so the server ties whichever download succeeds to the id later sent with the
        /// SMS request.
        /// </summary>
        public static byte[] GetCaptcha()
        {
            _guid = Guid.NewGuid();
            Exception lastException = null;
            // Up to three attempts; any exception, including a timeout, moves to the next attempt,
            // and the first success returns at once.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    return GetByteArray($"{ServerAddr}/account/captcha/{_guid:N}");
                }
                catch (Exception e)
                {
                    lastException = e;
                    continue;
                }
            }
            // Reached only when all three attempts failed; only the last exception is logged and
            // wrapped, and the ChatClientException carries a fixed user-facing message.
            Logger.Error(lastException);
            throw new ChatClientException("无法从道业惑服务器获取验证码", lastException);
        }

        /// <summary>
        /// Unlike GetString and PostJson, takes the full URL rather than a path relative to
        /// ServerAddr.
        /// </summary>
        private static byte[] GetByteArray(string api)
        {
            System.Net.HttpWebRequest httpWebRequest = null;
            System.Net.HttpWebResponse httpWebResponse = null;
            System.IO.Stream responseStream = null;

            try
            {
                httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(api);
                httpWebRequest.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
                httpWebRequest.KeepAlive = true;
                // The Host header is set separately from the URL, so the server sees HostName even
                // when ServerAddr names a different address; this is why the certificate callback
                // re-checks the certificate against HostName.
                httpWebRequest.Host = HostName;
                httpWebRequest.Timeout = Timeout;

                try
                {
                    httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                    if (IsSuccessStatusCode(httpWebResponse.StatusCode) == false)
                        throw new Exception("服务器开小差了，请稍后再试");
                    responseStream = httpWebResponse.GetResponseStream();
                    // Reads exactly ContentLength bytes from the body, so the result length
                    // follows what the server declared.
                    return (new System.IO.BinaryReader(responseStream)).ReadBytes((int)httpWebResponse.ContentLength);
                }
                catch (Exception exc)
                {
                    Logger.Error("Error sending JSON object: " + api + "  " + exc.Message + "  " + exc.StackTrace);
                    throw (exc);
                }
            }
            finally
            {
                // Cleanup runs whether the request returned or threw: the response stream is
                // disposed, then the response is closed and disposed.
                if (responseStream != null)
                    responseStream.Dispose();
                if (httpWebResponse != null)
                    httpWebResponse.Close();
                if (httpWebResponse != null)
                    httpWebResponse.Dispose();
            }
        }
        /// <summary>
        /// Sends a GET to ServerAddr + "/" + api and returns the whole body read as text; failures
        /// are logged with the path and rethrown to the caller.
        /// </summary>
        private static string GetString(string api)
        {
            System.Net.HttpWebRequest httpWebRequest = null;
            System.Net.HttpWebResponse httpWebResponse = null;
            System.IO.Stream responseStream = null;

            try
            {
                httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(ServerAddr + "/" + api);
                httpWebRequest.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
                httpWebRequest.KeepAlive = true;
                httpWebRequest.Host = HostName;
                httpWebRequest.Timeout = Timeout;

                try
                {
                    httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                    if (IsSuccessStatusCode(httpWebResponse.StatusCode) == false)
                        throw new Exception("服务器开小差了，请稍后再试");
                    responseStream = httpWebResponse.GetResponseStream();
                    return (new System.IO.StreamReader(responseStream)).ReadToEnd();

                }
                catch (Exception exc)
                {
                    Logger.Error("Error sending JSON object: " + api + "  " + exc.Message + "  " + exc.StackTrace);
                    throw (exc);
                }


            }
            finally
            {
                if (responseStream != null)
                    responseStream.Dispose();
                if (httpWebResponse != null)
                    httpWebResponse.Close();
                if (httpWebResponse != null)
                    httpWebResponse.Dispose();
            }
        }
        /// <summary>
        /// Posts ob as JSON to api with retries; with retryCount 3 PostJson runs up to four times.
        /// ChatClientException passes straight through without retry. Any other exception that
        /// survives every attempt becomes a response with ErrorCode -1 and a fixed network message.
        /// Non-2xx replies are returned by PostJson as results, not exceptions, so they are neither
        /// retried nor replaced by the fallback.
        /// </summary>
        private static APICommonResponse SendJson<TY>(TY ob, string api, long uid = 0, byte[] sessionKey = null, int retryCount = 3, bool hasSensitiveInfo = false)
        {
            // Inner policy: retries on any exception except ChatClientException and logs each
            // retry with its count and the endpoint.
            var retry = Polly.Policy<APICommonResponse>.Handle<Exception>(exception => !(exception is ChatClientException))
                .Retry(retryCount, (result, count) =>
                {
                    Logger?.Error(result.Exception, $"Endpoint: {api}. Retry count: {count}.");
                });

            // Outer policy: once the retry policy gives up, returns a fresh failure response
            // instead of throwing, so callers see ErrorCode -1 rather than the exception.
            var fallback = Polly.Policy<APICommonResponse>.Handle<Exception>(exception => !(exception is ChatClientException))
                .Fallback(new APICommonResponse { ErrorCode = -1, ErrorMessage = "网络连接失败，请稍后再试" }, result =>
                {
                    // When hasSensitiveInfo is true, the serialized body is left out of the log,
                    // so passwords in register and reset requests are not written out.
                    Logger?.Error(result.Exception, hasSensitiveInfo ? $"All retries exhausted. Endpoint: {api}." : $"All retries exhausted. Endpoint: {api}. Body: {Newtonsoft.Json.JsonConvert.SerializeObject(ob)}.");
                });

            // Fallback is the outer policy and retry the inner one, so the fallback sees an
            // exception only after every retry has failed.
            return Polly.Policy.Wrap(fallback, retry).Execute(() => PostJson<TY>(ob, api, uid, sessionKey));
        }
        /// <summary>
        /// Same retry and fallback as the byte-array overload, but takes a delegate that supplies
        /// the session key.
        /// </summary>
        private static APICommonResponse SendJson<TY>(TY ob, string api, long uid, Func<byte[]> actionObtainsSessionKey, int retryCount = 3, bool hasSensitiveInfo = false)
        {
            var retry = Polly.Policy<APICommonResponse>.Handle<Exception>(exception => !(exception is ChatClientException))
                .Retry(retryCount, (result, count) =>
                {
                    Logger?.Error(result.Exception, $"Endpoint: {api}. Retry count: {count}.");
                });

            var fallback = Polly.Policy<APICommonResponse>.Handle<Exception>(exception => !(exception is ChatClientException))
                .Fallback(new APICommonResponse { ErrorCode = -1, ErrorMessage = "网络连接失败，请稍后再试" }, result =>
                {
                    Logger?.Error(result.Exception, hasSensitiveInfo ? $"All retries exhausted. Endpoint: {api}." : $"All retries exhausted. Endpoint: {api}. Body: {Newtonsoft.Json.JsonConvert.SerializeObject(ob)}.");
                });

            return Polly.Policy.Wrap(fallback, retry).Execute(() =>
            {
                // The delegate runs inside the policy, so each attempt, retries included, asks for
                // the key again; a null delegate gives a null key.
                var sessKey = actionObtainsSessionKey?.Invoke();
                return PostJson<TY>(ob, api, uid, sessKey);
            });
        }
        /// <summary>
        /// Treats 200 through 299 inclusive as success, so 204 counts as success and 301 does not.
        /// </summary>
        public static bool IsSuccessStatusCode(System.Net.HttpStatusCode statusCode)
        {
            return ((int)statusCode >= 200) && ((int)statusCode <= 299);
        }
        /// <summary>
        /// Serializes ob to JSON, posts it to ServerAddr + "/" + api, and maps the HTTP outcome to
        /// an APICommonResponse. 401 and other non-2xx codes come back as ErrorCode -1 responses. A
        /// 2xx body is deserialized as the response itself. Network errors and unparsable bodies
        /// throw, which lets SendJson retry them.
        /// </summary>
        private static APICommonResponse PostJson<TY>(TY ob, string api, long uid = 0, byte[] sesskey = null)
        {
            System.Net.HttpWebRequest httpWebRequest = null;
            System.Net.HttpWebResponse httpWebResponse = null;
            System.IO.Stream responseStream = null;

            try
            {
                var postString = Newtonsoft.Json.JsonConvert.SerializeObject(ob);

                // ContentLength must count UTF-8 bytes, not characters, so the body is encoded
                // first; a string with characters outside ASCII takes more bytes than its length.
                var postData = Encoding.UTF8.GetBytes(postString);

                httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(ServerAddr + "/" + api);
                httpWebRequest.Method = "POST";
                httpWebRequest.Host = HostName;
                httpWebRequest.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.KeepAlive = true;
                httpWebRequest.ContentLength = postData.Length;
                httpWebRequest.Timeout = Timeout;
                httpWebRequest.Host = HostName;
                // Auth headers are added only when uid is non-zero; in that case sesskey must not
                // be null, since Convert.ToBase64String throws on null. A key of bytes 1, 2, 3 is
                // sent as "AQID".
                if (uid != 0)
                {
                    httpWebRequest.Headers.Add("dyhid", uid.ToString());
                    httpWebRequest.Headers.Add("dyhsesskey", Convert.ToBase64String(sesskey));
                    httpWebRequest.Headers.Add("dyhapi", WebApis.APIVer);
                }
                // The body is written and its stream closed before GetResponse, which sends the
                // request and waits for the reply.
                using (var requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(postData, 0, postData.Length);
                }
                try
                {
                    try
                    {
                        httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                    }
                    catch (System.Net.WebException we) when (we.Response is System.Net.HttpWebResponse)
                    {
                        // GetResponse throws WebException on 4xx and 5xx; taking the attached
                        // response lets those codes reach the status checks below. Without it, a
                        // 401 would be retried and end up as the generic network-failure message.
                        // Errors with no response, such as timeouts, still propagate to the retry
                        // policy.
                        httpWebResponse = (System.Net.HttpWebResponse)we.Response;
                    }
                    // Non-success codes are logged with their number and returned as ErrorCode -1
                    // responses rather than thrown.
                    if (IsSuccessStatusCode(httpWebResponse.StatusCode) == false)
                    {
                        Logger.Error($"Requesting {api} failed with {(int)httpWebResponse.StatusCode}"); 
                        // 401 gets its own user-facing message; all other failing codes share the
                        // general server message below.
                        if(httpWebResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            return new APICommonResponse
                            {
                                ErrorCode = -1, 
                                ErrorMessage = "尚未登录，请稍后再试，如问题依旧，请升级客户端"
                            };
                        }
                        Logger.Error($"Fail to call {api}, StatusCode {httpWebResponse.StatusCode}");
                        return new APICommonResponse
                        {
                            ErrorCode = -1,
                            ErrorMessage = "服务器开小差了，请稍后再试"
                        };
                    }
                    // Success path: the body is read as UTF-8 and must itself be an
                    // APICommonResponse; malformed JSON throws here and is retried by SendJson.
                    responseStream = httpWebResponse.GetResponseStream();
                    var result = (new System.IO.StreamReader(responseStream, Encoding.UTF8)).ReadToEnd();
                    var ret = Newtonsoft.Json.JsonConvert.DeserializeObject<APICommonResponse>(result);
                    return ret;

                }
                catch (Exception)
                {
                    throw;
                }


            }
            finally
            {
                if (responseStream != null)
                    responseStream.Dispose();
                if (httpWebResponse != null)
                    httpWebResponse.Close();
                if (httpWebResponse != null)
                    httpWebResponse.Dispose();
            }
        }

        /// <summary>
        /// Accepts a server certificate either when there are no TLS errors at all, or when the
        /// only error is a name mismatch and the certificate matches HostName. The second case
        /// covers requests whose URL host, taken from ServerAddr, differs from HostName.
        /// </summary>
        private static bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslpolicyerrors)
        {
            // 如果是由于域名不匹配引起的SSL/TLS错误，则检查主机名是否为目标域名
            if ((sslpolicyerrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) != 0)

            {
                // Masking out the mismatch bit checks that nothing else failed: mismatch plus a
                // chain error leaves the chain bit set and is rejected even if the name matches
                // HostName.
                if ((sslpolicyerrors & ~System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) == 0
                    && certificate != null
                    && CertificateMatchesHostName(certificate, HostName))
                    return true;
                else
                {
                    return false;
                }
            }

            // 对于其他SSL/TLS错误，一律中止连接
            return (sslpolicyerrors == 0);

        }
        /// <summary>
        /// Collects every DNS name the certificate carries, from the subject and from the subject
        /// alternative name extension, and succeeds if any of them matches hostName under
        /// DnsNameMatches.
        /// </summary>
        private static bool CertificateMatchesHostName(X509Certificate certificate, string hostName)
        {
            // Uses the certificate directly when it is already an X509Certificate2, otherwise
            // wraps it, so GetNameInfo and Extensions are available.
            var cert2 = certificate as X509Certificate2 ?? new X509Certificate2(certificate);
            // Starts with the DNS name the framework reports for the certificate; if there is none
            // the entry is empty and DnsNameMatches rejects it.
            var names = new System.Collections.Generic.List<string> { cert2.GetNameInfo(X509NameType.DnsName, false) };
            foreach (var ext in cert2.Extensions)
            {
                if (ext.Oid == null || ext.Oid.Value != "2.5.29.17")
                    continue;
                // The formatted extension text differs between platforms, with entries such as
                // "DNS Name=a.b.c" or "DNS:a.b.c", so it is split on commas and line breaks and
                // each entry is cut at the first '=' or ':'.
                foreach (var part in ext.Format(false).Split(new[] { ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var entry = part.Trim();
                    var idx = entry.IndexOfAny(new[] { '=', ':' });
                    // Keeps only entries whose label starts with DNS, so IP address and other name
                    // types never count as host names.
                    if (idx > 0 && entry.Substring(0, idx).Trim().StartsWith("DNS", StringComparison.OrdinalIgnoreCase))
                        names.Add(entry.Substring(idx + 1).Trim());
                }
            }
            return names.Any(n => DnsNameMatches(n, hostName));
        }
        /// <summary>
        /// Compares case-insensitively. A pattern matches either when it equals the host name
        /// exactly or when it is a "*." wildcard covering exactly the host's first label. An empty
        /// pattern or host never matches.
        /// </summary>
        private static bool DnsNameMatches(string pattern, string hostName)
        {
            if (string.IsNullOrEmpty(pattern) || string.IsNullOrEmpty(hostName))
                return false;
            if (string.Equals(pattern, hostName, StringComparison.OrdinalIgnoreCase))
                return true;
            if (!pattern.StartsWith("*.", StringComparison.Ordinal))
                return false;
            // For pattern "*.b.c" and host "a.b.c", dot is 1 and both sides reduce to ".b.c", so
            // they match. Host "x.a.b.c" reduces to ".a.b.c" and fails, so the wildcard covers one
            // label only; a host starting with '.' gives dot 0 and fails.
            var dot = hostName.IndexOf('.');
            return dot > 0 && string.Equals(pattern.Substring(1), hostName.Substring(dot), StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Uploads one stream as a single multipart/form-data part and returns the parsed
        /// APICommonResponse. There is no retry or fallback, so network errors reach the caller as
        /// exceptions. The caller keeps ownership of fileStream: it is read from its current
        /// position to its end and is not disposed here.
        /// </summary>
        private static APICommonResponse SendFile(System.IO.Stream fileStream, string filename, string api, long uid = 0, byte[] sesskey = null)
        {
            // The boundary is built from the current tick count in hex, so it changes with every
            // call.
            var boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
            var httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(ServerAddr + "/" + api);
            httpWebRequest.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
            httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            httpWebRequest.Method = "POST";
            httpWebRequest.KeepAlive = true;
            httpWebRequest.Host = HostName;
            // 300000 ms, five minutes, in place of the shared Timeout, to leave time for large
            // uploads.
            httpWebRequest.Timeout = 300000;
            if (uid != 0)
            {
                httpWebRequest.Headers.Add("dyhid", uid.ToString());
                httpWebRequest.Headers.Add("dyhsesskey", Convert.ToBase64String(sesskey));
                httpWebRequest.Headers.Add("dyhapi", WebApis.APIVer);
            }


            // The opening boundary starts with a CRLF, and the closing one ends with "--" as
            // multipart requires; both use the same boundary string as the Content-Type header.
            byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            byte[] endbytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--");
            var fileGetText = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n";

            using (var requestStream = httpWebRequest.GetRequestStream())
            {

                requestStream.Write(boundarybytes, 0, boundarybytes.Length);
                // The form field name is fixed and the filename is inserted as given, encoded as
                // UTF-8.
                var fileGet = string.Format(fileGetText, "uplTheFile", filename);
                var fileGetbyte = System.Text.Encoding.UTF8.GetBytes(fileGet);
                requestStream.Write(fileGetbyte, 0, fileGetbyte.Length);

                byte[] buffer = new byte[2048];
                int bytesRead = 0;

                // Copies in 2048-byte chunks until Read returns 0, so the whole rest of the stream
                // is sent without knowing its length up front.
                while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    requestStream.Write(buffer, 0, bytesRead);
                }
                requestStream.Write(endbytes, 0, endbytes.Length);
            }

            // Status handling mirrors PostJson, but without the WebException catch, so here a
            // failing status can also surface as a thrown WebException.
            using (var httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (IsSuccessStatusCode(httpWebResponse.StatusCode) == false)
                {
                    if (httpWebResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        return new APICommonResponse
                        {
                            ErrorCode = -1,
                            ErrorMessage = "尚未登录，请稍后再试，如问题依旧，请升级客户端"
                        };
                    }
                    Logger.Error($"Fail to call {api}, StatusCode {httpWebResponse.StatusCode}");
                    return new APICommonResponse
                    {
                        ErrorCode = -1,
                        ErrorMessage = "服务器开小差了，请稍后再试"
                    };
                }
                var stream = httpWebResponse.GetResponseStream();
                var result = (new System.IO.StreamReader(stream)).ReadToEnd();
                var ret = Newtonsoft.Json.JsonConvert.DeserializeObject<APICommonResponse>(result);
                return ret;
            }


        }
        /// <summary>
        /// Sends the mobile number, captcha answer and captcha id as 32 hex digits with no hyphens.
        /// Any non-zero ErrorCode, including the -1 from the fallback, is thrown as
        /// ChatClientException.
        /// </summary>
        public static APICommonResponse AccountSendRegisterSms(string mobile, Guid guid, string captcha)
        {
            var r = SendJson(new SendRegisterSMSModel { MobileNumber = mobile, CaptchaValue = captcha, Guid = guid.ToString("N") }, "api/Account/SendRegisterSMS");

            if (r.ErrorCode != 0)
            {
                throw new ChatClientException(r.ErrorCode, r.ErrorMessage);
            }
            return r;
        }
        /// <summary>
        /// Uses the id stored by the last GetCaptcha call, so GetCaptcha must run first and the
        /// captcha answer must come from that download.
        /// </summary>
        public static APICommonResponse AccountSendRegisterSms(string captcha, string mobilenum)
        {
            var ret = WebApis.SendJson(new SendRegisterSMSModel { Guid = _guid.ToString("N"), CaptchaValue = captcha, MobileNumber = mobilenum }, "api/Account/SendRegisterSMS");
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return ret;
        }
        /// <summary>
        /// Same flow as the SMS request with an explicit id, sent to the password-reset endpoint.
        /// </summary>
        public static APICommonResponse AccountSendResetSms(string mobile, Guid guid, string captcha)
        {
            var r = SendJson(new SendResetPasswordSMSModel { MobileNumber = mobile, CaptchaValue = captcha, Guid = guid.ToString("N") }, "api/Account/SendResetPasswordSMS");

            if (r.ErrorCode != 0)
            {
                throw new ChatClientException(r.ErrorCode, r.ErrorMessage);
            }
            return r;
        }
        /// <summary>
        /// Reset-password counterpart of the two-argument register SMS call; it also depends on the
        /// id stored by GetCaptcha.
        /// </summary>
        public static APICommonResponse AccountSendResetPasswordSMS(string captcha, string mobilenum)
        {
            var ret = WebApis.SendJson(new SendResetPasswordSMSModel { Guid = _guid.ToString("N"), CaptchaValue = captcha, MobileNumber = mobilenum }, "api/Account/SendResetPasswordSMS");

            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return ret;
        }
        /// <summary>
        /// Sends the password twice, as Password and ConfirmPassword, so both always agree.
        /// </summary>
        public static APICommonResponse AccountRegister(string name, string mobilecode, string mobnum, string pwd)
        {
            // The cast to byte[] picks the byte-array overload, since a bare null would fit both
            // SendJson overloads. retryCount 1 allows at most two attempts, uid 0 sends no auth
            // headers, and true keeps the body out of the failure log.
            var r = SendJson(new APIRegisterViewModels { Name = name, MobileCode = mobilecode, MobileNum = mobnum, Password = pwd, ConfirmPassword = pwd }, "api/Account/Register", 0, (byte[])null, 1, true);
            if (r.ErrorCode != 0)
            {
                throw new ChatClientException(r.ErrorCode, r.ErrorMessage);
            }
            return r;
        }
        public static APICommonResponse AccountResetPassword(string mobilecode, string mobnum, string pwd)
        {
            // The named argument leaves uid at 0, so no auth headers are sent, and keeps the
            // password out of the log.
            var r = WebApis.SendJson(new APIResetPasswordViewModels { MobileCode = mobilecode, MobileNum = mobnum, Password = pwd, ConfirmPassword = pwd }, "api/Account/ResetPassword", hasSensitiveInfo: true);
            if (r.ErrorCode != 0)
            {
                throw new ChatClientException(r.ErrorCode, r.ErrorMessage);
            }
            return r;
        }

        /// <summary>
        /// Authenticated calls from here on share one pattern: send with the caller's uid and
        /// session key, throw ChatClientException on a non-zero ErrorCode, and otherwise return or
        /// deserialize Results.
        /// </summary>
        public static APICommonResponse RequestAddContact(string username, string intro, long myuid, byte[] sesskey)
        {
            var ret = SendJson(new APIRequestAddFriends { UserName = username, intro = intro }, "api/Account/RequestAddFriend", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return ret;
        }
        public static APICommonResponse AgreeAddContact(long friendid, long messageid, long myuid, byte[] sesskey)
        {
            // Sends both the friend's id and the id of the request message being accepted.
            var ret = SendJson(new APIAddFriendsResponse { friendsid = friendid, MessageID = messageid }, "api/Account/AgreeAddContact", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return ret;
        }
        /// <summary>
        /// Converts the list and casts the group type to its integer value, then delegates to the
        /// list-based overload.
        /// </summary>
        public static long GroupChatCreate(string name, System.Collections.Generic.IList<APICreateGroupChatItem> members, ChatGroupType type, long schoolId, long uid, byte[] sessionKey)
        {
            return GroupChatCreate(name, members.ToList(), (int)type, schoolId, uid, sessionKey);
        }
        public static long GroupChatCreate(string name, System.Collections.Generic.List<APICreateGroupChatItem> Members, int GroupChatType, long SchoolID, long myuid, byte[] sesskey)
        {
            var ret = SendJson(new APICreateGroupChat { Name = name, Members = Members, GroupChatType = GroupChatType, SchoolID = SchoolID }, @"api/GroupChat/Create", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            // Results holds the new group id as decimal text; long.Parse throws FormatException if
            // it holds anything else.
            return long.Parse(ret.Results);
        }
        public static void ChatGroupAddUser(long groupId, long userId, bool asAdmin, long clientUid, byte[] clientKey)
        {
            // JoinType is 1 when the user joins as admin and 0 otherwise.
            var ret = SendJson(new APIAddUserInGroupChat { GroupID = groupId, UserID = userId, JoinType = (byte)(asAdmin ? 1 : 0) }, @"api/GroupChat/AddUser", clientUid, clientKey);
            if (ret != null && ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        public static void LeaveGroupChat(long groupId, long clientId, byte[] clientKey)
        {
            // Leaving uses the remove-user endpoint with the caller's own id as both the target
            // user and the authenticated user.
            var r = SendJson(new APIRemoveUserInGroupChat
            {
                GroupID = groupId,
                UserID = clientId,
            }, @"api/GroupChat/RemoveUser", clientId, clientKey);
            if (r != null && r.ErrorCode != 0)
            {
                throw new ChatClientException(r.ErrorCode, r.ErrorMessage);
            }
        }
        public static void ChatGroupRemoveUser(long groupId, long userId, long clientId, byte[] clientKey)
        {
            // Unlike LeaveGroupChat, the user removed can differ from the authenticated caller.
            var r = SendJson(new APIRemoveUserInGroupChat
            {
                GroupID = groupId,
                UserID = userId,
            }, @"api/GroupChat/RemoveUser", clientId, clientKey);
            if (r != null && r.ErrorCode != 0)
            {
                throw new ChatClientException(r.ErrorCode, r.ErrorMessage);
            }
        }
        public static APIUserInfo SearchUserInfo(string query_string, long myuid, byte[] sesskey)
        {
            var ret = SendJson(new APIRequestSearchUsers { query_string = query_string }, "api/Account/SearchUserInfo", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            // Results is itself a JSON string, so it is deserialized a second time into a single
            // user.
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APIUserInfo>(ret.Results));
        }
        public static System.Collections.Generic.List<APIUserInfo> SearchUserInfo(long school_id, string query_string, long myuid, byte[] sesskey)
        {
            // A school id of 0 or below is rejected with a plain Exception before any request is
            // made.
            if (school_id <= 0)
                throw new Exception("Invalid Parameter");

            var ret = SendJson(new APIRequestSearchUsers { School_ID = school_id, query_string = query_string }, "api/School/SearchUserInfo", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            return (Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<APIUserInfo>>(ret.Results));
        }
        public static APIFileInfo UploadUserFile(System.IO.Stream file_content, string filename, long myuid, byte[] sesskey)
        {
            // Goes through SendFile, so no retry; network errors propagate as exceptions rather
            // than as ErrorCode -1.
            var ret = SendFile(file_content, filename, "API/File/Upload", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APIFileInfo>(ret.Results));
        }
        public static APIFileInfo UploadUserCoverFile(System.IO.Stream file_content, string filename, long myuid, byte[] sesskey)
        {
            // Same as UploadUserFile, posted to the cover endpoint.
            var ret = SendFile(file_content, filename, "API/File/UploadCover", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APIFileInfo>(ret.Results));
        }
        public static void UpdateUserDisplayName(string display_name, long myuid, byte[] sesskey)
        {
            // The caller's uid is sent both in the auth headers and as the Uid field of the body.
            var ret = SendJson(new APIUpdateUserDisplayName { Uid = myuid, DisplayName = display_name }, "api/Account/UpdateUserDisplayName", myuid, sesskey);
            if (ret != null && ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }


        }
        public static APIAvatarInfo UploadUserAvatarImage(System.IO.Stream file_content, string filename, long myuid, byte[] sesskey)
        {
            // The avatar path embeds the caller's uid, for example uid 7 posts to
            // "api/Avatar/User/7".
            var ret = SendFile(file_content, filename, string.Format("api/Avatar/User/{0}", myuid), myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APIAvatarInfo>(ret.Results));
        }
        public static APIAvatarInfo UploadChatGroupAvatarImage(System.IO.Stream file_content, string filename, long group_id, long myuid, byte[] sesskey)
        {
            // The path embeds both ids, so group 3 and uid 7 give "api/Avatar/GroupChat/3/7".
            var ret = SendFile(file_content, filename, string.Format("api/Avatar/GroupChat/{0}/{1}", group_id, myuid), myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APIAvatarInfo>(ret.Results));
        }
        public static System.Collections.Generic.List<APIUserInfo> GetFriends(long myuid, byte[] sesskey)
        {
            // The empty string serializes to the JSON body "" because this endpoint needs no
            // parameters.
            var ret = SendJson("", "api/Account/GetFriendsList", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            return (Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<APIUserInfo>>(ret.Results));
        }
        public static APIUserInfo GetMyUserInfo(long myuid, byte[] sesskey)
        {
            // The empty anonymous object sends {} as the body; unlike most calls, a non-zero
            // ErrorCode returns null here instead of throwing.
            var ret = SendJson(new { }, @"api/Account/GetUserInfo", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                return null;
            }

            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APIUserInfo>(ret.Results));
        }

        public static System.Collections.Generic.List<APIUserInfo> GetChatGroupUsersInfo(long chatgroup, long myuid, byte[] sesskey)
        {
            // GetUsersInfoByMsgID posts to the same endpoint; RouteBy tells the server whether Id
            // is a chat group or a message.
            var ret = SendJson(new APIReqGetUsersInfo { Id = chatgroup, RouteBy = APIRelationshipVia.ChatGroup }, @"api/Account/GetUsersInfo", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            return (Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<APIUserInfo>>(ret.Results));
        }
        public static System.Collections.Generic.List<APIUserInfo> GetUsersInfoByMsgID(long instancereceivetime, long myuid, byte[] sesskey)
        {
            // The message's receive time is sent as the Id, routed by message.
            var ret = SendJson(new APIReqGetUsersInfo { Id = instancereceivetime, RouteBy = APIRelationshipVia.Message }, @"api/Account/GetUsersInfo", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            return (Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<APIUserInfo>>(ret.Results));
        }
        public static System.Collections.Generic.List<APISchool> GetSchoolList(long myuid, byte[] sesskey)
        {
            var ret = SendJson("", "api/Account/GetSchoolList", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<APISchool>>(ret.Results));

        }
        /// <summary>
        /// The response is discarded, so a non-zero ErrorCode, including the fallback's -1, is not
        /// reported to the caller.
        /// </summary>
        public static void UpdatePushInfo(long devid, string provider, string devicetoken, Platform os, long myuid, byte[] sesskey)
        {
            SendJson(new APIUpdatePushInfo { Provider = provider, DeviceToken = devicetoken, Devid = devid, os = os }, "api/Account/UpdatePushInfo", myuid, sesskey);
        }

        public static void RemovePushInfo(string provider, string devicetoken, Platform os, long myuid, byte[] sesskey)
        {
            // As with UpdatePushInfo, the result is ignored.
            SendJson(new APIRemovePushInfo { Provider = provider, DeviceToken = devicetoken, os = os }, "api/Account/RemovePushInfo", myuid, sesskey);
        }

        /// <summary>
        /// Takes a key-producing delegate and so uses the second SendJson overload, which asks for
        /// a fresh key on each attempt; the number is the whole JSON body and the result is
        /// ignored.
        /// </summary>
        public static void UpdateBadgeNumber(long num, long myuid, Func<byte[]> sesskey)
        {
            SendJson(num, "api/Account/UpdateBadgeNumber", myuid, sesskey);
        }

        public static long CreateSchool(string s, long myuid, byte[] sesskey)
        {
            // The school name is sent as a bare JSON string, and the new school id comes back as
            // decimal text in Results.
            var ret = SendJson(s, "api/School/CreateSchool", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            var sid = long.Parse(ret.Results);
            return sid;
        }
        public static System.Collections.Generic.List<APIRespClassInfo> GetClassList(long schoolid, long myuid, byte[] sesskey)
        {
            // The school id is serialized as a bare JSON number, so 42 is sent as 42.
            var ret = SendJson(schoolid, "api/School/GetClassList", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<APIRespClassInfo>>(ret.Results));
        }
        public static System.Collections.Generic.List<APIUserInfo> GetTeacherList(long schoolid, long myuid, byte[] sesskey)
        {
            var ret = SendJson(schoolid, "api/School/GetTeacherList", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<APIUserInfo>>(ret.Results));
        }
        public static APIRespClassInfo CreateClass(string className, long schoolId, long clientUid, byte[] clientSessionKey)
        {
            // Returns the created class as deserialized from Results.
            var ret = SendJson(new APIReqCreateClass { ClassName = className, SchoolID = schoolId }, "api/School/CreateClass", clientUid, clientSessionKey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APIRespClassInfo>(ret.Results));
        }

        public static void AddTeachers(long schoolid, System.Collections.Generic.List<long> uids, long myuid, byte[] sesskey)
        {
            // Sends the school id with the full list of user ids to add as teachers in one
            // request.
            var ret = SendJson(new APIReqAddTeachers { SchoolID = schoolid, Ids = uids }, "api/School/AddTeachers", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        public static APIGroupChatInfo GetGroupChatInfo(long gid, long myuid, byte[] sesskey)
        {
            // Id 0 is rejected with InvalidDataException before any request is made.
            if (gid == 0)
                throw new System.IO.InvalidDataException("参数不正确，请升级到最新版");
            // Sent as a JSON string, not a number: gid 42 becomes "42" in quotes, unlike
            // GetClassList, which sends a bare number.
            var ret = SendJson(gid.ToString(), "api/GroupChat/GetInfo", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APIGroupChatInfo>(ret.Results));
        }
        public static System.Collections.Generic.List<long> GetChatGroupList(long myuid, byte[] sesskey)
        {
            // Results holds a JSON array of group ids.
            var ret = SendJson("", "api/Account/GetChatGroupList", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

            return (Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<long>>(ret.Results));
        }
        public static APINotificationInfo SendNotification(APISendNotification req, long myuid, byte[] sesskey)
        {
            // retryCount 1 limits sending to at most two attempts.
            var ret = SendJson(req, @"api/Notification/SendNotification", myuid, sesskey, retryCount: 1);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APINotificationInfo>(ret.Results));
        }
        public static APINotificationDetailInfo GetNotification(long id, long clientUid, byte[] clientKey)
        {
            // Builds the request from the id; the overload below takes a ready-made request
            // instead.
            var ret = SendJson(new APIGetNotification { ID = id }, @"api/Notification/GetNotification", clientUid, clientKey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APINotificationDetailInfo>(ret.Results));
        }
        public static APINotificationDetailInfo GetNotification(APIGetNotification req, long myuid, byte[] sesskey)
        {
            var ret = SendJson(req, @"api/Notification/GetNotification", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APINotificationDetailInfo>(ret.Results));
        }

        public static APINotificationStatusInfo GetNotificationStatus(long id, long clientId, byte[] clientKey)
        {
            // Same id-only convenience as GetNotification, for the status endpoint.
            var ret = SendJson(new APIGetNotificationStatus { ID = id }, @"api/Notification/GetNotificationStatus", clientId, clientKey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APINotificationStatusInfo>(ret.Results));
        }
        public static APINotificationStatusInfo GetNotificationStatus(APIGetNotificationStatus req, long myuid, byte[] sesskey)
        {
            var ret = SendJson(req, @"api/Notification/GetNotificationStatus", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APINotificationStatusInfo>(ret.Results));
        }
        public static void UpdateNotificationStatus(long id, byte status, long clientId, byte[] clientKey)
        {
            // A status code of 0 counts as success here; any other code throws
            // ChatClientException.
            var ret = SendJson(new APIUpdateNotificationStatus { ID = id, Status = status }, @"api/Notification/UpdateStatus", clientId, clientKey);
            if (ret != null && ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        public static long UpdateNotificationStatus(APIUpdateNotificationStatus req, long myuid, byte[] sesskey)
        {
            // Returns the ErrorCode instead of throwing, so 0 means success and -1 can also come
            // from the fallback after network failure.
            var ret = SendJson(req, @"api/Notification/UpdateStatus", myuid, sesskey);
            return ret.ErrorCode;
        }
        public static long SendReadStatus(string lis, long myuid, byte[] sesskey)
        {
            // Posts the string as-is as a JSON string and returns the ErrorCode without throwing.
            var ret = WebApis.SendJson(lis, "api/Message/Read", myuid, sesskey);
            return ret.ErrorCode;
        }
        public static long DeleteMessage(long instancereceivetime, long myuid, byte[] sesskey)
        {
            // The message's receive time identifies the message to delete; the ErrorCode is
            // returned, not thrown.
            var ret = SendJson(instancereceivetime, "api/Message/Delete", myuid, sesskey);
            return ret.ErrorCode;
        }
        public static System.Collections.Generic.List<APIUserFigure> GetUsersFigure(long myuid, byte[] sesskey)
        {
            var ret = SendJson("", "api/Account/GetUsersFigure", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<APIUserFigure>>(ret.Results));

        }
        public static void SetUserRemarkName(long uid, UidType ty, string name, long myuid, byte[] sesskey)
        {
            // IdType tells the server what kind of id Id is.
            var ret = SendJson(new APIReqSetUserRemarkName { Id = uid, IdType = ty, Name = name }, "api/Account/SetUserRemarkName", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        public static void UserFigureSetUserShowDisplayName(long uid, UidType ty, byte showDisplayName, long myuid, byte[] sesskey)
        {
            // Same Id and IdType pair as SetUserRemarkName, carrying a show-name flag byte instead
            // of a name.
            var ret = SendJson(new APIReqSetUserShowDisplayName { Id = uid, IdType = ty, ShowDisplayName = showDisplayName }, "api/Account/SetUserShowDisplayName", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        public static void UserFigureSetUserMuted(long uid, UidType ty, byte Muted, long myuid, byte[] sesskey)
        {
            // Same Id and IdType pair, carrying a mute flag byte.
            var ret = SendJson(new APIReqSetUserMute { Id = uid, IdType = ty, Muted = Muted }, "api/Account/SetUserMuted", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }

        }
        public static void ChatGroupSetUserNickName(long gid, string displayName, long myuid, byte[] sesskey)
        {
            var ret = SendJson(new APIChatGroupSetUserDisplayName { Gid = gid, DisplayName = displayName }, "api/GroupChat/SetUserNickName", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        public static void SetChatGroupDisplayName(long gid, string displayName, long myuid, byte[] sesskey)
        {
            var ret = SendJson(new APIChatGroupSetDisplayName { Gid = gid, DisplayName = displayName }, "api/GroupChat/SetDisplayName", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        public static void ChatGroupSetMuted(long gid, bool muteButAdmin, System.Collections.Generic.List<Tuple<int, int>> muteUtcTime, long myuid, byte[] sesskey)
        {
            // MuteUtcTime is sent as a list of integer pairs alongside the flag that keeps admins
            // unmuted.
            var ret = SendJson(new APIChatGroupUpdateMute { Gid = gid, MuteButAdmin = muteButAdmin, MuteUtcTime = muteUtcTime }, "api/GroupChat/UpdateMuteSetting", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        public static void ChatGroupSetReject(long gid, bool rejectButAdmin, long myuid, byte[] sesskey)
        {
            var ret = SendJson(new APIChatGroupUpdateReject { Gid = gid, RejectButAdmin = rejectButAdmin }, "api/GroupChat/UpdateRejectSetting", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        public static void ChatGroupSetAddUserPolicy(long gid, bool rejectButAdmin, long myuid, byte[] sesskey)
        {
            // The boolean is sent as an integer policy, 1 when true and 0 when false.
            var ret = SendJson(new APIChatGroupUpdateAddUserPolicy { Gid = gid, AddUserPolicy = rejectButAdmin ? 1 : 0 }, "api/GroupChat/UpdateAddUserPolicy", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        [Obsolete("These information are returned by another API.")]
        public static APIGroupChatSettings ChatGroupGetSetting(long gid, long myuid, byte[] sesskey)
        {
            // Like GetGroupChatInfo, sends the group id as a quoted JSON string; the attribute
            // makes callers get a compiler warning.
            var ret = SendJson(gid.ToString(), "api/GroupChat/GetSetting", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<APIGroupChatSettings>(ret.Results));

        }
        public static void ChangeMemberInvisible(long gid, bool memberInvisible, long myuid, byte[] sesskey)
        {
            var ret = SendJson(new APIChatGroupMemVisible { Gid = gid, MemberInvisible = memberInvisible }, "api/GroupChat/ChangeMemberInvisible", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }
        public static void ChangeCouldViewMemberInfo(long gid, bool couldNotViewMemberInfo, long myuid, byte[] sesskey)
        {
            // The flag is sent as given, so true means members cannot view member info.
            var ret = SendJson(new APIChatGroupViewMemberInfo { Gid = gid, CouldNotViewMemberInfo = couldNotViewMemberInfo }, "api/GroupChat/ChangeCouldViewMemberInfo", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
        }

        public static Bellanex.Chat.Common.Protocol.SyncResponseMessage GetMyMessage(long uid, UidType uidtype, long since, long totime, int msgmaxnum, long myuid, byte[] sesskey)
        {
            // Asks for messages between sinceTime and toTime, capped at maxmsgnum, for the given
            // id and id type; Results is parsed as a sync response message.
            var ret = SendJson(new APIGetMessages
            {
                id = uid, uidtype = uidtype, sinceTime = since, toTime = totime, maxmsgnum = msgmaxnum
            }, "api/Message/GetMyMessages", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<Bellanex.Chat.Common.Protocol.SyncResponseMessage>(ret.Results));
        }

        public static Bellanex.Chat.Common.Protocol.SyncResponseMessage GetGroupChatMessages(long gid, long since, long totime, int msgmaxnum, long myuid, byte[] sesskey)
        {
            // Group form of GetMyMessage: the id type is fixed to GroupChat and it posts to the
            // group history endpoint.
            var ret = SendJson(new APIGetMessages { id = gid, uidtype = UidType.GroupChat, sinceTime = since, toTime = totime, maxmsgnum = msgmaxnum }, "api/GroupChat/GetHistoryMessages", myuid, sesskey);
            if (ret.ErrorCode != 0)
            {
                throw new ChatClientException(ret.ErrorCode, ret.ErrorMessage);
            }
            return (Newtonsoft.Json.JsonConvert.DeserializeObject<Bellanex.Chat.Common.Protocol.SyncResponseMessage>(ret.Results));
        }


    }

}
