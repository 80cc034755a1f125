/*
 * Shows the signed-in user's profile header and a list of options, and routes each tapped option
 * to nickname editing, avatar capture and upload, the support chat, the about page, a push-status
 * dialog or logout. Reload reads the user's own info from the local cache into self and redraws
 * the header. OnResume and client events call it again. Network calls and media pickers run
 * through Task.Run, and their results are posted back with Activity.RunOnUiThread. A new avatar
 * passes from the camera or picker to PreviewAvatar, then to the preview activity, and comes back
 * to OnActivityResult through AvatarUploadCallback. The store spinner shows the client's global
 * store visibility and sends the user's choice to the server.
 */
namespace Bellanex.Client.AndroidClient.Fragments;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.View.Menu;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;

using global::AccessPoint.API.Models;
using global::AccessPoint.API.V1.Models;

using Bellanex.AccessPoint.WebAPI;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Activities;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;

using Lanbetec.MCS;
using Galvorio.HMS.Push;
using JiGuang.JPush.API;
using XiaoMi.Push.SDK;
using Selvabex.Push;
using Binding;
using Plugin.Media;
using Plugin.Media.Abstractions;

using AlertDialog = Android.Support.V7.App.AlertDialog;
using PopupMenu = Android.Support.V7.Widget.PopupMenu;

/// <summary>
/// The fragment to view options and profiles
/// </summary>
public class DashboardMe : Android.Support.V4.App.Fragment, FlexibleAdapter.IOnItemClickListener
{
    /// <summary>
    /// A single static logger is shared by all instances. Every use goes through a null-conditional
    /// call, so logging is skipped if it is null.
    /// </summary>
    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Codes 0 to 6 are the CallbackCode values given to the ExtraItem rows in OnCreateView and
    /// matched in OnItemClick. Each must stay unique, because duplicate case labels would not
    /// compile.
    /// </summary>
    private const int EditProfilePictureCallback = 0;
    private const int EditProfileNicknameCallback = 1;
    private const int ContactSupportCallback = 2;
    private const int ShowAboutCallback = 3;
    private const int LogoutCallback = 4;
    private const int EditAccountSecurityCallback = 5;
    private const int CheckPushNotificationCallback = 6;
    /// <summary>
    /// A request code for StartActivityForResult, separate from the row codes. PreviewAvatar sends
    /// it and OnActivityResult checks for it to recognise the returning avatar preview.
    /// </summary>
    private const int AvatarUploadCallback = 12;

    private me R;
    /// <summary>
    /// Built in OnCreateView. OnItemClick reads it to get the tapped row back by position.
    /// </summary>
    private FlexibleAdapter adapter;

    /// <summary>
    /// The user's own info, read from the local cache by Reload. It is null when the lookup throws,
    /// and ShowAvatar, ChangeNickname, OnClientEvent and the avatar upload each check for that.
    /// </summary>
    private Bellanex.ChatClient.VM.UserInfo self;
    /// <summary>
    /// Set at the end of OnCreateView. SwitchStoreVisibility ignores spinner selections that arrive
    /// before it is true.
    /// </summary>
    private bool viewCreated;

    /// <inheritdoc/>
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        // The layout is inflated without attaching it to the container, and the fragment manager
        // adds the returned view itself.
        View view = inflater.Inflate(Resource.Layout.fragment_dashboard_me, container, false);
        R = new me(view);

        // The order of this list is the order of the rows on screen. Each row carries its callback
        // constant, so rows can be reordered without changing OnItemClick.
        List<IFlexible> items = new List<IFlexible>
        {
            new ExtraItem(  // Picture
                Resource.Drawable.camera_account,
                Resource.Color.color_icon_primary,
                GetString(Resource.String.general_message_profile_picture),
                EditProfilePictureCallback),
            new ExtraItem(  // Nickname
                Resource.Drawable.face,
                Resource.Color.color_icon_primary,
                GetString(Resource.String.general_message_profile_information),
                EditProfileNicknameCallback),
            new ExtraItem(  // Account Safety
                Resource.Drawable.shield_account,
                Resource.Color.color_icon_primary,
                GetString(Resource.String.general_message_account_and_safety),
                EditAccountSecurityCallback),
            new ExtraItem(  // Contact
                Resource.Drawable.faq,
                Resource.Color.color_icon_primary,
                GetString(Resource.String.general_message_contact_support),
                ContactSupportCallback),
            new ExtraItem(  // Push notifications
                Resource.Drawable.notification,
                Resource.Color.color_icon_primary,
                GetString(Resource.String.general_message_push_notification),
                CheckPushNotificationCallback),
            new ExtraItem(  // About
                Resource.Drawable.information,
                Resource.Color.color_icon_primary,
                GetString(Resource.String.general_message_about),
                ShowAboutCallback),
            new ExtraItem(  // Logout
                Resource.Drawable.logout,
                Resource.Color.color_icon_primary,
                GetString(Resource.String.general_message_logout),
                LogoutCallback),
        };
        // Passing this as the listener sends row taps to OnItemClick.
        this.adapter = new FlexibleAdapter(items, this);

        ViewCompat.SetNestedScrollingEnabled(R.OptionsList, false);
        R.OptionsList.SetLayoutManager(new SmoothScrollLinearLayoutManager(this.Activity));
        R.OptionsList.SetAdapter(this.adapter);
        R.OptionsList.AddItemDecoration(new FlexibleItemDecoration(this.Activity)
            .WithDefaultDivider());

        // The header is filled before the click handlers are attached, so it already shows cached
        // data when the view first appears.
        this.Reload();
        R.ProfilePicture.Click += this.ShowAvatar;
        R.ContactCard.Click += this.ShowBarcode;

        // See if we should display store visibility option
        if (Main.Client.GetGlobalStoreVisibility() == StoreVisibility.Disabled) R.StoreOption.Visibility = ViewStates.Gone;
        else R.StoreOption.Visibility = ViewStates.Visible;

        // Spinner选择回调设置
        R.EnableStore.ItemSelected += this.SwitchStoreVisibility;
        // This subscription is attached here and never removed in this class. The handler guards
        // with Activity?, so it does nothing while the fragment is detached.
        Main.Client.StoreVisibilityChanged += this.OnStoreVisibilityChanged;

        // 更改视图选项加载状态
        this.viewCreated = true;
        // The view-created flag is set just before returning, after the spinner handler has been
        // attached.
        return view;
    }

    /// <summary>
    /// Repeats the Disabled check from OnCreateView. It shows or hides the store row whenever the
    /// client reports a new global visibility.
    /// </summary>
    private void OnStoreVisibilityChanged(object sender, EventArgs e)
    {
        // Raised by the client off the UI thread (FetchUserInfo after login).
        this.Activity?.RunOnUiThread(() =>
        {
            if (Main.Client.GetGlobalStoreVisibility() == StoreVisibility.Disabled) R.StoreOption.Visibility = ViewStates.Gone;
            else R.StoreOption.Visibility = ViewStates.Visible;
        });
    }

    /// <summary>
    /// Maps the spinner position to a StoreVisibility value by adding one, and sends it to the
    /// server on a background task. Position 0 sends value 1, and position 1 sends value 2.
    /// OnResume uses the reverse mapping, value minus one.
    /// </summary>
    private void SwitchStoreVisibility(object sender, AdapterView.ItemSelectedEventArgs args)
    {
        // 防止状态切换时触发回调函数
        if (!this.viewCreated) return;

        // 获取当前配置
        int visibility = R.EnableStore.SelectedItemPosition + 1;

        // 状态切换
        async Task SwitchVisibility()
        {
            try
            {
                // ConfigureAwait(false) means the code after the await may run off the UI thread,
                // which is why both catch blocks post their UI work back through RunOnUiThread.
                await Main.Client.AccessPointClient.User
                    .SetStoreVisibilityAsync((StoreVisibility) visibility)
                    .ConfigureAwait(false);
            }
            catch (APICommonException ex)
            {
                this.Activity?.RunOnUiThread(() =>
                {
                    // When the server call fails, the spinner is set back to position 1, which is
                    // value 2 under the plus-one mapping, and the server's error text is shown.
                    R.EnableStore.SetSelection(1, true);
                    Snackbar
                        .Make(R.StoreOption, ex.ErrorInfo.Message, Snackbar.LengthLong)
                        .Show();
                });
            }
            catch (Exception e)
            {
                // Any other failure is logged and reported as a network error, and the spinner is
                // reset in the same way.
                Logger?.Error(e);
                this.Activity?.RunOnUiThread(() =>
                {
                    R.EnableStore.SetSelection(1, true);
                    Snackbar
                        .Make(R.StoreOption, Resource.String.prompt_warning_network_error, Snackbar.LengthLong)
                        .Show();
                });
            }
        }

        // The handler returns at once. The server call and any rollback of the spinner happen
        // later on the background task.
        Task.Run(SwitchVisibility);
    }

    /// <inheritdoc/>
    public override void OnActivityCreated(Bundle savedInstanceState)
    {
        base.OnActivityCreated(savedInstanceState);

        // Subscribed here and removed in OnDestroyView, so client events stop reaching this
        // fragment once its view has been torn down.
        Main.Client.NewEvent += this.OnClientEvent;
    }

    /// <inheritdoc/>
    public override void OnDestroyView()
    {
        base.OnDestroyView();

        // The handler is removed after base.OnDestroyView. Without this, OnClientEvent would keep
        // calling Reload against a destroyed view.
        Main.Client.NewEvent -= this.OnClientEvent;
    }

    /// <summary>
    /// Each time the fragment comes back to the foreground, it shows the store row with the
    /// client's current setting and refreshes the header. For example, value 2 selects spinner
    /// position 1.
    /// </summary>
    public override void OnResume()
    {
        base.OnResume();

        // See if we should display store visibility option
        StoreVisibility visibility = Main.Client.GetGlobalStoreVisibility();
        // When the value is Disabled, this method leaves the row's visibility as it was.
        // OnCreateView and OnStoreVisibilityChanged are the code that hides it.
        if (visibility != StoreVisibility.Disabled)
        {
            R.StoreOption.Visibility = ViewStates.Visible;
            // Selecting a position here raises ItemSelected, which reaches SwitchStoreVisibility
            // once viewCreated is true.
            R.EnableStore.SetSelection((int)visibility - 1, true);
        }

        // 更新数据
        this.Reload();
    }

    /// <summary>
    /// Opens the current avatar full screen in the media gallery as a one-element URL array.
    /// Nothing happens when the profile is missing or has no avatar.
    /// </summary>
    private void ShowAvatar(object sender, EventArgs e)
    {
        if (this.self?.AvatarUri == null) return;

        this.Context.StartActivity(new Intent(this.Context, typeof(MediaGallery))
            .PutExtra("MediaURLs", new[] { this.self.AvatarUri }));
    }

    /// <summary>
    /// Shows a loading bar that stays until dismissed, fetches a QR link for the user from the
    /// server in the background, and then opens the Transponder activity or shows the error.
    /// </summary>
    private void ShowBarcode(object sender, EventArgs e)
    {
        Snackbar loading = Snackbar
            .Make(R.ContactCard, Resource.String.prompt_loading_action_processing, Snackbar.LengthIndefinite);
        loading.Show();

        // The local function is declared below this call. C# allows that, and it captures loading
        // so that every outcome can dismiss the bar.
        Task.Run(FetchLinkFromServer);

        async Task FetchLinkFromServer()
        {
            try
            {
                APICommonResultWithExtraInfo<APIQRCodeLinkInfo> response = await Main.Client.AccessPointClient
                    .User.GetQRCodeLink()
                    .ConfigureAwait(false);

                // An unsuccessful response or a missing result is turned into a
                // ChatClientException carrying the server message, so it is handled by the first
                // catch below.
                if (!response.Success || response.Result == null)
                    throw new ChatClientException(response.Message);

                // Jump to QR Code activity
                this.Activity.RunOnUiThread(() =>
                {
                    // The loading bar is dismissed before the next activity starts, on the UI
                    // thread.
                    loading.Dismiss();
                    // Transponder receives the link, its expiry, and the caller's own id typed as
                    // UidType.User.
                    this.StartActivity(new Intent(this.Activity, typeof(Transponder))
                        .PutExtra("Link", response.Result.AppLink)
                        .PutExtra("Expiration", response.Result.ExpireTime)
                        .PutExtra("Id", Main.Client.Uid)
                        .PutExtra("IdType", (int) UidType.User));
                });
            }
            catch (ChatClientException ex)
            {
                // Server-side failures show their own message text.
                this.Activity.RunOnUiThread(() =>
                {
                    loading.Dismiss();
                    Snackbar
                        .Make(R.OptionsList, ex.Message, Snackbar.LengthLong)
                        .Show();
                });
            }
            catch
            {
                // Every other exception, such as a transport failure, falls through to this catch
                // and is shown as a generic network error.
                this.Activity.RunOnUiThread(() =>
                {
                    loading.Dismiss();
                    Snackbar
                        .Make(R.OptionsList, Resource.String.prompt_warning_network_error, Snackbar.LengthLong)
                        .Show();
                });
            }
        }
    }

    /// <summary>
    /// Refreshes self from the local cache and redraws the header: the picture and nickname through
    /// UIHelpers.SetProfileInfo, and the secondary line from self.Name. It runs on the UI thread
    /// from OnCreateView, OnResume, event handlers and upload callbacks.
    /// </summary>
    private void Reload()
    {
        // 查找当前信息
        try
        {
            // A cache lookup that throws leaves self null instead of crashing the view. Code that
            // depends on self then shows a warning or does nothing.
            this.self = Main.Client.GetUserInfoFromLocalCache(Main.Client.Uid);
        }
        catch (Exception e)
        {
            Logger?.Error(e);
            this.self = null;
        }

        // 恢复当前快捷图标
        UIHelpers.SetProfileInfo(Main.Client.Uid, UidType.User, R.ProfilePicture, R.ProfileNickname);

        // When no profile is cached or it has no Name, a placeholder string from resources is
        // shown instead.
        R.ProfileMobile.Text = this.self?.Name ?? GetString(Resource.String.general_message_profile_no_info);
    }

    /// <summary>
    /// Dispatches a row tap by the row's CallbackCode. Rows that are not ExtraItem are ignored, and
    /// the method returns false in every case.
    /// </summary>
    public bool OnItemClick(View view, int position)
    {
        // 获取触发事件的对象
        if (!(this.adapter.GetItem(position) is ExtraItem item)) return false;

        // 根据事件类型确定相关触发内容
        switch (item.CallbackCode)
        {
            case EditProfilePictureCallback:
                // The popup is anchored to the tapped row view.
                PopupMenu popup = new PopupMenu(Context, view);

                // Item id 0 is the camera and id 1 is the picker. The ids passed to Add are the
                // values the MenuItemClick switch below tests.
                popup.Menu
                    .Add(0, 0, 0, Resource.String.general_action_take_photo)
                    .SetIcon(UIHelpers.TintVectorDrawable(
                        Context, Resource.Drawable.camera,
                        Resource.Color.color_icon_primary));

                popup.Menu
                    .Add(0, 1, 1, Resource.String.general_action_upload_picture)
                    .SetIcon(UIHelpers.TintVectorDrawable(
                        Context, Resource.Drawable.image,
                        Resource.Color.color_icon_primary));

                popup.MenuItemClick += (sender, args) =>
                {
                    switch (args.Item.ItemId)
                    {
                        // 拍摄照片
                        case 0:
                            // Item 0 takes a photo with the camera and opens it in the preview,
                            // whose result comes back through OnActivityResult.
                            Task.Run(async () =>
                            {
                                // Taking the photo runs on a background task. Only the preview
                                // launch is posted back to the UI thread.
                                MediaFile photo = await CrossMedia.Current
                                    .TakePhotoAsync(new StoreCameraMediaOptions())
                                    .ConfigureAwait(false);
                                // A cancelled capture yields no path, and in that case nothing
                                // happens.
                                if (string.IsNullOrEmpty(photo?.Path))
                                    return;
                                this.Activity.RunOnUiThread(() => this.PreviewAvatar(photo.Path));
                            });
                            break;

                        // 选择图像
                        case 1:
                            // 请求读取文件权限
                            if (OSHelpers.IsSystemVersionAtLeast(BuildVersionCodes.M)
                                && ContextCompat.CheckSelfPermission(this.Activity, Android.Manifest.Permission.ReadExternalStorage)
                                != Android.Content.PM.Permission.Granted)
                            {
                                UIHelpers.ShowStorageAccessWarning(this.Context);
                                break;
                            }

                            Task.Run(async () =>
                            {
                                // Same as the camera path: an empty or cancelled pick returns, and
                                // otherwise the preview opens on the UI thread.
                                MediaFile photo = await CrossMedia.Current.PickPhotoAsync().ConfigureAwait(false);
                                if (string.IsNullOrEmpty(photo?.Path))
                                    return;
                                this.Activity.RunOnUiThread(() => this.PreviewAvatar(photo.Path));
                            });
                            break;
                    }
                };

                if (popup.Menu.Size() != 0)
                {
                    // PopupMenu does not show item icons by default. Wrapping its menu in
                    // MenuPopupHelper with SetForceShowIcon(true) shows the tinted icons added
                    // above.
                    MenuPopupHelper menuHelper = new MenuPopupHelper(this.Context, (MenuBuilder)popup.Menu, view);
                    menuHelper.SetForceShowIcon(true);
                    menuHelper.Show();
                }

                break;

            case EditProfileNicknameCallback:
                // Fails with a warning when no profile is loaded. See ChangeNickname.
                this.ChangeNickname();
                break;

            case ContactSupportCallback:
                // The support chat opens as a conversation with the fixed id 1000, typed as
                // UidType.User.
                this.StartActivity(new Intent(this.Activity, typeof(Activities.Chat))
                    .PutExtra("ID", 1000L)
                    .PutExtra("Type", (int)UidType.User));
                break;

            case ShowAboutCallback:
                this.StartActivity(new Intent(this.Activity, typeof(About)));
                break;

            case LogoutCallback:
                // The dialog cannot be cancelled by tapping outside it, so the user must choose.
                // Only the positive button calls LogoutNow, and cancel does nothing.
                new AlertDialog.Builder(this.Activity)
                    .SetCancelable(false)
                    .SetIcon(Resource.Mipmap.ic_launcher)
                    .SetTitle(Resource.String.general_title_logout)
                    .SetMessage(Resource.String.general_question_message_logout)
                    .SetPositiveButton(Resource.String.general_action_yes, this.LogoutNow)
                    .SetNegativeButton(Resource.String.general_action_cancel, (o, e) => { })
                    .Show();
                break;

            case EditAccountSecurityCallback:
                this.StartActivity(new Intent(this.Activity, typeof(EditAccount)));
                break;

            // Picks exactly one provider branch, in a fixed order of OS checks, with the final
            // else as the default. Each branch shows a "registered" dialog only when the stored
            // PushProvider equals that branch's provider and a non-empty PushToken is saved.
            // Otherwise it shows a non-cancellable "not registered" dialog. A default of -1 for a
            // missing PushProvider never matches.
            case CheckPushNotificationCallback:
                // Check whether Xiaomi MiPush is available
                if (OSHelpers.IsRunningMIUI())
                {
                    // Check if current client device registered
                    if (Main.Settings.GetInt("PushProvider", -1) == (int)Notifications.PushProvider.XiaoMi
                        && !string.IsNullOrEmpty(Main.Settings.GetString("PushToken", string.Empty)))
                    {
                        // This informational dialog can be cancelled, while its "not registered"
                        // counterpart below cannot.
                        new AlertDialog.Builder(this.Context)
                            .SetIcon(Resource.Mipmap.ic_launcher)
                            .SetTitle(Resource.String.general_action_push)
                            .SetMessage(Resource.String.general_message_push_mi_yes)
                            .SetPositiveButton(Resource.String.general_action_ok, (AlertDialog.IOnClickListener) null)
                            .Show();
                    }
                    else
                    {
                        new AlertDialog.Builder(this.Context)
                            .SetIcon(Resource.Mipmap.ic_launcher)
                            .SetCancelable(false)
                            .SetTitle(Resource.String.general_action_push)
                            .SetMessage(Resource.String.general_message_push_mi_no)
                            .SetPositiveButton(Resource.String.general_action_ok, (AlertDialog.IOnClickListener) null)
                            .Show();
                    }
                }
                // Check whether HMS device registered
                else if (OSHelpers.IsRunningEMUI())
                {
                    // Check if current client device registered
                    if (Main.Settings.GetInt("PushProvider", -1) == (int)Notifications.PushProvider.GalvoRio
                        && !string.IsNullOrEmpty(Main.Settings.GetString("PushToken", string.Empty)))
                    {
                        new AlertDialog.Builder(this.Context)
                            .SetIcon(Resource.Mipmap.ic_launcher)
                            .SetTitle(Resource.String.general_action_push)
                            .SetMessage(Resource.String.general_message_push_hms_yes)
                            .SetPositiveButton(Resource.String.general_action_ok, (AlertDialog.IOnClickListener) null)
                            .Show();
                    }
                    else
                    {
                        new AlertDialog.Builder(this.Context)
                            .SetIcon(Resource.Mipmap.ic_launcher)
                            .SetCancelable(false)
                            .SetTitle(Resource.String.general_action_push)
                            .SetMessage(Resource.String.general_message_push_hms_no)
                            .SetPositiveButton(Resource.String.general_action_ok, (AlertDialog.IOnClickListener) null)
                            .Show();
                    }
                }
                // Check whether Lanbetec MCS device registered
                else if (OSHelpers.IsRunningColorOS())
                {
                    // Check if current client device registered
                    if (Main.Settings.GetInt("PushProvider", -1) == (int)Notifications.PushProvider.Lanbetec
                        && !string.IsNullOrEmpty(Main.Settings.GetString("PushToken", string.Empty)))
                    {
                        // Refresh status
                        PushManager.Instance.GetPushStatus();
                        // The LANBETEC status refresh is requested before the dialog is shown. The
                        // dialog text itself is fixed and does not wait for the result.
                        PushManager.Instance.GetNotificationStatus();

                        // The status check runs only when the registered callback is the app's own
                        // LANBETEC callback type.
                        if (PushManager.Instance.PushCallback is Notifications.LANBETECPushCallback callback)
                            callback.CheckPushStatus();

                        // This dialog is shown right after the status requests and does not wait
                        // for their results.
                        new AlertDialog.Builder(this.Context)
                            .SetIcon(Resource.Mipmap.ic_launcher)
                            .SetTitle(Resource.String.general_action_push)
                            .SetMessage(Resource.String.general_message_push_lanbetec_yes)
                            .SetPositiveButton(Resource.String.general_action_ok, (AlertDialog.IOnClickListener) null)
                            .Show();
                    }
                    else
                    {
                        new AlertDialog.Builder(this.Context)
                            .SetIcon(Resource.Mipmap.ic_launcher)
                            .SetCancelable(false)
                            .SetTitle(Resource.String.general_action_push)
                            .SetMessage(Resource.String.general_message_push_lanbetec_no)
                            .SetPositiveButton(Resource.String.general_action_ok, (AlertDialog.IOnClickListener) null)
                            .Show();
                    }
                }
                // Check whether Selvabex Push device registered
                else if (OSHelpers.IsRunningFuntouchOS())
                {
                    // Check if current client device registered
                    if (Main.Settings.GetInt("PushProvider", -1) == (int)Notifications.PushProvider.Selvabex
                        && !string.IsNullOrEmpty(Main.Settings.GetString("PushToken", string.Empty)))
                    {
                        new AlertDialog.Builder(this.Context)
                            .SetIcon(Resource.Mipmap.ic_launcher)
                            .SetTitle(Resource.String.general_action_push)
                            .SetMessage(Resource.String.general_message_push_selvabex_yes)
                            .SetPositiveButton(Resource.String.general_action_ok, (AlertDialog.IOnClickListener) null)
                            .Show();
                    }
                    else
                    {
                        new AlertDialog.Builder(this.Context)
                            .SetIcon(Resource.Mipmap.ic_launcher)
                            .SetCancelable(false)
                            .SetTitle(Resource.String.general_action_push)
                            .SetMessage(Resource.String.general_message_push_selvabex_no)
                            .SetPositiveButton(Resource.String.general_action_ok, (AlertDialog.IOnClickListener) null)
                            .Show();
                    }
                }
                // Otherwise Jiguang device registered
                else
                {
                    // Check if current client device registered
                    if (Main.Settings.GetInt("PushProvider", -1) == (int)Notifications.PushProvider.JiGuang
                         && !string.IsNullOrEmpty(Main.Settings.GetString("PushToken", string.Empty)))
                    {
                        new AlertDialog.Builder(this.Context)
                            .SetIcon(Resource.Mipmap.ic_launcher)
                            .SetTitle(Resource.String.general_action_push)
                            .SetMessage(Resource.String.general_message_push_jpush_yes)
                            .SetPositiveButton(Resource.String.general_action_ok, (AlertDialog.IOnClickListener) null)
                            .Show();
                    }
                    else
                    {
                        new AlertDialog.Builder(this.Context)
                            .SetIcon(Resource.Mipmap.ic_launcher)
                            .SetCancelable(false)
                            .SetTitle(Resource.String.general_action_push)
                            .SetMessage(Resource.String.general_message_push_jpush_no)
                            .SetPositiveButton(Resource.String.general_action_ok, (AlertDialog.IOnClickListener) null)
                            .Show();
                    }
                }
                // Every branch only shows a dialog and changes no state, apart from the status
                // requests made in the third branch.
                break;
        }

        return false;
    }

    /// <summary>
    /// Runs whenever the client raises an event, possibly off the UI thread, so each Reload is
    /// posted through RunOnUiThread.
    /// </summary>
    private void OnClientEvent(ViewModelClient client, ViewModelEventType type, object arg)
    {
        // 处理事件
        switch (type)
        {
            case ViewModelEventType.MyProfileUpdated:
                // A profile change always refreshes the header.
                this.Activity.RunOnUiThread(this.Reload);
                break;

            // 有消息添加或被删除，则刷新
            case ViewModelEventType.SessionUpdate:
            case ViewModelEventType.MessageDeleted:
                // Session or message-deletion events refresh the header only while self is still
                // null, as another chance to load the profile. Once it has loaded, these events
                // are ignored.
                if (this.self == null)
                    this.Activity.RunOnUiThread(this.Reload);
                break;
        }
    }
    
    /// <summary>
    /// Opens a dialog with a text field for a new nickname and submits it in the background. It
    /// needs self to have loaded, because the current name prefills the field and is used to detect
    /// an unchanged value.
    /// </summary>
    private void ChangeNickname()
    {
        // 检查无法修改的情况
        if (this.self == null)
        {
            // Without a cached profile there is no current name to compare against, so the dialog
            // is not shown.
            Snackbar
                .Make(R.OptionsList, Resource.String.prompt_warning_network_error, Snackbar.LengthLong)
                .Show();
            return;
        }

        // 包含编辑框的提示弹窗
        View promptBox = this.LayoutInflater.Inflate(Resource.Layout.prompt_message, null);
        AppCompatEditText editor = promptBox.FindViewById<AppCompatEditText>(Resource.Id.messageText);
        editor.Hint = this.self.OriginalDisplayName;
        editor.Text = this.self.OriginalDisplayName;
        // The whole prefilled name is selected, so typing replaces it.
        editor.SetSelection(0, editor.Text.Length);

        // The dialog is built with Create, not Show, so that the soft-input mode can be set on its
        // window before it appears.
        Android.App.Dialog dialog = new AlertDialog.Builder(this.Activity)
            .SetCancelable(false)
            .SetIcon(Resource.Mipmap.ic_launcher)
            .SetTitle(Resource.String.general_message_profile_information)
            .SetView(promptBox)
            .SetPositiveButton(Resource.String.general_action_ok, (sender, args) =>
            {
                string nickname = editor.Text;

                // 判断是否符合条件
                if (string.IsNullOrEmpty(nickname) || nickname == self?.OriginalDisplayName) return;

                Snackbar loading = Snackbar
                    .Make(R.OptionsList, Resource.String.prompt_loading_submit, Snackbar.LengthIndefinite);
                loading.Show();

                Task.Run(() =>
                {
                    try
                    {
                        // The returned profile replaces self. Reload on the UI thread then reads
                        // from the local cache again.
                        self = Main.Client.ChangeAccountNickname(editor.Text);
                        this.Activity.RunOnUiThread(() =>
                        {
                            loading.Dismiss();
                            Snackbar
                                .Make(R.OptionsList, Resource.String.prompt_finish_nickname_change, Snackbar.LengthLong)
                                .Show();
                            // The header is refreshed only after a success message, inside the
                            // same UI-thread callback.
                            this.Reload();
                        });
                    }
                    catch (ChatClientException e)
                    {
                        // Server-side failures show their message. The name stays as it was.
                        this.Activity.RunOnUiThread(() =>
                        {
                            loading.Dismiss();
                            Snackbar
                                .Make(R.OptionsList, e.Message, Snackbar.LengthLong)
                                .Show();
                        });
                    }
                    catch (Exception e)
                    {
                        // Any other failure is logged and shown as a network error.
                        Logger?.Error(e);
                        this.Activity.RunOnUiThread(() =>
                        {
                            loading.Dismiss();
                            Snackbar
                                .Make(R.OptionsList, Resource.String.prompt_warning_network_error, Snackbar.LengthLong)
                                .Show();
                        });
                    }
                });
            })
            .SetNegativeButton(Resource.String.general_action_cancel, (sender, args) => { })
            .Create();
        // Asking for a visible soft keyboard before Show, together with RequestFocus afterwards,
        // opens the keyboard on the field at once.
        dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
        dialog.Show();
        editor.RequestFocus();
    }

    /// <summary>
    /// Logs the user out in a fixed order on a background task: stop the local push service, tell
    /// the server, wipe app data, save a new id, reinitialise the client, reset settings, and
    /// finally show a dialog that goes to the login screen.
    /// </summary>
    private void LogoutNow(object sender, DialogClickEventArgs args)
    {
        // The provider must be read here, before the background task removes the PushProvider key
        // further down. It defaults to 0 when the key is missing.
        int provider = Main.Settings.GetInt("PushProvider", 0);
        
        Task.Run(() => 
        {
            // Stop push services depending on type of push notification
            if (OSHelpers.IsRunningEMUI()) HMSMessaging.GetInstance(this.Context).TurnOffPush();
            else if (OSHelpers.IsRunningMIUI()) MiPushClient.DisablePush(this.Activity.ApplicationContext);
            else if (PushManager.IsSupportPush(this.Context)) PushManager.Instance.PausePush();
            else if (PushClient.GetInstance(this.Context).IsSupport) PushClient.GetInstance(this.Context).TurnOffPush(null);
            else JPushInterface.StopPush(this.Activity.ApplicationContext);

            try
            {
                // Tells the server which push channel to drop for this device, by a fixed tag per
                // provider. A stored value that matches none of the five cases sends no logout
                // call. Any exception is swallowed, so a failed server call does not stop the
                // local reset.
                switch ((Notifications.PushProvider) provider)
                {
                    case Notifications.PushProvider.JiGuang:
                        Main.Client.Logout(Platform.Android, "JPush");
                        break;
                    case Notifications.PushProvider.GalvoRio:
                        Main.Client.Logout(Platform.Android, "HMS");
                        break;
                    case Notifications.PushProvider.XiaoMi:
                        Main.Client.Logout(Platform.Android, "MI");
                        break;
                    case Notifications.PushProvider.Lanbetec:
                        Main.Client.Logout(Platform.Android, "LANBETEC");
                        break;
                    case Notifications.PushProvider.Selvabex:
                        Main.Client.Logout(Platform.Android, "SELVABEX");
                        break;
                }
            }
            catch { }

            // Delete cache files
            try { AppHelpers.ResetAppData(); }
            catch { }

            // Save new ID
            FileHelpers.SaveGUID(Main.InstanceId);

            // Renew client data
            ConfigHelpers.InitClient(this.Activity.ApplicationContext, true);
            
            // Clear old settings
            try
            {
                // Push and notification-icon defaults are written first, and then the provider and
                // token keys are removed, so that the next login registers push again.
                Main.Settings.Edit().PutBoolean("EnablePush", true).PutString("NotificationIcon", "1").Commit();
                Main.Settings.Edit().Remove("PushProvider").Remove("PushToken").Commit();
            }
            catch { }

            this.Activity.RunOnUiThread(() =>
            {
                // The success dialog cannot be cancelled, so leaving it always goes through OK to
                // the login screen, and the hosting activity is finished.
                new AlertDialog.Builder(this.Activity)
                    .SetCancelable(false)
                    .SetIcon(Resource.Mipmap.ic_launcher)
                    .SetTitle(Resource.String.general_message_logout)
                    .SetMessage(Resource.String.general_message_logout_success)
                    .SetPositiveButton(Resource.String.general_action_ok, (o, e) =>
                    {
                        this.StartActivity(new Intent(this.Activity, typeof(AccountLogin)));
                        this.Activity.Finish();
                    })
                    .Show();
            });
        });
    }

    /// <summary>
    /// Handles only the avatar preview result. Every other request code goes to the base
    /// implementation.
    /// </summary>
    public override void OnActivityResult(int requestCode, int resultCode, Intent data)
    {
        // 检查请求代码是否匹配
        if (requestCode == AvatarUploadCallback)
        {
            // 检查是否选择了图片
            if (resultCode != (int)Result.Ok || data?.GetStringExtra("FilePath") is not { } file)
                return;

            Snackbar loading = Snackbar
                .Make(R.OptionsList, Resource.String.prompt_loading_avatar_upload, Snackbar.LengthIndefinite);
            loading.Show();

            Task.Run(() =>
            {
                try
                {
                    string filename = Path.GetFileName(file);

                    // 上传头像并更新本地缓存
                    APIAvatarInfo avatar = WebApis.UploadUserAvatarImage(
                        File.OpenRead(file), filename,
                        Main.Client.Uid, Main.Client.SessionKey);
                    // When no profile was cached, the upload has already happened but the cache
                    // update and header refresh are skipped.
                    if (this.self == null) return;
                    this.self.AvatarUri = avatar.AvatarUri;
                    Main.Client.UpdateUserCache(this.self);

                    this.Activity.RunOnUiThread(() =>
                    {
                        loading.Dismiss();
                        Snackbar
                            .Make(R.OptionsList, Resource.String.prompt_finish_avatar_upload, Snackbar.LengthLong)
                            .Show();
                        // Reload runs on the UI thread after the cache update, so the header picks
                        // up the new avatar URI.
                        this.Reload();
                    });
                }
                catch (ChatClientException e)
                {
                    // Server-side failures show their message.
                    this.Activity.RunOnUiThread(() =>
                    {
                        loading.Dismiss();
                        Snackbar
                            .Make(R.OptionsList, e.Message, Snackbar.LengthLong)
                            .Show();
                    });
                }
                catch (Exception e)
                {
                    // Any other failure is logged and shown as a network error.
                    Logger?.Error(e);
                    this.Activity.RunOnUiThread(() =>
                    {
                        loading.Dismiss();
                        Snackbar
                            .Make(R.OptionsList, Resource.String.prompt_warning_network_error, Snackbar.LengthLong)
                            .Show();
                    });
                }
            });
        }
        else base.OnActivityResult(requestCode, resultCode, data);
    }

    /// <summary>
    /// Opens the photo preview for a local file with AsAvatar set. Its result comes back to
    /// OnActivityResult with AvatarUploadCallback, which starts the upload.
    /// </summary>
    public void PreviewAvatar(string file)
    {
        this.StartActivityForResult(new Intent(this.Context, typeof(PreviewPhoto))
            .PutExtra("FilePath", file)
            .PutExtra("AsAvatar", true), AvatarUploadCallback);
    }
}
