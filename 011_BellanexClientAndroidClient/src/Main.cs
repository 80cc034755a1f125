/*
 * Sets up the Android application process: crash reporting, analytics, SQLite, image loading,
 * emoji, barcode scanning, a video cache, notification channels and at most one push service are
 * started in OnCreate. Static properties then expose the context, default preferences, chat client
 * and media cache to the rest of the app. Each launch clears the stored push provider, token and
 * hook flag, then registers a preference listener that sends any newly written push token to the
 * client. StartEventListeners must be called afterwards to hook foreground and connectivity
 * changes, which re-check the client connection on a background task.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Preferences;
using Android.Util;
using Com.Google.Android.Exoplayer2.Upstream.Cache;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.Callbacks;
using Bellanex.Client.AndroidClient.Notifications;
using Bellanex.Client.AndroidClient.Utilities;
using FFImageLoading;
using FFImageLoading.Config;
using FFImageLoading.Helpers;
using JiGuang.JPush.API;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Plugin.Connectivity;
using Sentry;
using SQLitePCL;
using System;
using System.IO;
using System.Threading.Tasks;
using VannikTech.Emojis;
using VannikTech.Emojis.Google;
using Selvabex.Push;
using ZXing.Mobile;

namespace Bellanex.Client.AndroidClient
{
    /// <summary>
    /// Forwards FFImageLoading's log calls to NLog, and skips them when no logger is returned.
    /// </summary>
    internal class FFImageLoadingLogger : IMiniLogger
    {
        public void Debug(string message) => NLog.LogManager.GetCurrentClassLogger()?.Debug(message);

        public void Error(string errorMessage) => NLog.LogManager.GetCurrentClassLogger()?.Error(errorMessage);

        public void Error(string errorMessage, Exception exception) => NLog.LogManager.GetCurrentClassLogger()?.Error(exception, errorMessage);
    }

    [Application(
        Label = "@string/app_name",
        Description = "@string/app_desc",
        Theme = "@style/RENVILIN.App",
        Name = "com.bellanex.android.MainApp",
        Icon = "@mipmap/launcher",
        Debuggable = false,
        ResizeableActivity = false,
        SupportsRtl = false,
        LargeHeap = true,
        AllowBackup = false,
        UsesCleartextTraffic = true
        )]
    public class Main : Application, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        private static IDisposable Sentry;

        /// <summary>
        /// Starts as true and is only cleared here by OnTrimMemory, so the process counts as
        /// foreground until the UI is first hidden.
        /// </summary>
        private bool foreground = true;

        protected Main(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler ForegroundStateChange;

        public static Context AppContext { get; private set; }
        public static ISharedPreferences Settings { get; private set; }
        public static ViewModelClient Client => GlobalConfig.Instance.VMClient;
        public static MessageParameterResolver MessageResolver => GlobalConfig.Instance.MessageResolver;
        public static SimpleCache MediaPlayerCache { get; private set; }

        private ActivityLifecycleCallbacks GlobalActivityCallbacks { get; set; }

        public bool IsInForeground
        {
            get
            {
                return foreground;
            }
            set
            {
                // The event is raised only on a real change. Setting true while already true
                // raises nothing, but true to false raises it once.
                bool fire = foreground != value;

                foreground = value;

                if (fire)
                {
                    ForegroundStateChange?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public static string InstanceId { get; internal set; }

        /// <summary>
        /// Every field and static property that other members read is assigned here, so none of
        /// them is usable before this runs.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();

            AppContext = ApplicationContext;
            Settings = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);

            GlobalActivityCallbacks = new ActivityLifecycleCallbacks();

            RegisterActivityLifecycleCallbacks(GlobalActivityCallbacks);

            Sentry = SentrySdk.Init(options =>
            {
                options.Dsn = new Sentry.Dsn("https://SENTRY_PUBLIC_KEY@127.0.0.1/SENTRY_PROJECT_ID");
                options.Environment = "Release";
                options.Debug = false;
                options.Release = AppHelpers.GetReleaseVersion(AppContext);
            });

            AppCenter.Start("APPCENTER_APP_SECRET", typeof(Analytics));
            Batteries.Init();
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this);

            // The first supported provider wins, in this order: LANBETEC, then PushClient, then JPush.
            // On MIUI with neither of the first two, no push service or channels are set up here.
            if (Lanbetec.MCS.PushManager.IsSupportPush(Android.App.Application.Context))
            {
                NotificationHelpers.CreateChannels(ApplicationContext);
                Lanbetec.MCS.PushManager.Instance.PushCallback = new LANBETECPushCallback(Android.App.Application.Context);
                Lanbetec.MCS.PushManager.Instance.SetAppKeySecret("LANBETEC_APP_KEY", "LANBETEC_APP_SECRET");
            }
            else if (PushClient.GetInstance(ApplicationContext).IsSupport)
            {
                NotificationHelpers.CreateChannels(ApplicationContext);
                PushClient.GetInstance(ApplicationContext).Initialize();
            }
            else
            {
                if (!OSHelpers.IsRunningMIUI())
                {
                    NotificationHelpers.CreateChannels(ApplicationContext);
                    JPushInterface.Init(ApplicationContext);
                }
            }

            EmojiManager.Install(new GoogleEmojiProvider());
            MobileBarcodeScanner.Initialize(this);

            // The disk cache keeps images for 90 days. The memory cache is cleared on
            // out-of-memory and again in OnTrimMemory.
            ImageService.Instance.Initialize(new Configuration
            {
                DiskCacheDuration = TimeSpan.FromDays(90),
                AnimateGifs = true,
                Logger = new FFImageLoadingLogger(),
                TransformPlaceholders = false,
                ClearMemoryCacheOnOutOfMemory = true,
                HttpHeadersTimeout = 8,
                HttpReadTimeout = 30,
            });

            // The directory is created before SimpleCache is given it. The evictor drops least
            // recently used entries past 100 * 1024 * 1024 = 104,857,600 bytes.
            Directory.CreateDirectory(Path.Combine(CacheDir.AbsolutePath, "Videos"));
            MediaPlayerCache = new SimpleCache(new Java.IO.File(CacheDir, "Videos"), new LeastRecentlyUsedCacheEvictor(100 * 1024 * 1024));

            // Defaults are written only when the key is missing, so a stored push choice survives
            // later launches.
            if (!Settings.Contains("EnablePush"))
            {
                Settings.Edit()
                    .PutBoolean("EnablePush", true)
                    .PutString("NotificationIcon", "0")
                    .Commit();
            }

            // Any token from an earlier run is discarded. OnSharedPreferenceChanged then waits
            // until this launch's push code writes a new provider and token.
            Settings.Edit()
                .PutInt("PushProvider", -1)
                .PutString("PushToken", string.Empty)
                .Commit();

            // Clearing the flag lets StartEventListeners hook its events once in each new process.
            Settings.Edit()
                .PutBoolean("SystemEventsHooked", false)
                .Commit();

            // Registered after the resets above, so writing the empty token does not reach
            // OnSharedPreferenceChanged.
            Settings.RegisterOnSharedPreferenceChangeListener(this);
        }

        /// <summary>
        /// The stored flag makes repeated calls do nothing, so the handlers are not added twice
        /// within one launch.
        /// </summary>
        public void StartEventListeners()
        {
            if (Settings.GetBoolean("SystemEventsHooked", false))
            {
                return;
            }

            ForegroundStateChange += ForegroundChange;

            // Connectivity changes are hooked only where the plugin reports support. Foreground
            // changes are always hooked.
            if (CrossConnectivity.IsSupported)
            {
                CrossConnectivity.Current.ConnectivityChanged += OnConnectivityChanged;
            }

            Settings.Edit()
                .PutBoolean("SystemEventsHooked", true)
                .Commit();
        }

        private void OnConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs args)
        {
            // Runs off the calling thread. Without a stored login it does nothing. Exceptions from
            // the check are logged instead of being left on the task.
            Task.Run(() =>
            {
                if (Client?.IsLoginExist() != true)
                {
                    return;
                }

                try
                {
                    Client.CheckConnection();
                }
                catch (Exception e)
                {
                    NLog.LogManager.GetCurrentClassLogger()?.Error(e);
                }
            });
        }

        private void ForegroundChange(object sender, EventArgs args)
        {
            Task.Run(() =>
            {
                if (Client?.IsLoginExist() != true)
                {
                    return;
                }
                // Only a change into the foreground triggers a check. Moving to the background,
                // for example after OnTrimMemory with UiHidden, does nothing.
                if (IsInForeground)
                {
                    try
                    {
                        Client.CheckConnection();
                    }
                    catch (Exception e)
                    {
                        NLog.LogManager.GetCurrentClassLogger()?.Error(e);
                    }
                }
            });
        }

        /// <summary>
        /// Every trim level empties the image memory cache and forces a full collection of all
        /// generations.
        /// </summary>
        public override void OnTrimMemory(TrimMemory level)
        {
            ImageService.Instance.InvalidateMemoryCache();

            // This can only clear the flag. With UiHidden the value becomes false and
            // ForegroundStateChange fires. Other levels leave the flag unchanged.
            IsInForeground &= level != TrimMemory.UiHidden;

            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);

            base.OnTrimMemory(level);
        }

        /// <summary>
        /// Detaches the handlers from StartEventListeners and the lifecycle callbacks, then
        /// releases the video cache and the Sentry handle.
        /// </summary>
        public override void OnTerminate()
        {
            ForegroundStateChange -= ForegroundChange;
            CrossConnectivity.Current.ConnectivityChanged -= OnConnectivityChanged;

            UnregisterActivityLifecycleCallbacks(GlobalActivityCallbacks);

            MediaPlayerCache?.Release();
            Sentry?.Dispose();

            base.OnTerminate();
        }

        /// <summary>
        /// Reacts only to writes of the token key, and reads the provider saved beside it. The
        /// provider must therefore be written before the token, or the check below returns while it
        /// is still -1.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            if (key != "PushToken")
            {
                return;
            }

            var provider = sharedPreferences.GetInt("PushProvider", -1);
            var token = sharedPreferences.GetString("PushToken", string.Empty);

            if (provider == -1 || string.IsNullOrEmpty(token))
            {
                return;
            }
            string providerName;

            // Maps the stored number to the name sent with the token. A number outside these five
            // cases gives an empty name and nothing is sent.
            switch ((PushProvider)provider)
            {
                case PushProvider.JiGuang: providerName = "JPush"; break;
                case PushProvider.GalvoRio: providerName = "HMS"; break;
                case PushProvider.XiaoMi: providerName = "MI"; break;
                case PushProvider.Lanbetec: providerName = "LANBETEC"; break;
                case PushProvider.Selvabex: providerName = "SELVABEX"; break;
                default: providerName = string.Empty; break;
            }

            if (string.IsNullOrEmpty(providerName))
            {
                return;
            }

            // The connection check runs only when a login exists, but the token is sent in both
            // cases. Any failure in either call is logged.
            Task.Run(() =>
            {
                try
                {
                    if (Client.IsLoginExist())
                    {
                        Client.CheckConnection();
                    }

                    Client.SetDeviceToken(Bellanex.Interfaces.Platform.Android, token, providerName);
                }
                catch (Exception e)
                {
                    NLog.LogManager.GetCurrentClassLogger()?.Error(e);
                }
            });
        }
    }
}
