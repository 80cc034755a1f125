// Stand-in for Mono.Android's Android.Text.Style namespace (android.text.style): span objects that
// keep their values; ClickableSpan's OnClick is what the code overrides.
using Android.Graphics;
using Android.Views;

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object { }

    public abstract class ClickableSpan : CharacterStyle
    {
        protected ClickableSpan() { }
        public abstract void OnClick(View widget);
        /// <summary>
        /// Empty here; Android's ClickableSpan underlines the text and colors it with the paint's
        /// LinkColor.
        /// </summary>
        public virtual void UpdateDrawState(TextPaint ds) { }
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Color color) { ForegroundColor = color.ToArgb(); }
        public ForegroundColorSpan(int color) { ForegroundColor = color; }
        public int ForegroundColor { get; }
    }

    public class BackgroundColorSpan : CharacterStyle
    {
        public BackgroundColorSpan(Color color) { BackgroundColor = color.ToArgb(); }
        public int BackgroundColor { get; }
    }

    public class StyleSpan : CharacterStyle
    {
        public StyleSpan(TypefaceStyle style) { Style = style; }
        public TypefaceStyle Style { get; }
    }

    public class RelativeSizeSpan : CharacterStyle
    {
        public RelativeSizeSpan(float proportion) { SizeChange = proportion; }
        public float SizeChange { get; }
    }

    public class UnderlineSpan : CharacterStyle { }

    public class URLSpan : ClickableSpan
    {
        public URLSpan(string url) { URL = url; }
        public string URL { get; }
        public override void OnClick(View widget) => widget?.Context?.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(URL)));
    }
}
