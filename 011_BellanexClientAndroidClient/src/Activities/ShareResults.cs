/*
 * Sends one shared message to each chosen recipient and shows how delivery is going for each.
 * OnCreate reads the message text, its type and the JSON recipient list from the launching intent,
 * then fills the list. It subscribes to the client's sent and failed events and posts one message
 * per recipient. The client tracking number of each posted message is stored on its Recipient,
 * which is how the event handlers find the row to mark. Each update rebuilds the list and the
 * menu, and OnDestroy removes the handlers.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Models;
using Recipient = Bellanex.Client.AndroidClient.Models.Recipient;
using Bellanex.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.ShareResultsActivity", Label = "@string/share_extension", ExcludeFromRecents = true)]
    public partial class ShareResults : AppCompatActivity
    {
        /// <summary>
        /// Intent extra keys that ShareLinkHandler fills when it launches this activity.
        /// </summary>
        public const string ExtraMessage = "ShareMessage";
        public const string ExtraMessageType = "ShareType";
        public const string ExtraRecipients = "Recipients";
        String message;
        CompositedMessageType messageType;
        List<Recipient> recipients;
        FlexibleAdapter adapter;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.generic_table);
            message = Intent.GetStringExtra(ExtraMessage);
            if (String.IsNullOrEmpty(message))
            {
                ShowError();
                return;
            }
            // The type arrives as an int and is kept only from PlainText to MultiPartTextMessage
            // inclusive; a missing extra defaults to 0 and goes through the same range check.
            Int32 t = Intent.GetIntExtra(ExtraMessageType, 0);
            if (t < (Byte)CompositedMessageType.PlainText ||
                t > (Byte)CompositedMessageType.MultiPartTextMessage)
            {
                ShowError();
                return;
            }
            messageType = (CompositedMessageType)(Byte)t;
            try
            {
                String data = Intent.GetStringExtra(ExtraRecipients);
                // Any exception while reading or deserializing the recipients ends the share with
                // the error toast.
                recipients = JsonConvert.DeserializeObject<List<Recipient>>(value: data);
            }
            catch
            {
                ShowError();
                return;
            }

            adapter = new FlexibleAdapter(items: null);
            table_recycler.SetItemViewCacheSize(0);
            table_recycler.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));
            table_recycler.SetAdapter(adapter);
            Refresh();
            // Handlers are attached before PostMessages so a notification raised for one of these
            // messages is not missed.
            Main.Client.MessageSent += OnMessageSent;
            Main.Client.MessageFailed += OnMessageFailed;
            PostMessages();
        }
        protected override void OnDestroy()
        {
            Main.Client.MessageSent -= OnMessageSent;
            Main.Client.MessageFailed -= OnMessageFailed;
            base.OnDestroy();
        }
        private void OnMessageSent(object sender, MessageSentEventArgs args)
        {
            // Status is null while pending, true once sent and false on failure; events for
            // messages not posted from this screen match no tracking number and are ignored.
            Recipient r = recipients.FirstOrDefault(x => x.MessageTrackingNumber == args.TrackingNumber);
            if (r == null)
                return;
            r.Status = true;
            // Refresh touches the adapter and the menu, so it is posted to the UI thread.
            RunOnUiThread(Refresh);
        }
        private void OnMessageFailed(object sender, MessageFailedEventArgs args)
        {
            Recipient r = recipients.FirstOrDefault(x => x.MessageTrackingNumber == args.ClientTrackingId);
            if (r == null)
                return;
            r.Status = false;
            RunOnUiThread(Refresh);
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.chat_options, menu);
            // Once every recipient has a status the delete item is hidden, otherwise the remove
            // item is; each Refresh invalidates the menu, so this is checked again as results come
            // in.
            if (recipients.All(x => x.Status.HasValue))
            {
                menu.FindItem(Resource.Id.chat_menu_delete).SetVisible(false);
            }
            else
            {
                menu.FindItem(Resource.Id.chat_menu_remove).SetVisible(false);
            }
            return true;
        }
        /// <summary>
        /// Any menu item closes the screen.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Finish();
            return true;
        }
        void PostMessages()
        {
            foreach (Recipient r in recipients)
            {
                // The tracking number is stored before posting because the sent and failed events
                // are matched on it.
                SQLiteChatMessage m = Main.Client.PreparePostMessage(message, r.Id, r.Type, messageType);
                r.MessageTrackingNumber = m.ClientTrackID;
                Main.Client.PostMessageAsync(m,
                    routeby: default);
            }
        }
        void Refresh()
        {
            // The whole list is rebuilt from recipients on every call, so each row shows the
            // current Status.
            adapter.UpdateDataSet(recipients.Select(x => new ShareStatusItem(x)).ToList(),
                animate: true);
            InvalidateOptionsMenu();
        }
        void ShowError()
        {
            Toast.MakeText(this, Resource.String.share_failed, ToastLength.Long).Show();
            Finish();
        }
    }
}
