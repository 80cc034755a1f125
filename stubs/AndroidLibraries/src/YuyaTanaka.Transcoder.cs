// Stand-in for YuyaTanaka.Transcoder (the Android video transcoder's binding): transcoding needs the
// device's video codecs, which this machine doesn't have, so every transcode fails (the listener is
// told from a worker thread, after the returned future is in the caller's hands).
using System.Threading.Tasks;
using Java.Util.Concurrent;
using YuyaTanaka.Transcoder.Format;

namespace YuyaTanaka.Transcoder.Format
{
    public interface IMediaFormatStrategy
    {
    }

    public static class MediaFormatStrategyPresets
    {
        public static IMediaFormatStrategy CreateAndroid720pStrategy(int bitrate) => new Android720pStrategy(bitrate);

        sealed class Android720pStrategy : IMediaFormatStrategy
        {
            public Android720pStrategy(int bitrate) { Bitrate = bitrate; }
            public int Bitrate { get; }
        }
    }
}

namespace YuyaTanaka.Transcoder
{
    public class MediaTranscoder : Java.Lang.Object
    {
        public interface IListener
        {
            void OnTranscodeProgress(double progress);
            void OnTranscodeCompleted();
            void OnTranscodeCanceled();
            void OnTranscodeFailed(Java.Lang.Exception exception);
        }

        public static MediaTranscoder Instance { get; } = new MediaTranscoder();

        public IFuture TranscodeVideo(string inPath, string outPath, IMediaFormatStrategy outFormatStrategy, IListener listener)
        {
            Task.Run(() => listener?.OnTranscodeFailed(new Java.Lang.Exception("No video codec on this machine.")));
            return new FailedFuture();
        }

        sealed class FailedFuture : Java.Lang.Object, IFuture
        {
            public bool IsCancelled => false;
            public bool IsDone => true;
            public bool Cancel(bool mayInterruptIfRunning) => false;
            public Java.Lang.Object Get() => null;
        }
    }
}
