// Stand-in for the device parts of Mono.Android: Android.Hardware (sensors), Android.Media (player,
// recorder, media inspection), Android.OS device services (Vibrator, PowerManager, Environment),
// Android.InputMethodServices (the on-screen keyboard) and the notification classes of Android.App.
// There is no device here: these do nothing and give empty or default answers.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Hardware
{
    public enum SensorType { Accelerometer = 1, MagneticField = 2, Orientation = 3, Gyroscope = 4, Light = 5, Pressure = 6, Proximity = 8, Gravity = 9 }
    public enum SensorDelay { Fastest = 0, Game = 1, Ui = 2, Normal = 3 }
    public enum SensorStatus { NoContact = -1, Unreliable = 0, AccuracyLow = 1, AccuracyMedium = 2, AccuracyHigh = 3 }

    public class Sensor : Java.Lang.Object
    {
        public SensorType Type { get; set; }
        public float MaximumRange { get; set; }
        public string Name { get; set; }
    }

    public class SensorEvent : Java.Lang.Object
    {
        public Sensor Sensor { get; set; }
        public IList<float> Values { get; set; } = new List<float>();
        public SensorStatus Accuracy { get; set; }
        public long Timestamp { get; set; }
    }

    public interface ISensorEventListener : IJavaObject
    {
        void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    /// <summary>No sensors on this machine: GetDefaultSensor gives null.</summary>
    public class SensorManager : Java.Lang.Object
    {
        public Sensor GetDefaultSensor(SensorType type) => null;
        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs) => false;
        public void UnregisterListener(ISensorEventListener listener) { }
        public void UnregisterListener(ISensorEventListener listener, Sensor sensor) { }
    }
}

namespace Android.OS
{
    public class VibrationEffect : Java.Lang.Object
    {
        public const int DefaultAmplitude = -1;
        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) => new VibrationEffect();
        public static VibrationEffect CreateWaveform(long[] timings, int repeat) => new VibrationEffect();
        public static VibrationEffect CreateWaveform(long[] timings, int[] amplitudes, int repeat) => new VibrationEffect();
    }

    /// <summary>No vibrator here: HasVibrator is false and Vibrate does nothing.</summary>
    public class Vibrator : Java.Lang.Object
    {
        public bool HasVibrator => false;
        public void Vibrate(long milliseconds) { }
        public void Vibrate(long[] pattern, int repeat) { }
        public void Vibrate(VibrationEffect vibe) { }
        public void Cancel() { }
    }

    [Flags]
    public enum WakeLockFlags { Partial = 1, ScreenDim = 6, ScreenBright = 10, Full = 26, ProximityScreenOff = 32, AcquireCausesWakeup = 268435456, OnAfterRelease = 536870912 }

    /// <summary>No power management here: no wake lock level is supported.</summary>
    public class PowerManager : Java.Lang.Object
    {
        public bool IsWakeLockLevelSupported(int level) => false;
        public bool IsScreenOn => true;
        public bool IsInteractive => true;
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();
        public bool IsIgnoringBatteryOptimizations(string packageName) => true;

        public class WakeLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }
            public void Acquire() => IsHeld = true;
            public void Acquire(long timeout) => IsHeld = true;
            public void Release() => IsHeld = false;
        }
    }

    /// <summary>Storage directories under the host's data directory.</summary>
    public static class Environment
    {
        public const string MediaMounted = "mounted";
        public static string DirectoryDcim => "DCIM";
        public static string DirectoryDocuments => "Documents";
        public static string DirectoryDownloads => "Download";
        public static string DirectoryPictures => "Pictures";
        public static string DirectoryMovies => "Movies";
        public static string DirectoryMusic => "Music";
        public static string ExternalStorageState => MediaMounted;
        public static Java.IO.File ExternalStorageDirectory => Android.App.AndroidHost.Directory("external");
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Android.App.AndroidHost.Directory(System.IO.Path.Combine("external", type ?? ""));
        public static Java.IO.File DataDirectory => Android.App.AndroidHost.Directory("data");
    }
}

namespace Android.Media
{
    /// <summary>No audio output here: Prepare reads nothing, Start reports completion at once.</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        public event EventHandler Completion;
        public event EventHandler Prepared;
        public event EventHandler<ErrorEventArgs> Error;

        public bool IsPlaying { get; private set; }
        public int CurrentPosition { get; private set; }
        public int Duration { get; private set; }
        public bool Looping { get; set; }

        public void SetDataSource(string path) { }
        public void SetDataSource(Context context, Android.Net.Uri uri) { }
        public void SetAudioStreamType(Stream streamType) { }
        public void Prepare() { }
        public void PrepareAsync() => Prepared?.Invoke(this, EventArgs.Empty);
        public void Start() { IsPlaying = false; CurrentPosition = Duration; Completion?.Invoke(this, EventArgs.Empty); }
        public void Pause() => IsPlaying = false;
        public void Stop() => IsPlaying = false;
        public void SeekTo(int msec) => CurrentPosition = msec;
        public void Reset() { IsPlaying = false; CurrentPosition = 0; }
        public void Release() => Reset();
        public void SetVolume(float leftVolume, float rightVolume) { }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(bool handled, MediaError what, int extra) { Handled = handled; What = what; Extra = extra; }
            public bool Handled { get; set; }
            public MediaError What { get; }
            public int Extra { get; }
        }
    }

    public enum MediaError { Unknown = 1, ServerDied = 100 }
    public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }

    /// <summary>No microphone here: Start fails as a recorder without an audio source would.</summary>
    public class MediaRecorder : Java.Lang.Object
    {
        public event EventHandler<InfoEventArgs> Info;
        public event EventHandler<ErrorEventArgs> Error;

        public int MaxAmplitude => 0;

        public void SetAudioSource(AudioSource audioSource) { }
        public void SetOutputFormat(OutputFormat outputFormat) { }
        public void SetAudioEncoder(AudioEncoder audioEncoder) { }
        public void SetAudioSamplingRate(int samplingRate) { }
        public void SetAudioEncodingBitRate(int bitRate) { }
        public void SetAudioChannels(int numChannels) { }
        public void SetMaxDuration(int maxDurationMs) { }
        public void SetOutputFile(string path) { }
        public void Prepare() { }
        public void Start() => throw new Java.Lang.IllegalStateException("No audio source on this machine.");
        public void Stop() { }
        public void Reset() { }
        public void Release() { }

        public class InfoEventArgs : EventArgs
        {
            public InfoEventArgs(MediaRecorder mr, MediaRecorderInfo what, int extra) { Mr = mr; What = what; Extra = extra; }
            public MediaRecorder Mr { get; }
            public MediaRecorderInfo What { get; }
            public int Extra { get; }
        }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(MediaRecorder mr, MediaRecorderError what, int extra) { Mr = mr; What = what; Extra = extra; }
            public MediaRecorder Mr { get; }
            public MediaRecorderError What { get; }
            public int Extra { get; }
        }
    }

    public enum MediaRecorderInfo { Unknown = 1, MaxDurationReached = 800, MaxFilesizeReached = 801 }
    public enum MediaRecorderError { Unknown = 1, ServerDied = 100 }
    public enum AudioSource { Default = 0, Mic = 1, VoiceCommunication = 7 }
    public enum OutputFormat { Default = 0, ThreeGpp = 1, Mpeg4 = 2, AmrNb = 3, AmrWb = 4, AacAdts = 6, Webm = 9 }
    public enum AudioEncoder { Default = 0, AmrNb = 1, AmrWb = 2, Aac = 3, HeAac = 4, AacEld = 5, Vorbis = 6 }

    /// <summary>Reads no image metadata: attributes give their default.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const string TagImageWidth = "ImageWidth";
        public const string TagImageLength = "ImageLength";

        public ExifInterface(string filename) { }
        public ExifInterface(System.IO.Stream inputStream) { }
        public int GetAttributeInt(string tag, int defaultValue) => defaultValue;
        public string GetAttribute(string tag) => null;
    }

    public enum Orientation { Undefined = 0, Normal = 1, Rotate90 = 6, Rotate180 = 3, Rotate270 = 8 }

    public class MediaFormat : Java.Lang.Object
    {
        public const string KeyMime = "mime";
        public const string MimetypeVideoHevc = "video/hevc";
        public const string MimetypeVideoAvc = "video/avc";
        readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        public string GetString(string name) => strings.TryGetValue(name, out var v) ? v : null;
        public int GetInteger(string name) => 0;
        public bool ContainsKey(string name) => strings.ContainsKey(name);
    }

    /// <summary>Finds no tracks: there are no media codecs here.</summary>
    public class MediaExtractor : Java.Lang.Object
    {
        public int TrackCount => 0;
        public void SetDataSource(string path) { }
        public void SetDataSource(Java.IO.FileDescriptor fd) { }
        public void SetDataSource(Context context, Android.Net.Uri uri, IDictionary<string, string> headers) { }
        public MediaFormat GetTrackFormat(int index) => new MediaFormat();
        public void Release() { }
    }

    public enum Option { PreviousSync = 0, NextSync = 1, ClosestSync = 2, Closest = 3 }
    public enum MetadataKey { Duration = 9, VideoWidth = 18, VideoHeight = 19, VideoRotation = 24 }

    /// <summary>Gives no frames or metadata: there are no media codecs here.</summary>
    public class MediaMetadataRetriever : Java.Lang.Object
    {
        public void SetDataSource(string path) { }
        public void SetDataSource(Context context, Android.Net.Uri uri) { }
        public void SetDataSource(string uri, IDictionary<string, string> headers) { }
        public Android.Graphics.Bitmap GetFrameAtTime(long timeUs) => null;
        public Android.Graphics.Bitmap GetFrameAtTime(long timeUs, Option option) => null;
        public Android.Graphics.Bitmap GetFrameAtTime() => null;
        public string ExtractMetadata(MetadataKey keyCode) => null;
        public void Release() { }
    }
}

namespace Java.IO
{
    public class FileDescriptor : Java.Lang.Object { }
}

namespace Android.InputMethodServices
{
    public class Keyboard : Java.Lang.Object
    {
        public Keyboard(Context context, int xmlLayoutResId) { }
        public bool IsShifted { get; private set; }
        public bool SetShifted(bool shiftState) { var changed = IsShifted != shiftState; IsShifted = shiftState; return changed; }
        public IList<Key> Keys { get; } = new List<Key>();

        public class Key : Java.Lang.Object
        {
            public int[] Codes { get; set; } = new int[0];
            public Java.Lang.ICharSequence Label { get; set; }
        }

        public const int KeycodeShift = -1;
        public const int KeycodeModeChange = -2;
        public const int KeycodeCancel = -3;
        public const int KeycodeDone = -4;
        public const int KeycodeDelete = -5;
    }

    public class KeyboardView : View
    {
        public KeyboardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Keyboard Keyboard { get; set; }
        public bool PreviewEnabled { get; set; }
        public IOnKeyboardActionListener OnKeyboardActionListener { get; set; }
        public void InvalidateKey(int keyIndex) { }
        public void InvalidateAllKeys() { }

        public interface IOnKeyboardActionListener : IJavaObject
        {
            void OnKey(Android.Views.Keycode primaryCode, Android.Views.Keycode[] keyCodes);
            void OnPress(Android.Views.Keycode primaryCode);
            void OnRelease(Android.Views.Keycode primaryCode);
            void OnText(Java.Lang.ICharSequence text);
            void SwipeDown();
            void SwipeLeft();
            void SwipeRight();
            void SwipeUp();
        }
    }
}

namespace Android.App
{
    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; set; }
        public NotificationImportance Importance { get; set; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public int LightColor { get; set; }
        public void EnableLights(bool lights) { }
        public void EnableVibration(bool vibration) { }
        public void SetShowBadge(bool showBadge) { }
        public void SetVibrationPattern(long[] vibrationPattern) { }
        public void SetSound(Android.Net.Uri sound, Java.Lang.Object audioAttributes) { }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864 }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }
        public Intent Intent { get; }
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
        internal static PendingIntent For(Intent intent) => new PendingIntent(intent);
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        readonly List<Intent> intents = new List<Intent>();
        TaskStackBuilder() { }
        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();
        public TaskStackBuilder AddNextIntent(Intent nextIntent) { intents.Add(nextIntent); return this; }
        public TaskStackBuilder AddNextIntentWithParentStack(Intent nextIntent) => AddNextIntent(nextIntent);
        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass) => this;
        public PendingIntent GetPendingIntent(int requestCode, PendingIntentFlags flags) => intents.Count == 0 ? null : PendingIntent.For(intents[intents.Count - 1]);
        public void StartActivities() { foreach (var i in intents) AndroidHost.RecordActivity(AndroidHost.Application, i, -1); }
    }

    public class SearchableInfo : Java.Lang.Object { }

    public class SearchManager : Java.Lang.Object
    {
        public SearchableInfo GetSearchableInfo(ComponentName componentName) => new SearchableInfo();
    }

    /// <summary>No download service here: requests are recorded in Requests and get an id.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        public readonly List<Request> Requests = new List<Request>();

        public long Enqueue(Request request) { Requests.Add(request); return Requests.Count; }

        public class Request : Java.Lang.Object
        {
            public Request(Android.Net.Uri uri) { Uri = uri; }
            public Android.Net.Uri Uri { get; }
            public string Title { get; private set; }
            public Request SetTitle(string title) { Title = title; return this; }
            public Request SetTitle(Java.Lang.ICharSequence title) { Title = title?.ToString(); return this; }
            public Request SetDescription(string description) => this;
            public Request SetVisibleInDownloadsUi(bool isVisible) => this;
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;
            public Request SetDestinationInExternalPublicDir(string dirType, string subPath) => this;
            public Request SetMimeType(string mimeType) => this;
            public Request AddRequestHeader(string header, string value) => this;
            public void AllowScanningByMediaScanner() { }
        }
    }

    public enum DownloadVisibility { Visible = 0, VisibleNotifyCompleted = 1, Hidden = 2, VisibleNotifyOnlyCompletion = 3 }
}

namespace Android.Support.V4.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;
        public const int PriorityLow = -1;
        public const int VisibilityPrivate = 0;
        public const int VisibilityPublic = 1;
        public const int VisibilitySecret = -1;

        /// <summary>Builds a notification; nothing is shown on this machine.</summary>
        public class Builder : Java.Lang.Object
        {
            public Builder(Context context, string channelId) { }
            public Builder(Context context) { }
            public Builder SetContentTitle(string title) => this;
            public Builder SetContentTitle(Java.Lang.ICharSequence title) => this;
            public Builder SetContentText(string text) => this;
            public Builder SetContentText(Java.Lang.ICharSequence text) => this;
            public Builder SetTicker(string tickerText) => this;
            public Builder SetTicker(Java.Lang.ICharSequence tickerText) => this;
            public Builder SetPriority(int pri) => this;
            public Builder SetVisibility(int visibility) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetContentIntent(Android.App.PendingIntent intent) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetOngoing(bool ongoing) => this;
            public Builder SetNumber(int number) => this;
            public Builder SetChannelId(string channelId) => this;
            public Builder SetWhen(long when) => this;
            public Builder SetShowWhen(bool show) => this;
            public Builder SetProgress(int max, int progress, bool indeterminate) => this;
            public Android.App.Notification Build() => new Android.App.Notification();
        }
    }
}
