namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    using System;

    using Android.Views;

    using ChatClient.VM;

    using DavideSteduto.FlexibleAdapter;

    using Newtonsoft.Json;

    using Object = Java.Lang.Object;

    /// <summary>
    /// Base for single picture messages (MessageImage content): the picture's URL, its thumbnail
    /// and its width over height ratio.
    /// </summary>
    public abstract class MediaMessage : AbstractMessageItem, IMediaMessage
    {
        public string MediaUrl { get; }

        public byte[] Thumbnail { get; }

        public float Ratio { get; }

        protected MediaMessage(SQLiteChatMessage message, bool showSender)
            : base(message, showSender)
        {
            MessageImage image = JsonConvert.DeserializeObject<MessageImage>(message.Content);
            if (image == null)
            {
                return;
            }

            Thumbnail = image.Thumbnail;
            // Local files keep their path, remote ones live in the file storage, which forwarding
            // strips off again.
            MediaUrl = image.MediaUrl != null && image.MediaUrl.StartsWith("/", StringComparison.Ordinal)
                ? image.MediaUrl
                : Main.Client.UserFileStorage + image.MediaUrl;
            Ratio = (float)((double)image.Width / image.Height);
        }

        public abstract void ReloadImage();

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter)
        {
            return new MediaMessageHolder(view, adapter);
        }
    }
}
