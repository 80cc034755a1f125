// Stand-in for Mono.Android's Android.OS namespace (android.os): a working Bundle, the main thread's
// Looper and a Handler that posts to it, fixed build facts, storage directories under the host's data
// directory, and the device services (vibrator, power) that do nothing here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using Android.Views;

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
        public static Java.IO.File DataDirectory => Android.App.AndroidHost.Directory("");
    }
}

namespace Android.OS
{
    public interface IParcelable : IJavaObject { }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other.values) values[kv.Key] = kv.Value; }

        public bool ContainsKey(string key) => values.ContainsKey(key);
        public bool IsEmpty => values.Count == 0;
        public int Size() => values.Count;
        public ICollection<string> KeySet() => values.Keys.ToList();
        public void Remove(string key) => values.Remove(key);
        public void Clear() => values.Clear();
        public void PutAll(Bundle other) { if (other != null) foreach (var kv in other.values) values[kv.Key] = kv.Value; }

        internal void Put(string key, object value) => values[key] = value;
        internal T Read<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public Java.Lang.Object Get(string key)
        {
            if (!values.TryGetValue(key, out var v) || v == null) return null;
            switch (v)
            {
                case Java.Lang.Object o: return o;
                case string s: return s;
                case int i: return i;
                case long l: return l;
                case bool b: return b;
                case double d: return d;
                // Floats, arrays, string lists and other values not derived from Java.Lang.Object
                // come back as null here, while Android's Bundle.Get returns whatever value was
                // put.
                default: return null;
            }
        }

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutLong(string key, long value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutDouble(string key, double value) => Put(key, value);
        public void PutFloat(string key, float value) => Put(key, value);
        public void PutStringArray(string key, string[] value) => Put(key, value);
        public void PutLongArray(string key, long[] value) => Put(key, value);
        public void PutIntArray(string key, int[] value) => Put(key, value);
        public void PutBooleanArray(string key, bool[] value) => Put(key, value);
        public void PutStringArrayList(string key, IList<string> value) => Put(key, value);
        public void PutBundle(string key, Bundle value) => Put(key, value);
        public void PutParcelable(string key, IParcelable value) => Put(key, value);
        public void PutSerializable(string key, Java.IO.ISerializable value) => Put(key, value);

        public string GetString(string key) => Read<string>(key, null);
        public string GetString(string key, string defaultValue) => Read(key, defaultValue);
        public int GetInt(string key) => Read(key, 0);
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
        public long GetLong(string key) => Read(key, 0L);
        public long GetLong(string key, long defaultValue) => Read(key, defaultValue);
        public bool GetBoolean(string key) => Read(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public double GetDouble(string key) => Read(key, 0d);
        public float GetFloat(string key) => Read(key, 0f);
        public string[] GetStringArray(string key) => Read<string[]>(key, null);
        public long[] GetLongArray(string key) => Read<long[]>(key, null);
        public int[] GetIntArray(string key) => Read<int[]>(key, null);
        public bool[] GetBooleanArray(string key) => Read<bool[]>(key, null);
        public IList<string> GetStringArrayList(string key) => Read<IList<string>>(key, null);
        public Bundle GetBundle(string key) => Read<Bundle>(key, null);
        public IParcelable GetParcelable(string key) => Read<IParcelable>(key, null);
        public Java.IO.ISerializable GetSerializable(string key) => Read<Java.IO.ISerializable>(key, null);
    }

    public interface IBinder : IJavaObject { }

    public class Binder : Java.Lang.Object, IBinder { }

    /// <summary>
    /// The main thread's looper: the host makes its thread the main thread (PrepareMainLooper) and runs,
    /// in order, what other threads post (RunQueued); a post on the main thread, or with no host, runs at once.
    /// </summary>
    public class Looper : Java.Lang.Object
    {
        static readonly Looper main = new Looper();
        readonly Queue<Action> queue = new Queue<Action>();
        System.Threading.Thread thread;
        bool quit;

        public static Looper MainLooper => main;
        /// <summary>
        /// Every thread gets the main looper here, where Android gives each thread its own prepared
        /// looper or null; Prepare likewise creates nothing.
        /// </summary>
        public static Looper MyLooper() => main;
        public static void Prepare() { }

        /// <summary>Makes the calling thread the main thread, with nothing queued.</summary>
        public static void PrepareMainLooper()
        {
            lock (main.queue) { main.thread = System.Threading.Thread.CurrentThread; main.quit = false; main.queue.Clear(); }
        }

        public bool IsCurrentThread => thread == null || thread == System.Threading.Thread.CurrentThread;

        /// <summary>Drops what is queued and what is posted from now on.</summary>
        public void Quit() { lock (queue) { quit = true; queue.Clear(); } }

        internal bool Post(Action action)
        {
            lock (queue)
            {
                if (quit) return false;
                if (!IsCurrentThread) { queue.Enqueue(action); System.Threading.Monitor.PulseAll(queue); return true; }
            }
            // On the main thread, or before any thread is made main, the action runs inside the
            // Post call, whereas an Android Handler always queues it for a later turn of the loop.
            action?.Invoke();
            return true;
        }

        /// <summary>Waits (up to the timeout) until something is queued, as the main thread sleeps until a post wakes it; true when something is.</summary>
        public bool WaitForQueued(int millisecondsTimeout)
        {
            lock (queue) return queue.Count > 0 || System.Threading.Monitor.Wait(queue, millisecondsTimeout);
        }

        /// <summary>Runs, in order, what was queued when called; true when anything ran.</summary>
        public bool RunQueued()
        {
            int count;
            lock (queue) count = queue.Count;
            for (var i = 0; i < count; i++)
            {
                Action next;
                lock (queue) { if (queue.Count == 0) break; next = queue.Dequeue(); }
                next?.Invoke();
            }
            return count > 0;
        }
    }

    /// <summary>Posts to the main thread's looper: at once, or after the delay.</summary>
    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        /// <summary>
        /// The looper argument is ignored, so every handler posts to the main looper.
        /// </summary>
        public Handler(Looper looper) { }

        public bool Post(Action action) => Looper.MainLooper.Post(action);
        public bool Post(Java.Lang.IRunnable runnable) => Post(() => runnable?.Run());

        public bool PostDelayed(Action action, long delayMillis)
        {
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ => Looper.MainLooper.Post(action));
            return true;
        }

        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) => PostDelayed(() => runnable?.Run(), delayMillis);

        /// <summary>
        /// Neither removal does anything, so callbacks already posted or delayed still run, unlike
        /// Android, which drops them from the queue.
        /// </summary>
        public void RemoveCallbacks(Java.Lang.IRunnable runnable) { }
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) { }
    }

    public enum BuildVersionCodes
    {
        JellyBean = 16,
        JellyBeanMr1 = 17,
        JellyBeanMr2 = 18,
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
    }

    public static class Build
    {
        public static string Manufacturer => "unknown";
        public static string Brand => "unknown";
        public static string Model => System.Environment.MachineName;
        public static string Device => System.Environment.MachineName;
        public static string Product => "unknown";
        public static string Serial => "unknown";

        public static class VERSION
        {
            /// <summary>
            /// The platform level is fixed at P (API 28), with release "9", whatever machine runs
            /// the code.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Release => "9";
            public static string Incremental => "";
        }
    }
}
