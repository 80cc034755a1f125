// Stand-in for the Android constraint layout library (Xamarin.Android.Support.Constraint.Layout):
// ConstraintLayout, Guideline and ConstraintSet; constraints are kept, not solved.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.Constraints
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public string DimensionRatio { get; set; }
            public float HorizontalBias { get; set; } = 0.5f;
            public float VerticalBias { get; set; } = 0.5f;
            public float GuidePercent { get; set; }
        }
    }

    public class Guideline : View
    {
        public Guideline(Context context) : base(context) { }
        public Guideline(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetGuidelinePercent(float ratio) => Percent = ratio;
        /// <summary>
        /// The begin and end margins are dropped; only a guideline percent is kept.
        /// </summary>
        public void SetGuidelineBegin(int margin) { }
        public void SetGuidelineEnd(int margin) { }
        public float Percent { get; private set; }
    }

    public class ConstraintSet : Java.Lang.Object
    {
        /// <summary>
        /// Clone and ApplyTo copy and apply nothing, so a ConstraintSet never changes a layout
        /// here.
        /// </summary>
        public void Clone(ConstraintLayout constraintLayout) { }
        public void ApplyTo(ConstraintLayout constraintLayout) { }
        public void SetDimensionRatio(int viewId, string ratio) { }
        public void SetGuidelinePercent(int guidelineID, float ratio) { }
    }
}
