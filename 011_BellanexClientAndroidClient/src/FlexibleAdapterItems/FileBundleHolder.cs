/*
 * Holds the views of a file message row in a FlexibleAdapter list: the bubble, the file name text
 * and the send progress bar, each looked up by resource id when the holder is built. Both
 * constructors wire the same click and long-click listeners. OnLongClick takes long presses on the
 * bubble and passes any other view to the base holder.
 */
using Android.Support.Constraints;
using ZhangHai.MaterialProgressBar;
using Android.Support.V7.Widget;
using Android.Views;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Java.Lang;
using Newtonsoft.Json;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems {
    public class FileBundleHolder : AbstractMessageHolder {
        public FileBundleHolder(View view, FlexibleAdapter adapter) : base(view, adapter) {
            view.SetOnClickListener(this);
            MessageBubble = view.FindViewById<ConstraintLayout>(Resource.Id.message_body);
            FileName = view.FindViewById<AppCompatTextView>(Resource.Id.file_name);
            UploadIndicator = view.FindViewById<MaterialProgressBar>(Resource.Id.send_progress);
            MessageBubble.SetOnClickListener(this);
            MessageBubble.SetOnLongClickListener(this);
        }

        public FileBundleHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter,
            stickyHeader) {
            view.SetOnClickListener(this);
            MessageBubble = view.FindViewById<ConstraintLayout>(Resource.Id.message_body);
            FileName = view.FindViewById<AppCompatTextView>(Resource.Id.file_name);
            UploadIndicator = view.FindViewById<MaterialProgressBar>(Resource.Id.send_progress);
            MessageBubble.SetOnClickListener(this);
            MessageBubble.SetOnLongClickListener(this);
        }

        public ConstraintLayout MessageBubble { get; }

        public AppCompatTextView FileName { get; }

        public MaterialProgressBar UploadIndicator { get; }

        /// <summary>
        /// Returning true for the bubble marks the long press as consumed, so no regular click
        /// follows it. Any other view falls back to the base handling.
        /// </summary>
        public override bool OnLongClick(View view) {
            if (view == MessageBubble) {
                InvokeLongClickEvent(view);
                return true;
            }
            return base.OnLongClick(view);
        }
    }
}
