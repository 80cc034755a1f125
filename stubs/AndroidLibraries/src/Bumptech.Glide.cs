// Stand-in for Bumptech.Glide (the Glide image library's binding), for the calls the app makes:
// With(view).Load(url).Transform(...).Placeholder(d).Fallback(d).Into(imageView). The placeholder is
// shown first; a null or empty source shows the fallback; otherwise the bytes are loaded through the
// FFImageLoading stand-in's loader and handed to the view. Transformations pass the image through.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using FFImageLoading;

namespace Bumptech.Glide.Load
{
    public interface ITransformation
    {
    }
}

namespace Bumptech.Glide.Load.Resource.Bitmap
{
    public abstract class BitmapTransformation : Java.Lang.Object, Load.ITransformation
    {
    }

    public class CenterCrop : BitmapTransformation
    {
    }

    public class RoundedCorners : BitmapTransformation
    {
        public RoundedCorners(int roundingRadius) { RoundingRadius = roundingRadius; }

        public int RoundingRadius { get; }
    }
}

namespace Bumptech.Glide.Request
{
    /// <summary>What a request was told: its transformations, placeholder and fallback.</summary>
    public class RequestOptions : Java.Lang.Object
    {
        public List<Load.ITransformation> Transformations { get; } = new List<Load.ITransformation>();
        public Drawable Placeholder { get; set; }
        public Drawable Fallback { get; set; }
        /// <summary>Drawable resources standing for the placeholder and fallback (0: none).</summary>
        public int PlaceholderId { get; set; }
        public int FallbackId { get; set; }
    }
}

namespace Bumptech.Glide
{
    using Bumptech.Glide.Request;

    public class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context) => new RequestManager(context);

        /// <summary>
        /// A null view yields a manager with a null context here, while Glide throws for a null
        /// view.
        /// </summary>
        public static RequestManager With(View view) => new RequestManager(view?.Context);
    }

    public class RequestManager : Java.Lang.Object
    {
        internal RequestManager(Context context) { Context = context; }

        public Context Context { get; }

        public RequestBuilder Load(string model) => new RequestBuilder(model);
    }

    public class RequestBuilder : Java.Lang.Object
    {
        readonly string model;

        internal RequestBuilder(string model) { this.model = model; }

        public RequestOptions Options { get; } = new RequestOptions();

        public RequestBuilder Transform(params Load.ITransformation[] list)
        {
            Options.Transformations.AddRange(list);
            return this;
        }

        public RequestBuilder Placeholder(Drawable drawable)
        {
            Options.Placeholder = drawable;
            return this;
        }

        public RequestBuilder Fallback(Drawable drawable)
        {
            Options.Fallback = drawable;
            return this;
        }

        public RequestBuilder Placeholder(int resourceId)
        {
            Options.PlaceholderId = resourceId;
            return this;
        }

        public RequestBuilder Fallback(int resourceId)
        {
            Options.FallbackId = resourceId;
            return this;
        }

        void Show(ImageView view, Drawable drawable, int resourceId)
        {
            // A drawable is preferred over a resource id whichever was set later; in Glide the
            // later placeholder or fallback call replaces the earlier one.
            if (drawable != null) view.SetImageDrawable(drawable);
            else if (resourceId != 0) view.SetImageResource(resourceId);
        }

        public ImageView Into(ImageView view)
        {
            if (string.IsNullOrEmpty(model))
            {
                if (Options.Fallback != null || Options.FallbackId != 0) Show(view, Options.Fallback, Options.FallbackId);
                else Show(view, Options.Placeholder, Options.PlaceholderId);
                return view;
            }
            Show(view, Options.Placeholder, Options.PlaceholderId);
            (model.StartsWith("/") ? ImageService.Instance.LoadFile(model) : ImageService.Instance.LoadUrl(model)).Into(view);
            return view;
        }
    }
}
