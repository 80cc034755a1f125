/*
 * Holds shared client helpers: a process-wide configuration singleton, display and
 * registration-input helpers, logging setup, database extension methods and a custom log target.
 * InitLog wires the logging pieces together: it reads or creates a persisted app id, builds a
 * RenvilinNlogTarget from the server address in the client config, and sets the target's static
 * AppId and CachePath before installing it as the NLog configuration. Log events are buffered in
 * memory by the target and sent to the server one batch at a time by a single-threaded dataflow
 * block, and a cache file holds a batch whose send threw.
 */
using Bellanex.Interfaces;
using Newtonsoft.Json;
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Bellanex.ChatClient
{
    /// <summary>
    /// Only one instance exists, created by the static constructor; VMClient and MessageResolver
    /// stay null until something assigns them.
    /// </summary>
    public sealed class GlobalConfig
    {
        private static readonly GlobalConfig Singleton;

        static GlobalConfig()
        {
            Singleton = new GlobalConfig();
        }

        private GlobalConfig()
        {
        }

        public static GlobalConfig Instance { get { return Singleton; } }

        public ViewModelClient VMClient { get; set; }

        public MessageParameterResolver MessageResolver { get; set; }

    }

    public static class CommonFunctions
    {
        /// <summary>
        /// Formats a UTC timestamp in local time for a list view. A time on the same day shows only
        /// HH:mm, one or two days back get a word prefix, other days of the current year show M/d
        /// HH:mm, and other years add the year. Example: today is day 100 and the local day is 98,
        /// so the difference is 2 and the two-days-ago prefix is used.
        /// </summary>
        public static string GetHomePageShortTimeString(DateTime utc)
        {
            var now = DateTime.Now;
            var local = utc.ToLocalTime();
            if (local.Year == now.Year)
            {
                // A timestamp later in the year than now gives a negative difference and falls to
                // the default format.
                switch (now.DayOfYear - local.DayOfYear)
                {
                    case 0: return local.ToString("HH:mm");
                    case 1: return $"昨天 {local:HH:mm}";
                    case 2: return $"前天 {local:HH:mm}";
                    default: return local.ToString("M/d HH:mm");
                }
            }
            else
            {
                return local.ToString("yyyy/M/d HH:mm");
            }
        }

        /// <summary>
        /// Validates registration fields in order and stops at the first failure, returning a
        /// prompt message and setting i to the failing field: 1 nickname, 2 mobile number, 3
        /// captcha, 4 password. On success i is 0 and the message is empty. Through ref it also
        /// returns normalized values: nickname, mobile and captcha are trimmed, the nickname is cut
        /// to 16 characters and the password to 32.
        /// </summary>
        public static string CheckReg(ref string displayname, ref string mobilenum, ref string captcha, ref string etpwd, out int i)
        {
            string msg = "";
            displayname = displayname.Trim();
            if (string.IsNullOrWhiteSpace(displayname))
            {
                i = 1;
                msg = "请输入昵称";
                return msg;
            }
            if (displayname.Length > 16)
            {
                displayname = displayname.Substring(0, 16);
            }

            mobilenum = mobilenum.Trim();
            if (string.IsNullOrWhiteSpace(mobilenum))
            {
                i = 2;
                msg = "请输入11位手机号";
                return msg;
            }
            // Only the length is checked, so any 11 characters pass.
            if (mobilenum.Length != 11)
            {
                i = 2;
                msg = "手机号不是11位";
                return msg;
            }

            captcha = captcha.Trim();
            if (string.IsNullOrWhiteSpace(captcha))
            {
                i = 3;
                msg = "请输入验证码";
                return msg;
            }

            // The password is not trimmed, so spaces count toward the 4-character minimum.
            if (etpwd.Length < 4)
            {
                i = 4;
                msg = "密码最少是4位";
                return msg;
            }
            if (etpwd.Length > 32)
            {
                etpwd = etpwd.Substring(0, 32);
            }

            i = 0;
            return msg;
        }

        /// <summary>
        /// Routes every log level to one target that posts to the not-logged-in API server.
        /// </summary>
        public static void InitLog(IPlatformInfo pinfo)
        {
            var id = GetAppId(pinfo);
            var cc = ClientConfig.LoadFromString(pinfo.GetClientConfig());
            var config = new LoggingConfiguration();
            var dt = new RenvilinNlogTarget(cc.GetNotLoggedInAPIServer());
            // AppId and CachePath are static and read by every send, so they are set before
            // LogManager.Configuration starts routing events; the constructor call above has
            // already set the static ApiAddr.
            RenvilinNlogTarget.AppId = id;
            RenvilinNlogTarget.CachePath = pinfo.GetRootFolder();
            config.AddTarget("RENVILINLogServer", dt);
            config.AddRuleForAllLevels("RENVILINLogServer");
            LogManager.Configuration = config;
        }

        /// <summary>
        /// Returns the installation id kept in AppInsId.txt under the root folder. On first run it
        /// writes a new GUID in 32-hex-digit N format, so later runs reuse the same id.
        /// </summary>
        public static string GetAppId(IPlatformInfo pinfo)
        {
            var p = Path.Combine(pinfo.GetRootFolder(), "AppInsId.txt");
            if (File.Exists(p))
            {
                return File.ReadAllText(p);
            }
            var s = Guid.NewGuid().ToString("N");
            File.WriteAllText(p, s);
            return s;
        }

    }

    internal class ConnectionCommand
    {
        public ConnectionCommandType Cmd;
        public string UserName;
        public string Password;
        public bool Force;
        public Action<Exception> FinishCallBack;
    }

    /// <summary>
    /// Extension methods that open the connection on demand and run raw command text; only
    /// ExecuteReader attaches parameters.
    /// </summary>
    internal static class DBHelper
    {
        public static object ExecuteScalar(this DbConnection conn, string cmdstr)
        {
            EnsureConnectionOpen(conn);
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = cmdstr;
                return cmd.ExecuteScalar();
            }
        }

        public static int Execute(this DbConnection conn, string cmdstr)
        {
            EnsureConnectionOpen(conn);
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = cmdstr;
                return cmd.ExecuteNonQuery();
            }
        }

        private static void EnsureConnectionOpen(DbConnection conn)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
        }

        /// <summary>
        /// The returned reader belongs to the caller, who disposes it.
        /// </summary>
        public static DbDataReader ExecuteReader(this DbConnection conn, string cmdstr, System.Collections.Generic.IEnumerable<DbParameter> para = null)
        {
            EnsureConnectionOpen(conn);
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = cmdstr;
                if (para != null)
                {
                    foreach (var p in para)
                    {
                        cmd.Parameters.Add(p);
                    }
                }
                return cmd.ExecuteReader();
            }
        }

    }

    /// <summary>
    /// Batches rendered events in a static list and hands sending to a static ActionBlock, so all
    /// instances share one buffer, one endpoint and one cache file.
    /// </summary>
    public sealed class RenvilinNlogTarget : TargetWithLayout
    {
        public static string ApiAddr { get; set; }

        public const string LogFileName = "RENVILIN App.log";

        public static string AppId { get; set; }

        public static string CachePath { get; set; }

        private static readonly ActionBlock<int> logSendingQueue;

        static RenvilinNlogTarget()
        {

            // MaxDegreeOfParallelism 1 keeps sends one at a time. With BoundedCapacity 1000 a Post
            // to a full queue is refused, but the text stays in the list and goes out with the
            // next send.
            logSendingQueue = new ActionBlock<int>(SendLogToServer, new ExecutionDataflowBlockOptions()
            {
                BoundedCapacity = 1000,
                MaxDegreeOfParallelism = 1,
            });
        }

        private static System.Collections.Generic.List<string> logs = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Merges cached text from an earlier failed send with the buffered entries and posts them
        /// with an AppId header; the int argument only triggers the run and is ignored. If posting
        /// throws, the whole merged text is written back to the cache file for the next attempt.
        /// </summary>
        private static async Task SendLogToServer(int obj)
        {
            var ms = string.Empty;
            try
            {
                if (System.IO.File.Exists(Path.Combine(CachePath, LogFileName)))
                {
                    ms += File.ReadAllText(Path.Combine(CachePath, LogFileName), Encoding.UTF8);
                    try
                    {
                        // The cache file is deleted right after reading so its text is not sent
                        // twice; a failed delete is ignored.
                        File.Delete(Path.Combine(CachePath, LogFileName));
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
            }

            lock (logs)
            {
                // A token whose entries were already taken by an earlier send finds nothing and
                // returns without a request.
                if (logs.Count == 0 && string.IsNullOrEmpty(ms))
                {
                    return;
                }
                ms += string.Join(Environment.NewLine, logs);
                logs.Clear();
            }

            try
            {
                HttpContent content = new StringContent(ms);
                content.Headers?.Add("AppId", AppId);
                await httpClient.PostAsync(ApiAddr, content);
            }
            catch
            {
                try
                {
                    System.IO.File.WriteAllText(Path.Combine(CachePath, LogFileName), ms, System.Text.Encoding.UTF8);
                    return;
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the static ApiAddr from the host, so the last constructed target decides where
        /// every batch goes.
        /// </summary>
        public RenvilinNlogTarget(string hostname)
        {
            ApiAddr = hostname + "/api/App/ErrorReport";
            // Each entry is the timestamp, uppercase level, logger and quoted message, followed by
            // an exception block with type, message and stack trace, and up to 10 levels of inner
            // exceptions, each led by =>.
            Layout = "${longdate} [${level:uppercase=true}] ${logger}: \"${message}\"" +
            Environment.NewLine + "=> ${exception:format=Type,Message,StackTrace:separator=" + Environment.NewLine + ":innerExceptionSeparator=" +
                Environment.NewLine + "=> :maxInnerExceptionLevel=10}" + Environment.NewLine;
        }

        private static readonly HttpClient httpClient = new HttpClient();

        protected override void Write(LogEventInfo logEvent)
        {
            var s = Layout.Render(logEvent);
            lock (logs)
            {
                // At 1000 pending entries, new ones are dropped until a send clears the list.
                if (logs.Count < 1000)
                {
                    logs.Add(s);
                }
            }
            logSendingQueue.Post(0);
        }
    }
}
