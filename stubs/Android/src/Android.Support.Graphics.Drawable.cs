// Stand-in for the support library's drawable helpers (Android.Support.Graphics.Drawable
// VectorDrawableCompat, Android.Support.V4.Graphics.Drawable DrawableCompat).
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Support.V4.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint) => drawable?.SetTint(tint);
        /// <summary>
        /// Does nothing here; the real DrawableCompat applies the tint list.
        /// </summary>
        public static void SetTintList(Android.Graphics.Drawables.Drawable drawable, ColorStateList tint) { }
    }
}

namespace Android.Support.Graphics.Drawable
{
    public class VectorDrawableCompat : Android.Graphics.Drawables.Drawable
    {
        public static VectorDrawableCompat Create(Resources res, int resId, Resources.Theme theme) => new VectorDrawableCompat();
    }
}
