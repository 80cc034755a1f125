// Stand-in for the parts of Mono.Android (java.util.regex, java.util.concurrent) that the outside
// library stand-ins in stubs/AndroidLibraries take or give: a compiled pattern and a future.
using Android.Runtime;

namespace Java.Util.Regex
{
    public sealed class Pattern : Java.Lang.Object
    {
        Pattern(string regex) { Regex = new System.Text.RegularExpressions.Regex(regex); }

        public System.Text.RegularExpressions.Regex Regex { get; }

        public static Pattern Compile(string regex) => new Pattern(regex);

        public override string ToString() => Regex.ToString();
    }
}

namespace Java.Util.Concurrent
{
    public interface IFuture : IJavaObject
    {
        bool IsCancelled { get; }
        bool IsDone { get; }
        bool Cancel(bool mayInterruptIfRunning);
        Java.Lang.Object Get();
    }
}
