// Stand-in for ZhangHai.MaterialProgressBar (the MaterialProgressBar library's binding): the material
// styled progress bar is the stand-in's plain progress bar.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace ZhangHai.MaterialProgressBar
{
    public class MaterialProgressBar : ProgressBar
    {
        public MaterialProgressBar(Context context) : base(context) { }
        public MaterialProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
