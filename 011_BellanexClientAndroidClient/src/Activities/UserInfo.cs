/*
 * Shows another user's profile and offers actions on them: open a chat, send a contact request,
 * set an alternative name, toggle notifications, delete the contact or clear the local chat
 * history. OnCreate reads the user ID, ongoing-session flag and voucher from the intent extras,
 * loads the user from the client's local cache, and builds the option rows and button visibility
 * from that state. Each action's network or client call runs on a thread-pool task and reports
 * back through RunOnUiThread with a toast or snackbar. The fields user, voucher, preferences and
 * optionsAdapter are set once in OnCreate and read by every handler afterwards. A SetContentView
 * overload must run before any view property is used, because it creates the layout binding those
 * properties read.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Button;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;
using Newtonsoft.Json;
using NLog;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using DialogInterface = Android.Content.IDialogInterface;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.UserInfoActivity", Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UserInfo : AppCompatActivity, FlexibleAdapter.IOnItemClickListener
    {
        /// <summary>
        /// Intent extra keys. ExtraUserId and ExtraVoucher are also written into the Chat intent in
        /// OnMessageUser, so the same key strings are reused there.
        /// </summary>
        public const string ExtraUserId = "ID";
        public const string ExtraOngoing = "CurrentSession";
        public const string ExtraVoucher = "Voucher";
        public const string ExtraVoucherType = "VoucherType";
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        private FlexibleAdapter optionsAdapter;
        private Bellanex.ChatClient.VM.UserInfo user;
        private Bellanex.ChatClient.VM.SessionPreferences preferences;
        /// <summary>
        /// Holds -1 when the intent carries no voucher. OnCreate sets it, OnMessageUser passes it
        /// on to Chat and compares it with user.Uid.
        /// </summary>
        private long voucher;
        /// <summary>
        /// Codes carried by ExtraItem rows. OnItemClick switches on them to pick the action, so the
        /// two values must stay distinct.
        /// </summary>
        private const int AddAltNameCallback = 11;
        private const int AddToContactsCallback = 12;
        /// <summary>
        /// Created by every SetContentView overload. The view properties at the end of the class
        /// read through it with ?., so they return null until a SetContentView call has run.
        /// </summary>
        private Binding.user_info __layout_binding;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Goes through the SetContentView(int) override below, which creates the binding that
            // every view property used from here on depends on.
            SetContentView(Resource.Layout.user_info);

            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.colorActionBar);

            // A missing ID extra yields -1, and that value is passed to the cache lookup
            // unchanged.
            user = Main.Client.GetUserInfoFromLocalCache(Intent.GetLongExtra(ExtraUserId, -1));

            var ongoing = Intent.GetBooleanExtra(ExtraOngoing, false);

            // Any user not found in the cache ends setup here. None of the later steps, including
            // handler wiring, run.
            if (user == null)
            {
                // error: no user found with UID
                UIHelpers.ReportUnrecoverableError(this, "UserInfoActivity: No user found with given UID.");
                return;
            }
            // Viewing one's own profile shows a toast and closes the activity at once.
            if (user.Uid == Main.Client.Uid)
            {
                Toast.MakeText(this, Resource.String.pt_cannotaddsufriend, ToastLength.Long).Show();
                Finish();
                return;
            }

            UIHelpers.PopulateProfileCard(user.Uid, ProfileCard);
            // May be null. The switch below reads it with ?. and falls back to false.
            preferences = Main.Client.GetSessionPreferences(UidType.User, user.Uid);

            // Starts with no items. Passing this registers the activity as the click listener, so
            // row taps reach OnItemClick.
            optionsAdapter = new FlexibleAdapter(null, this);
            SessionOptionsList.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));
            SessionOptionsList.SetAdapter(optionsAdapter);
            SessionOptionsList.AddItemDecoration(new FlexibleItemDecoration(this).WithDefaultDivider());
            // Stops the list from taking part in nested scrolling.
            ViewCompat.SetNestedScrollingEnabled(SessionOptionsList, false);

            // The assignment runs whatever the extra holds, so voucher keeps -1 when none is
            // given. With a voucher, user is replaced by the object AddRoutingOnTeacher returns.
            if ((voucher = Intent.GetLongExtra(ExtraVoucher, -1)) != -1)
            {
                user = Main.Client.AddRoutingOnTeacher(user, voucher);
            }
            if (user.RouteBy != 0)
            {
                MessageButton.Visibility = Android.Views.ViewStates.Visible;
            }

            // A non-contact gets an "add as friend" row at position 0. For an existing contact the
            // message button is shown, and the delete button too, but only when the Uid exceeds
            // 99999 and no session is ongoing. For example, Uid 100000 shows it and 99999 does
            // not.
            if (!Main.Client.IsUserInContactsList(user.Uid))
            {
                /* user is not in contacts list */
                optionsAdapter.AddItem(0, new ExtraItem(Resource.Drawable.ic_add_black_24dp, Resource.Color.mi_green, GetString(Resource.String.si_addasfriend), AddToContactsCallback));
            }
            else
            {
                MessageButton.Visibility = Android.Views.ViewStates.Visible;
                if (user.Uid > 99999 && !ongoing)
                {
                    DeleteContactButton.Visibility = Android.Views.ViewStates.Visible;
                }
            }

            // Appended after any existing rows, so the notification switch is always the last
            // item, which OnItemClick relies on. A non-contact list has 3 rows with the switch at
            // index 2; a contact list has 2 rows with the switch at index 1.
            optionsAdapter.AddItems(optionsAdapter.ItemCount, new List<IFlexible>
            {
                new ExtraItem(Resource.Drawable.ic_account_box_black_24dp, Resource.Color.mi_green, GetString(Resource.String.pt_addalterativename), AddAltNameCallback),
                new PreferenceSwitch(Resource.Drawable.ic_notifications_black_24dp, Resource.Color.mi_green, Resource.String.pt_notifyme, 0, preferences?.IsMuted ?? false)
            });

            // This sets the final visibility whatever the branches above chose. An ongoing session
            // then hides the message button and shows clear-history instead.
            MessageButton.Visibility = Android.Views.ViewStates.Visible;
            if (ongoing)
            {
                MessageButton.Visibility = Android.Views.ViewStates.Gone;
                ClearHistoryButton.Visibility = Android.Views.ViewStates.Visible;
            }

            // Handlers are attached whether or not each button is currently visible.
            MessageButton.Click += OnMessageUser;
            ClearHistoryButton.Click += DeleteSession;
            DeleteContactButton.Click += DeleteContact;

            // Tapping the avatar opens MediaGallery with a one-element URL array. This happens
            // only when AvatarUri is non-empty and the profile card contains a ci_avatar view.
            if (!string.IsNullOrEmpty(user.AvatarUri))
            {
                AppCompatImageView avatar = ProfileCard?.FindViewById<AppCompatImageView>(Resource.Id.ci_avatar);
                if (avatar != null)
                {
                    avatar.Click += (sender, args) =>
                    {
                        StartActivity(new Intent(this, typeof(MediaGallery)).PutExtra("MediaURLs", new[] { user.AvatarUri }));
                    };
                }
            }

        }

        /// <summary>
        /// Opened from an ongoing session whose voucher equals this user's Uid, the activity just
        /// finishes and returns to the caller instead of stacking another Chat. Otherwise it starts
        /// Chat with the user ID, the User type and the voucher, which is -1 when none was given.
        /// </summary>
        private void OnMessageUser(object sender, EventArgs e)
        {
            if (Intent.GetBooleanExtra(ExtraOngoing, false) && user.Uid == voucher)
            {
                Finish();
                return;
            }
            StartActivity(new Intent(this, typeof(Chat))
                .PutExtra(ExtraUserId, user.Uid)
                .PutExtra("Type", (int)UidType.User)
                .PutExtra(ExtraVoucher, voucher)
            );
        }

        /// <summary>
        /// Asks for confirmation in a dialog that cannot be dismissed by tapping outside. On OK the
        /// contact is deleted on a thread-pool task. Success shows a toast and closes the activity.
        /// A ChatClientException shows its own message in a snackbar, and any other exception is
        /// logged and shown as a generic snackbar message.
        /// </summary>
        private void DeleteContact(object sender, EventArgs args)
        {
            new AlertDialog.Builder(this)
                .SetCancelable(false)
                .SetIcon(Resource.Mipmap.ic_launcher)
                .SetTitle(Resource.String.si_deleteaddress)
                .SetMessage(GetString(Resource.String.si_deleteaddressddialog, Main.Client.GetUserDisplayName(user.Uid, -1)))
                .SetPositiveButton(Resource.String.sscl_ok, (o, e) =>
                {
                    // Task.Run keeps the awaited client call off the UI thread. Every view update
                    // inside it is therefore posted back with RunOnUiThread.
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        try
                        {
                            await Main.Client.DeleteContact(user.Uid);
                            RunOnUiThread(() =>
                            {
                                Toast.MakeText(this, GetString(Resource.String.pt_contactdeleted, Main.Client.GetUserDisplayName(user.Uid, -1)), ToastLength.Long).Show();
                                Finish();
                            });
                        }
                        catch (ChatClientException exception)
                        {
                            RunOnUiThread(() =>
                            {
                                Snackbar.Make(DeleteContactButton, exception.Message, Snackbar.LengthLong).Show();
                            });
                        }
                        catch (Exception exception)
                        {
                            Logger?.Error(exception);
                            RunOnUiThread(() =>
                            {
                                Snackbar.Make(DeleteContactButton, Resource.String.si_prompemasgsend, Snackbar.LengthLong).Show();
                            });
                        }
                    });
                })
                .SetNegativeButton(Resource.String.sscl_cancel, (o, e) => { })
                .Show();
        }

        /// <summary>
        /// ExtraItem rows dispatch on CallbackCode, and unknown codes do nothing. The notification
        /// row is recognised only by being the last position while the clicked view is a
        /// SwitchCompat. The method always returns false.
        /// </summary>
        public bool OnItemClick(Android.Views.View view, int position)
        {
            if (optionsAdapter.GetItem(position) is ExtraItem item)
            {
                switch (item.CallbackCode)
                {
                    case AddAltNameCallback:
                        EditNickname();
                        break;
                    case AddToContactsCallback:
                        AddToContacts();
                        break;
                    default:
                        break;
                }
            }
            else if (position == optionsAdapter.ItemCount - 1 /*mute notification*/ && view is SwitchCompat widget)
            {
                // The mute call runs off the UI thread. If it fails, the switch is set back on the
                // UI thread to its previous state so it doesn't show a setting that never took effect.
                bool isChecked = widget.Checked;
                System.Threading.Tasks.Task.Run(() =>
                {
                    if (!ToggleNotifications(isChecked))
                    {
                        RunOnUiThread(() =>
                        {
                            // The item is fetched again by position at revert time, and the type
                            // check skips the revert if something other than a PreferenceSwitch
                            // sits there now.
                            if (optionsAdapter.GetItem(position) is PreferenceSwitch preference)
                            {
                                // Sets the opposite of the value just sent, i.e. the switch state
                                // before the click. UpdateItem with a null payload rebinds the row
                                // so the widget shows it.
                                preference.Status = !isChecked;
                                optionsAdapter.UpdateItem(position, preference, null);
                            }
                        });
                    }
                });
            }

            return false;
        }

        /// <summary>
        /// On "yes" the local session and its home-page entry are removed. Exceptions from either
        /// call are discarded, so the toast, Result.Ok and Finish happen whether or not the removal
        /// succeeded. If the first call throws, the second is skipped.
        /// </summary>
        private void DeleteSession(object sender, EventArgs args)
        {
            new AlertDialog.Builder(this)
                .SetCancelable(false)
                .SetIcon(Resource.Mipmap.ic_launcher)
                .SetTitle(Resource.String.pt_cleanup)
                .SetMessage(Resource.String.pt_confirmcleanup)
                .SetPositiveButton(Resource.String.sscl_yes, (o, e) =>
                {
                    try
                    {
                        Main.Client.DeleteLocalSession(user.Uid, (byte)UidType.User);
                        Main.Client.MyHomePage.DeleteHomePageItem(user.Uid, (byte)UidType.User);
                    }
                    catch { }
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, GetString(Resource.String.si_clearhistory, Main.Client.GetUserDisplayName(user.Uid, -1)), ToastLength.Long).Show();

                        // Lets a caller that started this activity for a result see that clearing
                        // was confirmed.
                        SetResult(Result.Ok);
                        Finish();
                    });
                })
                .SetNegativeButton(Resource.String.sscl_no, (o, e) => { })
                .Show();

        }

        /// <summary>
        /// The input box is prefilled with the current display name, with the original name as
        /// hint. All text is selected so typing replaces it. On "yes" an indefinite loading
        /// snackbar shows while RemarkSession runs off the UI thread. Each outcome dismisses it;
        /// success also repopulates the profile card so the new name appears.
        /// </summary>
        private void EditNickname()
        {
            View editorView = LayoutInflater.Inflate(Resource.Layout.input_box, null);
            var editor = editorView.FindViewById<AppCompatEditText>(Resource.Id.innerContents);
            editor.Hint = user.OriginalDisplayName;
            // The ?? "" keeps editor.Text non-null for the Length call on the next line.
            editor.Text = Main.Client.GetUserDisplayName(user.Uid) ?? "";
            editor.SetSelection(0, editor.Text.Length);

            var prompt = new AlertDialog.Builder(this)
                .SetCancelable(false)
                .SetIcon(Resource.Mipmap.ic_launcher)
                .SetTitle(Resource.String.pt_addalterativename)
                .SetView(editorView)
                .SetPositiveButton(Resource.String.sscl_yes, (sender, args) =>
                {
                    // The text is read on the UI thread before the background task starts, since
                    // the view must not be touched from the task.
                    string name = editor.Text;
                    var loading = Snackbar.Make(SessionOptionsList, Resource.String.si_prompmloading, Snackbar.LengthIndefinite);
                    loading.Show();
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            Main.Client.RemarkSession(user.Uid, UidType.User, name);
                            RunOnUiThread(() =>
                            {
                                loading.Dismiss();
                                Snackbar.Make(SessionOptionsList, Resource.String.si_prompmchangesuccess, Snackbar.LengthLong).Show();
                                UIHelpers.PopulateProfileCard(user.Uid, ProfileCard);
                            });
                        }
                        catch (ChatClientException exception)
                        {
                            RunOnUiThread(() =>
                            {
                                loading.Dismiss();
                                Snackbar.Make(SessionOptionsList, exception.Message, Snackbar.LengthLong).Show();
                            });
                        }
                        catch (Exception exception)
                        {
                            Logger?.Error(exception);
                            RunOnUiThread(() =>
                            {
                                loading.Dismiss();
                                Snackbar.Make(SessionOptionsList, Resource.String.si_prompemasgsend, Snackbar.LengthLong).Show();
                            });
                        }
                    });
                })
                .SetNegativeButton(Resource.String.sscl_no, (sender, args) =>
                {

                })
                .Create();

            // Asks for the soft keyboard to show with the dialog. It is set before Show, and focus
            // is requested afterwards so the keyboard targets the editor.
            prompt.Window.SetSoftInputMode(Android.Views.SoftInput.StateVisible);
            prompt.Show();
            editor.RequestFocus();
        }

        /// <summary>
        /// Runs on a thread-pool thread from OnItemClick. Returns true only when MuteSession does
        /// not throw, and the flag is passed through unchanged. On failure it posts a snackbar and
        /// returns false, which makes OnItemClick revert the switch.
        /// </summary>
        private bool ToggleNotifications(bool isEnabled)
        {
            try
            {
                Main.Client.MuteSession(user.Uid, UidType.User, isEnabled);
                return true;
            }
            catch (ChatClientException exception)
            {
                RunOnUiThread(() =>
                {
                    Snackbar.Make(SessionOptionsList, exception.Message, Snackbar.LengthLong).Show();
                });
            }
            catch (Exception exception)
            {
                Logger?.Error(exception);
                RunOnUiThread(() =>
                {
                    Snackbar.Make(SessionOptionsList, Resource.String.si_prompemasgsend, Snackbar.LengthLong).Show();
                });
            }

            return false;
        }

        /// <summary>
        /// Picks a request text from the ExtraVoucherType extra, formatted with the viewer's own
        /// display name. The user may edit it, and on "yes" it is sent with
        /// WebApis.RequestAddContact along with the target's Name, the viewer's Uid and the
        /// SessionKey.
        /// </summary>
        private void AddToContacts()
        {
            string myName = Main.Client.GetUserDisplayName(Main.Client.Uid);
            string requestMessage;
            // A missing extra defaults to Invalid and takes the default message. For example, an
            // intent with ExtraVoucherType set to (int)RoutingVoucherType.Lesson selects
            // pt_friendrequestfromlesson.
            switch (Intent.GetIntExtra(ExtraVoucherType, (int)RoutingVoucherType.Invalid))
            {
                case (int)RoutingVoucherType.Card:
                    requestMessage = GetString(Resource.String.pt_friendrequestfromcard, myName);
                    break;
                case (int)RoutingVoucherType.Lesson:
                    requestMessage = GetString(Resource.String.pt_friendrequestfromlesson, myName);
                    break;
                case (int)RoutingVoucherType.Push:
                    requestMessage = GetString(Resource.String.pt_friendrequestfrompush, myName);
                    break;
                default:
                    requestMessage = GetString(Resource.String.pt_friendrequestdefault, myName);
                    break;
            }

            View editorView = LayoutInflater.Inflate(Resource.Layout.input_box, null);
            var editor = editorView.FindViewById<AppCompatEditText>(Resource.Id.innerContents);
            editor.Text = requestMessage;

            var prompt = new AlertDialog.Builder(this)
                .SetCancelable(false)
                .SetIcon(Resource.Mipmap.ic_launcher)
                .SetTitle(Resource.String.sui_adduser)
                .SetView(editorView)
                .SetPositiveButton(Resource.String.sscl_yes, (sender, args) =>
                {
                    var loading = Snackbar.Make(SessionOptionsList, Resource.String.si_Loadingmessage, Snackbar.LengthIndefinite);
                    loading.Show();
                    // The edited text is captured on the UI thread before the task runs.
                    string message = editor.Text;
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            WebApis.RequestAddContact(user.Name, message, Main.Client.Uid, Main.Client.SessionKey);
                            RunOnUiThread(() =>
                            {
                                loading.Dismiss();
                                Snackbar.Make(SessionOptionsList, Resource.String.si_proposalsendsuccess, Snackbar.LengthLong).Show();
                            });
                        }
                        catch (ChatClientException exception)
                        {
                            RunOnUiThread(() =>
                            {
                                loading.Dismiss();
                                Snackbar.Make(SessionOptionsList, exception.Message, Snackbar.LengthLong).Show();
                            });
                        }
                        catch (Exception exception)
                        {
                            Logger?.Error(exception);
                            RunOnUiThread(() =>
                            {
                                loading.Dismiss();
                                Snackbar.Make(SessionOptionsList, Resource.String.si_prompemasgsend, Snackbar.LengthLong).Show();
                            });
                        }
                    });
                })
                .SetNegativeButton(Resource.String.sscl_no, (sender, args) => { })
                .Create();

            prompt.Window.SetSoftInputMode(Android.Views.SoftInput.StateVisible);
            prompt.Show();
            editor.RequestFocus();
        }

        /// <summary>
        /// The action-bar Home (up) item behaves like the back button. Every other item goes to the
        /// base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case global::Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Every SetContentView overload builds the binding before calling base. The public ones
        /// pass a null not-found handler, while the private ones forward the handler they are
        /// given.
        /// </summary>
        public override void SetContentView(View view)
        {
            __layout_binding = new Binding.user_info(view, null);
            base.SetContentView(view);
        }

        private void SetContentView(View view, Xamarin.Android.Design.OnLayoutItemNotFoundHandler onLayoutItemNotFound)
        {
            __layout_binding = new Binding.user_info(view, onLayoutItemNotFound);
            base.SetContentView(view);
        }

        public override void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            __layout_binding = new Binding.user_info(view, null);
            base.SetContentView(view, @params);
        }

        private void SetContentView(View view, ViewGroup.LayoutParams @params, Xamarin.Android.Design.OnLayoutItemNotFoundHandler onLayoutItemNotFound)
        {
            __layout_binding = new Binding.user_info(view, onLayoutItemNotFound);
            base.SetContentView(view, @params);
        }

        public override void SetContentView(int layoutResID)
        {
            // With a resource ID there is no view yet, so the binding receives the activity
            // itself, and it is created before base inflates the layout.
            __layout_binding = new Binding.user_info(this, null);
            base.SetContentView(layoutResID);
        }

        private void SetContentView(int layoutResID, Xamarin.Android.Design.OnLayoutItemNotFoundHandler onLayoutItemNotFound)
        {
            __layout_binding = new Binding.user_info(this, onLayoutItemNotFound);
            base.SetContentView(layoutResID);
        }

        /// <summary>
        /// These properties return null until a SetContentView overload has created the binding.
        /// </summary>
        public RecyclerView SessionOptionsList => __layout_binding?.SessionOptionsList;

        public MaterialButton MessageButton => __layout_binding?.MessageButton;

        public MaterialButton ClearHistoryButton => __layout_binding?.ClearHistoryButton;

        public MaterialButton DeleteContactButton => __layout_binding?.DeleteContactButton;

        public CardView ProfileCard => __layout_binding?.ProfileCard;
    }
}
