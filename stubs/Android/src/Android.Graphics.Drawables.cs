// Stand-in for Mono.Android's Android.Graphics.Drawables namespace: drawables that carry their
// colour, bitmap or nothing; drawing them does nothing.
using System;
using System.Globalization;
using System.Linq;
using Android.Content.Res;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public Drawable Mutate() => this;
        public virtual void SetBounds(int left, int top, int right, int bottom) { }
        public virtual void Draw(Canvas canvas) { }
        public virtual void SetTint(int tintColor) { }
        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public virtual int Alpha { get; set; } = 255;
    }

    public class AdaptiveIconDrawable : Drawable
    {
        public Drawable Background { get; set; }
        public Drawable Foreground { get; set; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Icon : Java.Lang.Object
    {
        public static Icon CreateWithResource(Context context, int resId) => new Icon();
        public static Icon CreateWithBitmap(Android.Graphics.Bitmap bits) => new Icon();
    }
}

namespace Android.Graphics.Drawables
{
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }
}
