/*
 * Sent file-bundle row, built without a sender label, that draws upload progress into the
 * indicator kept by the last bind.
 */
using System;
using Android.App;
using Android.Support.V4.App;
using Bellanex.Interfaces;
using Java.Lang;
using Bellanex.ChatClient.VM;
using DavideSteduto.FlexibleAdapter;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public class FileBundleSent : FileBundleMessage
    {
        public FileBundleSent(SQLiteChatMessage message) : base(message, false)
        {
        }

        public override int LayoutRes => Resource.Layout.item_file_send;

        public void UpdateProgress(int percentage, FragmentActivity activity)
        {
            if (Indicator == null) return;
            // Views change only on the UI thread; at 99 percent or more the bar turns
            // indeterminate, so 98 shows a fixed bar and 100 a running one.
            activity.RunOnUiThread(() =>
            {
                Indicator.Indeterminate = false;
                Indicator.Progress = percentage;
                if (percentage >= 99) Indicator.Indeterminate = true;
            });
        }
    }
}
