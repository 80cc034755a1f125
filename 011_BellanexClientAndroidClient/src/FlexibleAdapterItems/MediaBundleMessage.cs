/*
 * Base item for an image or video message. The constructor takes the first entry of the parsed
 * MessageMediaBundle and keeps its type, a loadable URL and its width-to-height ratio. Sent and
 * received rows share MediaMessageHolder.
 */
namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    using System;

    using Android.Views;

    using ChatClient.VM;

    using DavideSteduto.FlexibleAdapter;

    using Newtonsoft.Json;

    using Object = Java.Lang.Object;

    public abstract class MediaBundleMessage : AbstractMessageItem, IMediaMessage
    {
        public MediaType Type { get; }

        public string MediaUrl { get; }

        public float WHRatio { get; }

        public MediaBundleMessage(SQLiteChatMessage message, bool showSender)
            : base(message, showSender)
        {
            MessageMediaBundle bundle = JsonConvert.DeserializeObject<MessageMediaBundle>(message.Content);
            if (bundle != null)
            {
                Type = bundle.Media[0].Type;

                // Local files keep their path, remote ones live in the media storage
                MediaUrl = bundle.Media[0].Url.StartsWith("/", StringComparison.Ordinal)
                    ? bundle.Media[0].Url
                    : Main.Client.UserMediaFileStorage + bundle.Media[0].Url;
                // The division is done in double, so media of 1920 by 1080 gives about 1.78
                // instead of an integer 1.
                WHRatio = (float)((double)bundle.Media[0].Width / bundle.Media[0].Height);
            }
        }

        /// <summary>
        /// Each subclass reloads the picture into the view it is bound to at that moment.
        /// </summary>
        public abstract void ReloadImage();

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter)
        {
            return new MediaMessageHolder(view, adapter);
        }
    }
}
