/*
 * Base item for a message holding a bundle of files. The constructor parses the JSON content into
 * a MessageFileBundle and keeps the file count plus the first file's name, extension and storage
 * URL. BindViewHolder shows the name and the send status on a FileBundleHolder and keeps the
 * holder's upload indicator so a subclass can draw progress into it later.
 */
namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    using System.Collections.Generic;

    using Android.Views;

    using ChatClient.VM;
    using Interfaces;

    using DavideSteduto.FlexibleAdapter;

    using Newtonsoft.Json;

    using Object = Java.Lang.Object;

    public abstract class FileBundleMessage : AbstractMessageItem
    {
        protected ZhangHai.MaterialProgressBar.MaterialProgressBar Indicator { get; private set; }

        public string Name { get; }

        public string Url { get; }

        public string Extension { get; }

        public int Count { get; }

        public FileBundleMessage(SQLiteChatMessage message, bool showSender)
            : base(message, showSender)
        {
            // If the JSON yields null, Name, Url and Extension stay null and Count stays 0.
            MessageFileBundle bundle = JsonConvert.DeserializeObject<MessageFileBundle>(message.Content);
            if (bundle == null)
            {
                return;
            }

            Count = bundle.Files.Count;
            Name = bundle.Files[0]?.Name;
            Extension = bundle.Files[0]?.Ext;
            // The stored file URL is relative; the user file storage address is put in front of
            // it.
            Url = Main.Client.UserFileStorage + bundle.Files[0]?.Url;
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            base.BindViewHolder(adapter, viewHolder, position, payloads);
            if (!(viewHolder is FileBundleHolder holder))
            {
                return;
            }

            // Replaced on every bind, so progress is drawn into whichever holder was bound last.
            Indicator = holder.UploadIndicator;
            holder.FileName.Text = Name;

            // A layout without a status view ends the bind here.
            if (holder.Status == null)
            {
                return;
            }

            // Show status
            switch (Status)
            {
                case MessageStatus.Sending:
                    holder.Status.Visibility = ViewStates.Visible;
                    holder.ResendButton.Visibility = ViewStates.Gone;
                    break;
                case MessageStatus.Failed:
                    holder.Status.Visibility = ViewStates.Invisible;
                    holder.ResendButton.Visibility = ViewStates.Visible;
                    break;
                default:
                    holder.Status.Visibility = ViewStates.Invisible;
                    holder.ResendButton.Visibility = ViewStates.Gone;
                    break;
            }
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter)
        {
            return new FileBundleHolder(view, adapter);
        }
    }
}
