// Stand-in for Com.Google.Android.Exoplayer2 (ExoPlayer's binding): media playback needs a device, so
// the player keeps what it is told (source, play-when-ready, listeners) and plays nothing; the
// cache, data sources and track selection only carry their settings.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;

namespace Com.Google.Android.Exoplayer2
{
    public class Timeline : Java.Lang.Object
    {
    }

    public class PlaybackParameters : Java.Lang.Object
    {
        public PlaybackParameters(float speed, float pitch)
        {
            Speed = speed;
            Pitch = pitch;
        }

        public float Speed { get; }
        public float Pitch { get; }
    }

    public class ExoPlaybackException : Java.Lang.Exception
    {
        public ExoPlaybackException(string message) : base(message) { }
    }

    public interface IPlayerEventListener : IJavaObject
    {
        void OnLoadingChanged(bool isLoading);
        void OnPlaybackParametersChanged(PlaybackParameters playbackParameters);
        void OnPlayerError(ExoPlaybackException error);
        void OnPlayerStateChanged(bool playWhenReady, int playbackState);
        void OnPositionDiscontinuity(int reason);
        void OnRepeatModeChanged(int repeatMode);
        void OnSeekProcessed();
        void OnShuffleModeEnabledChanged(bool shuffleModeEnabled);
        void OnTimelineChanged(Timeline timeline, Java.Lang.Object manifest, int reason);
        void OnTracksChanged(TrackGroupArray trackGroups, TrackSelectionArray trackSelections);
    }

    public class SimpleExoPlayer : Java.Lang.Object
    {
        readonly List<IPlayerEventListener> listeners = new List<IPlayerEventListener>();

        internal SimpleExoPlayer(Context context, ITrackSelector trackSelector)
        {
            Context = context;
            TrackSelector = trackSelector;
        }

        public Context Context { get; }
        public ITrackSelector TrackSelector { get; }
        public IMediaSource MediaSource { get; private set; }
        public bool Released { get; private set; }

        public bool PlayWhenReady
        {
            get => playWhenReady;
            set
            {
                playWhenReady = value;
                // Listeners are told on every set, even when the value does not change; ExoPlayer
                // reports only a change.
                foreach (var l in listeners.ToArray()) l.OnPlayerStateChanged(value, PlaybackState);
            }
        }

        bool playWhenReady;

        /// <summary>Idle = 1, Ready = 3: a prepared source counts as ready.</summary>
        public int PlaybackState => MediaSource == null || Released ? 1 : 3;

        public void AddListener(IPlayerEventListener listener) => listeners.Add(listener);

        public void RemoveListener(IPlayerEventListener listener) => listeners.Remove(listener);

        /// <summary>
        /// Neither Prepare overload loads media or tells listeners, and the reset flags of the
        /// second are ignored; ExoPlayer moves to buffering and reports it.
        /// </summary>
        public void Prepare(IMediaSource mediaSource) => MediaSource = mediaSource;

        public void Prepare(IMediaSource mediaSource, bool resetPosition, bool resetState) => MediaSource = mediaSource;

        /// <summary>
        /// Only clears play-when-ready and keeps the source, so PlaybackState stays 3 and no
        /// listener is told; ExoPlayer's stop keeps play-when-ready and moves to idle.
        /// </summary>
        public void Stop() => playWhenReady = false;

        public void Release()
        {
            Released = true;
            playWhenReady = false;
            listeners.Clear();
        }
    }

    public static class ExoPlayerFactory
    {
        public static SimpleExoPlayer NewSimpleInstance(Context context, ITrackSelector trackSelector) => new SimpleExoPlayer(context, trackSelector);
    }
}

namespace Com.Google.Android.Exoplayer2.UI
{
    /// <summary>The player's view: it holds the player it shows.</summary>
    public class PlayerView : FrameLayout
    {
        public PlayerView(Context context) : base(context) { }

        public PlayerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public SimpleExoPlayer Player { get; set; }

        /// <summary>The player's media keys: with nothing playing, no key is handled.</summary>
        public bool DispatchKeyEvent(KeyEvent e) => false;
    }
}

namespace Com.Google.Android.Exoplayer2.Trackselection
{
    public interface ITrackSelector : IJavaObject
    {
    }

    public class DefaultTrackSelector : Java.Lang.Object, ITrackSelector
    {
    }

    public class TrackSelectionArray : Java.Lang.Object
    {
    }
}

namespace Com.Google.Android.Exoplayer2.Source
{
    public interface IMediaSource : IJavaObject
    {
    }

    public class TrackGroupArray : Java.Lang.Object
    {
    }

    public class ExtractorMediaSource : Java.Lang.Object, IMediaSource
    {
        ExtractorMediaSource(global::Android.Net.Uri uri, Upstream.IDataSourceFactory factory)
        {
            Uri = uri;
            DataSourceFactory = factory;
        }

        public global::Android.Net.Uri Uri { get; }
        public Upstream.IDataSourceFactory DataSourceFactory { get; }

        public class Factory : Java.Lang.Object
        {
            readonly Upstream.IDataSourceFactory dataSourceFactory;

            public Factory(Upstream.IDataSourceFactory dataSourceFactory) { this.dataSourceFactory = dataSourceFactory; }

            public ExtractorMediaSource CreateMediaSource(global::Android.Net.Uri uri) => new ExtractorMediaSource(uri, dataSourceFactory);
        }
    }
}

namespace Com.Google.Android.Exoplayer2.Upstream
{
    public interface IDataSourceFactory : IJavaObject
    {
    }

    public interface ITransferListener : IJavaObject
    {
    }

    public class DefaultHttpDataSourceFactory : Java.Lang.Object, IDataSourceFactory
    {
        /// <summary>
        /// The transfer listener argument is dropped.
        /// </summary>
        public DefaultHttpDataSourceFactory(string userAgent, ITransferListener listener, int connectTimeoutMillis, int readTimeoutMillis, bool allowCrossProtocolRedirects)
        {
            UserAgent = userAgent;
            ConnectTimeoutMillis = connectTimeoutMillis;
            ReadTimeoutMillis = readTimeoutMillis;
            AllowCrossProtocolRedirects = allowCrossProtocolRedirects;
        }

        public string UserAgent { get; }
        public int ConnectTimeoutMillis { get; }
        public int ReadTimeoutMillis { get; }
        public bool AllowCrossProtocolRedirects { get; }
    }

    public class DefaultDataSourceFactory : Java.Lang.Object, IDataSourceFactory
    {
        public DefaultDataSourceFactory(Context context, string userAgent)
        {
            Context = context;
            UserAgent = userAgent;
        }

        public Context Context { get; }
        public string UserAgent { get; }
    }
}

namespace Com.Google.Android.Exoplayer2.Upstream.Cache
{
    public interface ICache : IJavaObject
    {
    }

    public interface ICacheEvictor : IJavaObject
    {
    }

    public class LeastRecentlyUsedCacheEvictor : Java.Lang.Object, ICacheEvictor
    {
        public LeastRecentlyUsedCacheEvictor(long maxBytes) { MaxBytes = maxBytes; }

        public long MaxBytes { get; }
    }

    public class SimpleCache : Java.Lang.Object, ICache
    {
        /// <summary>
        /// Any folder is accepted, even one another SimpleCache already uses; ExoPlayer's
        /// SimpleCache throws IllegalStateException in that case.
        /// </summary>
        public SimpleCache(Java.IO.File cacheDir, ICacheEvictor evictor)
        {
            CacheDir = cacheDir;
            Evictor = evictor;
        }

        public Java.IO.File CacheDir { get; }
        public ICacheEvictor Evictor { get; }
        public bool Released { get; private set; }

        /// <summary>
        /// Only sets the flag; nothing on disk is written or freed.
        /// </summary>
        public void Release() => Released = true;
    }

    public class CacheDataSourceFactory : Java.Lang.Object, IDataSourceFactory
    {
        public CacheDataSourceFactory(ICache cache, IDataSourceFactory upstreamFactory)
        {
            Cache = cache;
            UpstreamFactory = upstreamFactory;
        }

        public ICache Cache { get; }
        public IDataSourceFactory UpstreamFactory { get; }
    }
}
