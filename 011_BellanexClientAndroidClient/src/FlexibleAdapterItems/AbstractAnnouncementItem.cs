using Android.Support.V7.Widget;
using Android.Views;
using Common;
using DavideSteduto.FlexibleAdapter;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Java.Lang;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// Base for announcement messages; it uses the cached announcement or falls back to the data
    /// embedded in the message.
    /// </summary>
    public abstract class AnnouncementMessage : AbstractMessageItem
    {
        public ZhihuiInfo Announcement { get; }

        protected AnnouncementMessage(SQLiteChatMessage message, bool showSender)
            : base(message, showSender)
        {
            // The content must deserialize; a null result throws on the next line.
            var payload = JsonConvert.DeserializeObject<MessageZhihui>(message.Content);
            var announcement = Main.Client.GetAnnouncementById(payload.ZhihuiId);
            if (announcement == null)
            {
                // The fetch runs without being awaited, so this item keeps the embedded copy until
                // it is rebuilt.
                Task.Run(() => Main.Client.FetchAnnouncement(payload.ZhihuiId));
                // The fallback is built from the fields carried in the message, with Expand set to
                // 1.
                Announcement = new ZhihuiInfo { Title = payload.Title, Content = payload.Content, ZhihuiID = payload.ZhihuiId, ChatId = payload.GroupChatID, Expand = 1 };
            }
            else
            {
                Announcement = announcement;
            }
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, System.Collections.Generic.IList<Object> payloads)
        {
            base.BindViewHolder(adapter, viewHolder, position, payloads);

            if (!(viewHolder is AnnouncementMessageHolder holder))
            {
                return;
            }

            holder.MessageTitle.Text = Announcement.Title;
            // While confirmation is required and the user has not confirmed, the body shows a
            // request prompt instead of the content.
            holder.MessageBody.Text = Announcement.RequiresConfirmation
                && Main.Client.GetSelfResponse(Announcement.ZhihuiID) != ResponseType.Acknowledged
                    ? holder.MessageBody.Context.GetString(Resource.String.request_confirmation)
                    : Announcement.Content;

            // An empty title falls back to a default string resource.
            if (string.IsNullOrEmpty(holder.MessageTitle.Text))
            {
                holder.MessageTitle.Text = holder.MessageTitle.Context.GetString(Resource.String.message_title_default);
            }

            if (string.IsNullOrEmpty(holder.MessageBody.Text))
            {
                // The body is hidden when empty and shown again otherwise, so a recycled holder
                // reflects the current bind.
                holder.MessageBody.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                holder.MessageBody.Visibility = Android.Views.ViewStates.Visible;
            }
        }
    }

    /// <summary>
    /// Holder for announcement rows; both the title and the body react to taps and long presses.
    /// </summary>
    public class AnnouncementMessageHolder : AbstractMessageHolder
    {
        /* Properties Start */

        /// <summary>
        /// Gets the message title.
        /// </summary>
        public AppCompatTextView MessageTitle { get; }

        /// <summary>
        /// Gets the message body.
        /// </summary>
        public AppCompatTextView MessageBody { get; }

        /* Properties End */

        /* Constructor Start */

        // Default constructor.
        // Unless a click listener is not attached to the whole view, 
        // super(view, adapter) constructor must be called in order to attach
        // the click listeners automatically.
        public AnnouncementMessageHolder(View view, FlexibleAdapter adapter)
            : base(view, adapter)
        {
            MessageTitle = view.FindViewById<AppCompatTextView>(Resource.Id.messageTitle);
            MessageBody = view.FindViewById<AppCompatTextView>(Resource.Id.messageBody);
            MessageTitle.SetOnClickListener(this);
            MessageTitle.SetOnLongClickListener(this);
            MessageBody.SetOnClickListener(this);
            MessageBody.SetOnLongClickListener(this);
        }

        // Sticky Headers constructor.
        // All view are already clickable so we have to specify what is important.
        public AnnouncementMessageHolder(View view, FlexibleAdapter adapter, bool stickyHeader)
            : base(view, adapter, stickyHeader)
        {
            MessageTitle = view.FindViewById<AppCompatTextView>(Resource.Id.messageTitle);
            MessageBody = view.FindViewById<AppCompatTextView>(Resource.Id.messageBody);
            MessageTitle.SetOnClickListener(this);
            MessageTitle.SetOnLongClickListener(this);
            MessageBody.SetOnClickListener(this);
            MessageBody.SetOnLongClickListener(this);
        }

        /* Constructor End */

        public override bool OnLongClick(View view)
        {
            // A long press on the title or the body raises MessageLongClick; other views go to the
            // base handling.
            if (view == MessageTitle || view == MessageBody)
            {
                InvokeLongClickEvent(view);
                return true;
            }

            return base.OnLongClick(view);
        }
    }

    /// <summary>
    /// Received announcement row; it cannot be dragged or swiped.
    /// </summary>
    public sealed class AnnouncementReceived : AnnouncementMessage
    {
        /* Constructor Start */

        /// <summary>
        /// Creates a <see cref="AnnouncementReceived"/> item.
        /// </summary>
        /// <param name="message">
        /// The interface representation of the <see cref="AnnouncementMessage"/>.
        /// </param>
        public AnnouncementReceived(SQLiteChatMessage message, bool showSender)
            : base(message, showSender)
        {
            Draggable = false;
            Swipeable = false;
        }

        /* Constructor End */

        /* Item Start */

        /// <summary>
        /// Gets item type. Layout resId is the default value.
        /// </summary>
        public override int LayoutRes => Resource.Layout.item_announcement;

        /// <summary>
        /// Creates a generic <see cref="AnnouncementReceived"/> item.
        /// </summary>
        /// <param name="view">
        /// The inflated item view.
        /// </param>
        /// <param name="adapter">
        /// Adapter instance which is hosting this item.
        /// </param>
        /// <returns>
        /// This Holder of the view objects.
        /// </returns>
        public override Object CreateViewHolder(View view, FlexibleAdapter adapter)
        {
            return new AnnouncementMessageHolder(view, adapter);
        }

        /* Item End */
    }
}
