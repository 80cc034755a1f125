// Stand-in for Mono.Android's Android.Views namespace (android.view): views that keep the state the
// code sets, fire their events from PerformClick and the like, a tree FindViewById searches, menus read
// from the app's menu XML, and a LayoutInflater that builds the tree from the app's layout XML files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        /// <summary>
        /// The theme id is ignored here, and SetTheme below does nothing, unlike Android, where the
        /// theme decides the attribute values the context resolves.
        /// </summary>
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { }
        public ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual void SetTheme(int resid) { }
    }

    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        readonly Dictionary<int, Java.Lang.Object> keyedTags = new Dictionary<int, Java.Lang.Object>();
        IOnClickListener clickListener;
        IOnLongClickListener longClickListener;
        IOnTouchListener touchListener;

        public View(Context context) { Context = context; }
        /// <summary>
        /// The attributes are ignored here, unlike Android, whose View constructor reads id,
        /// padding, background, visibility and the like from them; LayoutInflater sets a few of
        /// these after construction instead.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        public virtual int Id { get; set; } = NoId;
        public Java.Lang.Object Tag { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public virtual bool IsFocused { get; private set; }
        public float Alpha { get; set; } = 1f;
        public float Elevation { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float Rotation { get; set; }
        public float GetX() => TranslationX;
        public float GetY() => TranslationY;
        public int Width { get; set; }
        public int Height { get; set; }
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        /// <summary>
        /// Every view reports itself at 0,0 in its parent here, so GetX and GetY give only the
        /// translation and Right and Bottom equal the size.
        /// </summary>
        public int Left => 0;
        public int Top => 0;
        public int Right => Width;
        public int Bottom => Height;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public IViewParent Parent { get; internal set; }
        public View RootView { get { var v = this; while (v.Parent is View p) v = p; return v; } }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        /// <summary>
        /// Unlike Android, where a view whose chain of parents ends before the window's root gives
        /// false, here a visible view with no parent counts as shown.
        /// </summary>
        public bool IsShown => Visibility == ViewStates.Visible && (!(Parent is View p) || p.IsShown);
        /// <summary>
        /// Any parent is enough here; in Android the view must be in a hierarchy attached to a
        /// window, so a view added to a detached group is not attached.
        /// </summary>
        public bool IsAttachedToWindow => Parent != null;
        public bool HapticFeedbackEnabled { get; set; }
        public Resources Resources => Context?.Resources ?? Resources.Instance;
        public Handler Handler { get; } = new Handler();
        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler<KeyEventArgs> KeyPress;

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }
        public void SetOnLongClickListener(IOnLongClickListener l) { longClickListener = l; LongClickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) { touchListener = l; }
        public void AddOnLayoutChangeListener(IOnLayoutChangeListener listener) { }
        public void RemoveOnLayoutChangeListener(IOnLayoutChangeListener listener) { }

        /// <summary>
        /// Both the listener and the Click handlers run here; in Xamarin.Android the Click event is
        /// itself installed as the view's single click listener, so SetOnClickListener and Click
        /// replace each other.
        /// </summary>
        public virtual bool PerformClick()
        {
            var handled = false;
            if (clickListener != null) { clickListener.OnClick(this); handled = true; }
            if (Click != null) { Click(this, EventArgs.Empty); handled = true; }
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            var handled = longClickListener?.OnLongClick(this) ?? false;
            if (LongClick != null)
            {
                var args = new LongClickEventArgs(true);
                LongClick(this, args);
                handled |= args.Handled;
            }
            return handled;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && touchListener.OnTouch(this, e)) return true;
            if (Touch != null) { var args = new TouchEventArgs(true, e); Touch(this, args); if (args.Handled) return true; }
            return OnTouchEvent(e);
        }

        /// <summary>
        /// Always false here: unlike Android, where a clickable view's OnTouchEvent performs the
        /// click on the up event, touches never lead to PerformClick.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool DispatchKeyEvent(KeyEvent e) => false;
        public IBinder WindowToken => Parent == null ? null : windowToken;
        readonly IBinder windowToken = new Android.OS.Binder();

        /// <summary>
        /// Unlike Android, focus is granted without checking Focusable or visibility, no other view
        /// loses focus, and FocusChange fires again when the view already has it.
        /// </summary>
        public bool RequestFocus()
        {
            IsFocused = true;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, true));
            return true;
        }

        public void ClearFocus()
        {
            if (!IsFocused) return;
            IsFocused = false;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, false));
        }

        public Java.Lang.Object GetTag(int key) => keyedTags.TryGetValue(key, out var v) ? v : null;
        public void SetTag(int key, Java.Lang.Object tag) => keyedTags[key] = tag;

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);

        protected internal virtual View FindViewTraversal(int id) => id == Id && id != NoId ? this : null;
        protected internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => tag != null && tag.Equals(Tag) ? this : null;

        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }
        public void SetBackgroundResource(int resid) { Background = new Drawable(); }
        public void SetBackgroundDrawable(Drawable d) { Background = d; }
        public void SetMinimumHeight(int minHeight) { }
        public void SetMinimumWidth(int minWidth) { }
        public void SetX(float x) { TranslationX = x; }
        public void SetY(float y) { TranslationY = y; }

        public bool Post(Action action) => Handler.Post(action);
        public bool Post(Java.Lang.IRunnable action) => Handler.Post(action);
        public bool PostDelayed(Action action, long delayMillis) => Handler.PostDelayed(action, delayMillis);
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) => Handler.PostDelayed(action, delayMillis);

        public virtual void Invalidate() { }
        public virtual void RequestLayout() { }
        /// <summary>
        /// Measure does nothing here and Layout only stores the size: OnMeasure, OnLayout and
        /// OnSizeChanged are not called, and MeasuredWidth and MeasuredHeight simply read Width and
        /// Height.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { }
        public void Layout(int l, int t, int r, int b) { Width = r - l; Height = b - t; }
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => false;
        public void GetLocationOnScreen(int[] outLocation) { if (outLocation != null && outLocation.Length > 1) { outLocation[0] = 0; outLocation[1] = 0; } }
        public void GetLocationInWindow(int[] outLocation) => GetLocationOnScreen(outLocation);
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public void StartAnimation(Android.Views.Animations.Animation animation) { }
        public void ClearAnimation() { }

        /// <summary>
        /// AddView and RemoveView in this stub do not call these, unlike Android, which calls them
        /// as the view joins and leaves an attached window.
        /// </summary>
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void OnFinishInflate() { }
        internal void FinishInflate() => OnFinishInflate();

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }
        public interface IOnLayoutChangeListener : IJavaObject
        {
            void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; }
            public bool Handled { get; set; }
            public bool HasFocus { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        public class LayoutChangeEventArgs : EventArgs
        {
            public LayoutChangeEventArgs(int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
            { Left = left; Top = top; Right = right; Bottom = bottom; OldLeft = oldLeft; OldTop = oldTop; OldRight = oldRight; OldBottom = oldBottom; }
            public int Left { get; } public int Top { get; } public int Right { get; } public int Bottom { get; }
            public int OldLeft { get; } public int OldTop { get; } public int OldRight { get; } public int OldBottom { get; }
        }

        public static class MeasureSpec
        {
            /// <summary>
            /// The size is not masked here, unlike Android, so a size above 0x3FFFFFFF spills into
            /// the mode bits; for example size 0x40000000 with Unspecified reads back as Exactly.
            /// </summary>
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
        }
    }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

    public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3, ContextClick = 6 }

    public class ViewTreeObserver : Java.Lang.Object
    {
        /// <summary>
        /// Nothing in this stub raises GlobalLayout or PreDraw, while Android raises them after
        /// layout and before each draw.
        /// </summary>
        public event EventHandler GlobalLayout;
        public event EventHandler<PreDrawEventArgs> PreDraw;
        public class PreDrawEventArgs : EventArgs { public bool Handled { get; set; } = true; }
    }

    /// <summary>Animations end at once: the values are set and the end action runs.</summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        public ViewPropertyAnimator(View view) { this.view = view; }
        public ViewPropertyAnimator Alpha(float value) { view.Alpha = value; return this; }
        public ViewPropertyAnimator TranslationX(float value) { view.TranslationX = value; return this; }
        public ViewPropertyAnimator TranslationY(float value) { view.TranslationY = value; return this; }
        public ViewPropertyAnimator ScaleX(float value) { view.ScaleX = value; return this; }
        public ViewPropertyAnimator ScaleY(float value) { view.ScaleY = value; return this; }
        public ViewPropertyAnimator Rotation(float value) { view.Rotation = value; return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(Java.Lang.Object interpolator) => this;
        /// <summary>
        /// The action runs at once, within the chain: in Animate().WithEndAction(a).Alpha(0), a
        /// runs before Alpha is set, unlike Android, where the end action follows all the animated
        /// values.
        /// </summary>
        public ViewPropertyAnimator WithEndAction(Action action) { action?.Invoke(); return this; }
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable action) { action?.Run(); return this; }
        public void Start() { }
        public void Cancel() { }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);
        /// <summary>
        /// A child that already has a parent is moved here, whereas Android throws
        /// IllegalStateException; and a child without LayoutParameters keeps null, where Android
        /// gives it the group's default parameters.
        /// </summary>
        public virtual void AddView(View child, int index)
        {
            if (child.Parent is ViewGroup old) old.RemoveView(child);
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
        }
        public virtual void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child, -1); }
        public virtual void AddView(View child, int index, LayoutParams @params) { child.LayoutParameters = @params; AddView(child, index); }
        public virtual void AddView(View child, int width, int height) { child.LayoutParameters = new LayoutParams(width, height); AddView(child, -1); }
        public virtual void RemoveView(View view) { if (children.Remove(view)) view.Parent = null; }
        public virtual void RemoveViewAt(int index) => RemoveView(GetChildAt(index));
        public virtual void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }

        protected internal override View FindViewTraversal(int id)
        {
            var self = base.FindViewTraversal(id);
            if (self != null) return self;
            foreach (var child in children.ToArray())
            {
                var found = child.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }

        protected internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            var self = base.FindViewWithTagTraversal(tag);
            if (self != null) return self;
            foreach (var child in children.ToArray())
            {
                var found = child.FindViewWithTagTraversal(tag);
                if (found != null) return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    /// <summary>
    /// Builds views from the app's layout XML files: each element name names the view type (short
    /// names in Android.Widget / Android.Views / Android.Webkit, dotted names matched to a loaded type's
    /// full name ignoring case), android:id="@+id/x" gives the view the app's Resource.Id.x, and
    /// android:text, hint, tag and visibility are set. Unknown elements become plain views/view groups.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly string[] ShortNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };
        static readonly Dictionary<(string, Type), Type> typeCache = new Dictionary<(string, Type), Type>();

        public LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// When attachToRoot is false, Android still gives the view layout parameters generated
        /// from root; this stub does not, and it accepts a merge root with attachToRoot false,
        /// where Android throws.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var file = ResourceLookup.LayoutFile(resource);
            if (file == null) throw new Resources.NotFoundException($"Layout resource 0x{resource:x8}");
            var element = XDocument.Load(file).Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null) throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(element, root);
                return root;
            }
            var view = Create(element, root);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        View Create(XElement element, ViewGroup parent)
        {
            var name = element.Name.LocalName;
            // Only the id is applied to the included view here; Android also applies the include's
            // layout_ attributes and visibility.
            if (name == "include")
            {
                var layout = ResourceLookup.IdOfReference((string)element.Attribute("layout"));
                var included = Inflate(layout, null, false);
                ApplyId(element, included);
                return included;
            }
            if (name == "view") name = (string)element.Attribute("class") ?? name;

            var type = ResolveType(name, element.HasElements);
            var attrs = new XmlAttributeSet(element);
            View view;
            // When the type has no (Context, IAttributeSet) constructor this stub uses one taking
            // only a Context; Android's inflater needs the two-argument one and throws an
            // InflateException without it.
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (withAttrs != null) view = (View)withAttrs.Invoke(new object[] { Context, attrs });
            else view = (View)Activator.CreateInstance(type, Context);

            ApplyId(element, view);
            var tag = element.Attribute(XName.Get("tag", AndroidNs));
            if (tag != null) view.Tag = ResourceLookup.Resolve(tag.Value);
            var visibility = (string)element.Attribute(XName.Get("visibility", AndroidNs));
            if (visibility == "gone") view.Visibility = ViewStates.Gone;
            else if (visibility == "invisible") view.Visibility = ViewStates.Invisible;
            var enabled = (string)element.Attribute(XName.Get("enabled", AndroidNs));
            if (enabled == "false") view.Enabled = false;
            if (view is Android.Widget.TextView text)
            {
                var t = (string)element.Attribute(XName.Get("text", AndroidNs));
                if (t != null) text.Text = ResourceLookup.Resolve(t);
                var h = (string)element.Attribute(XName.Get("hint", AndroidNs));
                if (h != null) text.Hint = ResourceLookup.Resolve(h);
            }
            if (view is Android.Support.Design.Widget.TextInputLayout field)
                field.Hint = ResourceLookup.Resolve((string)element.Attribute(XName.Get("hint", AndroidNs)));

            if (view is ViewGroup group) AddChildren(element, group);
            view.FinishInflate();
            return view;
        }

        void AddChildren(XElement element, ViewGroup group)
        {
            foreach (var child in element.Elements())
                if (child.Name.LocalName != "requestFocus")
                    group.AddView(Create(child, group));
        }

        static void ApplyId(XElement element, View view)
        {
            var id = ResourceLookup.IdOfReference((string)element.Attribute(XName.Get("id", AndroidNs)));
            if (id != 0) view.Id = id;
        }

        /// <summary>
        /// Android throws an InflateException for a name that names no class, instead of the plain
        /// view or FrameLayout used here.
        /// </summary>
        static Type ResolveType(string name, bool hasChildren) =>
            FindClass(name, typeof(View)) ?? (hasChildren ? typeof(Android.Widget.FrameLayout) : typeof(View));

        /// <summary>The loaded class of baseType that a (Java) class name, or a widget's short name, names; null if none.</summary>
        internal static Type FindClass(string name, Type baseType)
        {
            lock (typeCache)
            {
                if (typeCache.TryGetValue((name, baseType), out var cached)) return cached;
                LoadReferences();
                Type found = null;
                var candidates = name.Contains(".") ? new[] { name } : ShortNamespaces.Select(ns => ns + "." + name).ToArray();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    found = types.FirstOrDefault(t => baseType.IsAssignableFrom(t) && !t.IsAbstract
                        && candidates.Any(c => string.Equals(c, t.FullName?.Replace('+', '.'), StringComparison.OrdinalIgnoreCase)));
                    if (found != null) break;
                }
                typeCache[(name, baseType)] = found;
                return found;
            }
        }

        static bool referencesLoaded;

        /// <summary>Loads the assemblies the program references, so view types from libraries are found before first use.</summary>
        static void LoadReferences()
        {
            if (referencesLoaded) return;
            referencesLoaded = true;
            var entry = Assembly.GetEntryAssembly();
            if (entry == null) return;
            foreach (var name in entry.GetReferencedAssemblies())
                try { Assembly.Load(name); } catch (Exception) { }
        }

        sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
        {
            readonly XAttribute[] attributes;
            public XmlAttributeSet(XElement element) { attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray(); }
            public int AttributeCount => attributes.Length;
            public string GetAttributeName(int index) => attributes[index].Name.LocalName;
            public string GetAttributeValue(int index) => attributes[index].Value;
            public string GetAttributeValue(string namespaceUri, string attribute) =>
                attributes.FirstOrDefault(a => a.Name.LocalName == attribute && (namespaceUri == null || a.Name.NamespaceName == namespaceUri))?.Value;
        }
    }

    /// <summary>The activity's window: its decor view is the content frame (android.R.id.content), which holds the content view.</summary>
    public class Window : Java.Lang.Object
    {
        readonly Context context;
        public Window(Context context) { this.context = context; DecorView = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content }; }
        public View DecorView { get; }
        public void SetContentView(View view) { var frame = (ViewGroup)DecorView; frame.RemoveAllViews(); if (view != null) frame.AddView(view); }
        public View FindViewById(int id) => DecorView?.FindViewById(id);
        public void AddFlags(WindowManagerFlags flags) { }
        public void ClearFlags(WindowManagerFlags flags) { }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
        public void SetSoftInputMode(Android.Views.SoftInput mode) { }
        public void SetStatusBarColor(Color color) { }
        public void SetNavigationBarColor(Color color) { }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public float ScreenBrightness { get; set; } = -1f;
        public int CopyFrom(WindowManagerLayoutParams o) { ScreenBrightness = o.ScreenBrightness; Width = o.Width; Height = o.Height; return 0; }
    }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = unchecked((int)0x80000000), ShowWhenLocked = 524288, TurnScreenOn = 2097152 }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

    public enum WindowFeatures { NoTitle = 1, ActionBar = 8, ActionBarOverlay = 9, ContentTransitions = 12 }

    public interface IWindowManager : IJavaObject { }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsChecked { get; }
        bool IsCheckable { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsActionViewExpanded { get; }
        View ActionView { get; }
        Drawable Icon { get; }
        ActionProvider ActionProvider { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetActionView(View view);
        IMenuItem SetActionProvider(ActionProvider actionProvider);
        IMenuItem SetOnActionExpandListener(IMenuItemOnActionExpandListener listener);
        bool ExpandActionView();
        bool CollapseActionView();
    }

    public interface IMenuItemOnActionExpandListener : IJavaObject
    {
        bool OnMenuItemActionCollapse(IMenuItem item);
        bool OnMenuItemActionExpand(IMenuItem item);
    }

    public class ActionProvider : Java.Lang.Object
    {
        public ActionProvider(Context context) { }
    }

    public interface IMenu : IJavaObject
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(string title);
        IMenuItem Add(int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        void RemoveItem(int id);
        void Clear();
        void SetGroupVisible(int group, bool visible);
        bool HasVisibleItems { get; }
    }

    /// <summary>A menu that keeps its items (id, title, visibility, checked state ...).</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        readonly Context context;
        readonly List<MenuItem> items = new List<MenuItem>();

        public Menu(Context context) { this.context = context; }

        public int Size() => items.Count;
        public IMenuItem GetItem(int index) => items[index];
        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(int titleRes) => Add(0, 0, 0, titleRes);
        public IMenuItem Add(int groupId, int itemId, int order, int titleRes) => Add(groupId, itemId, order, context?.GetString(titleRes));
        /// <summary>
        /// Items are kept in the order added, so GetItem follows insertion; Android keeps a menu
        /// sorted by each item's order and category.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(context, groupId, itemId, order);
            item.SetTitle(title);
            items.Add(item);
            return item;
        }
        public void RemoveItem(int id) => items.RemoveAll(i => i.ItemId == id);
        public void Clear() => items.Clear();
        public void SetGroupVisible(int group, bool visible) { foreach (var i in items.Where(i => i.GroupId == group)) i.SetVisible(visible); }
        public bool HasVisibleItems => items.Any(i => i.IsVisible);
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        readonly Context context;
        IMenuItemOnActionExpandListener expandListener;

        public MenuItem(Context context, int groupId, int itemId, int order) { this.context = context; GroupId = groupId; ItemId = itemId; Order = order; }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public Java.Lang.ICharSequence TitleFormatted { get; private set; }
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsActionViewExpanded { get; private set; }
        public View ActionView { get; private set; }
        public Drawable Icon { get; private set; }
        public ActionProvider ActionProvider { get; private set; }

        public IMenuItem SetTitle(string title) { TitleFormatted = title == null ? null : new Java.Lang.String(title); return this; }
        public IMenuItem SetTitle(int title) => SetTitle(context?.GetString(title));
        public IMenuItem SetIcon(int iconRes) { Icon = new Drawable(); return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetShowAsAction(ShowAsAction actionEnum) => this;
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public IMenuItem SetActionProvider(ActionProvider actionProvider) { ActionProvider = actionProvider; return this; }
        public IMenuItem SetOnActionExpandListener(IMenuItemOnActionExpandListener listener) { expandListener = listener; return this; }
        /// <summary>
        /// Unlike Android, the item counts as expanded or collapsed whatever the listener returns,
        /// even without an action view; in Android a listener returning false stops the change.
        /// </summary>
        public bool ExpandActionView() { IsActionViewExpanded = true; return expandListener?.OnMenuItemActionExpand(this) ?? true; }
        public bool CollapseActionView() { IsActionViewExpanded = false; return expandListener?.OnMenuItemActionCollapse(this) ?? true; }
    }

    [Flags]
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    /// <summary>
    /// Reads the app's menu XML files (Resources/menu/name.xml): each item's id, title, visibility and checked
    /// state, and the action view (app:actionViewClass) or action provider (app:actionProviderClass) it declares,
    /// made with the context as Android does (none when no loaded class has that name).
    /// </summary>
    public class MenuInflater : Java.Lang.Object
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        const string AppNs = "http://schemas.android.com/apk/res-auto";
        readonly Context context;

        public MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var name = ResourceLookup.NameOf("Menu", menuRes);
            var dir = ResourceLookup.ResourceDirectory;
            if (name == null || dir == null) throw new Resources.NotFoundException($"Menu resource 0x{menuRes:x8}");
            var path = Path.Combine(dir, "menu", name + ".xml");
            if (!File.Exists(path)) throw new Resources.NotFoundException($"Menu resource 0x{menuRes:x8}");
            AddItems(XDocument.Load(path).Root, menu, 0);
        }

        void AddItems(XElement parent, IMenu menu, int groupId)
        {
            // Order counts from 0 at the top level and again in each group, rather than coming
            // from android:orderInCategory as in Android.
            var order = 0;
            foreach (var element in parent.Elements())
            {
                if (element.Name.LocalName == "group")
                {
                    AddItems(element, menu, ResourceLookup.IdOfReference((string)element.Attribute(XName.Get("id", AndroidNs))));
                    continue;
                }
                // Only item and group children are read: a submenu inside an item, and attributes
                // such as icon, showAsAction and orderInCategory, are ignored here.
                if (element.Name.LocalName != "item") continue;
                var id = ResourceLookup.IdOfReference((string)element.Attribute(XName.Get("id", AndroidNs)));
                var item = menu.Add(groupId, id, order++, ResourceLookup.Resolve((string)element.Attribute(XName.Get("title", AndroidNs))));
                if ((string)element.Attribute(XName.Get("visible", AndroidNs)) == "false") item.SetVisible(false);
                if ((string)element.Attribute(XName.Get("enabled", AndroidNs)) == "false") item.SetEnabled(false);
                if ((string)element.Attribute(XName.Get("checkable", AndroidNs)) == "true") item.SetCheckable(true);
                if ((string)element.Attribute(XName.Get("checked", AndroidNs)) == "true") item.SetChecked(true);
                if ((string)element.Attribute(XName.Get("actionViewClass", AppNs)) is string view) item.SetActionView((View)Create(view, typeof(View)));
                if ((string)element.Attribute(XName.Get("actionProviderClass", AppNs)) is string provider) item.SetActionProvider((ActionProvider)Create(provider, typeof(ActionProvider)));
            }
        }

        object Create(string className, Type baseType) =>
            LayoutInflater.FindClass(className, baseType) is Type type ? Activator.CreateInstance(type, context) : null;
    }

    public enum Keycode { Unknown = 0, Back = 4, Del = 67, Enter = 66, Menu = 82, Search = 84, VolumeUp = 24, VolumeDown = 25 }

    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; X = x; Y = y; }
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public float X { get; }
        public float Y { get; }
        public float RawX => X;
        public float RawY => Y;
        public float GetX() => X;
        public float GetY() => Y;
    }

    public enum GravityFlags { NoGravity = 0, Top = 48, Bottom = 80, Left = 3, Right = 5, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613, FillHorizontal = 7 }
}
