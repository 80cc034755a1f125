/*
 * Static helpers for the Android client's screens. UIHelpers fills avatar and name views from the
 * client's local caches through Glide, using tinted placeholders, and also shows dialogs, toasts
 * and file pickers. SpanHelpers turns editable text holding ClickableUserSpan mentions into a
 * MessagePlainTextWithAt and back again, and builds clickable date and time picker text.
 * UpdateHelpers compares the installed release code with a downloaded JSON manifest and records
 * the version the user answered. The profile and mention helpers read the static Main.Client,
 * while the global error and update helpers post UI work to the activity given by the
 * current-activity plugin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Constraints;
using Android.Support.Graphics.Drawable;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Binding;
using Bumptech.Glide;
using Bumptech.Glide.Load;
using Bumptech.Glide.Load.Resource.Bitmap;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.AppCode;
using Bellanex.Client.AndroidClient.Callbacks;
using Bellanex.Client.AndroidClient.Spannables;
using Bellanex.Interfaces;
using Java.IO;
using Java.Util.Regex;
using Newtonsoft.Json;
using NLog;
using CurrentActivityPlugin = Plugin.CurrentActivity.CrossCurrentActivity;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using ActionBar = Android.Support.V7.App.ActionBar;

namespace Bellanex.Client.AndroidClient.Utilities
{
    /// <summary>
    /// Several members are extension methods on Context, ActionBar or FragmentActivity, so callers
    /// can write context.ColorFromResource(id).
    /// </summary>
    public static class UIHelpers
    {
        public static Color ColorFromResource(this Context context, int resourceId)
        {
            // ContextCompat resolves the color resource on every API level and returns the packed
            // ARGB int that Color wraps.
            return new Color(ContextCompat.GetColor(context, resourceId));
        }

        public static Drawable TintVectorDrawable(this Context context, int drawableId, int colorId)
        {
            // Mutate gives this drawable its own state, so the tint does not spread to other
            // drawables loaded from the same resource. Wrap makes DrawableCompat tinting work on
            // older API levels.
            var drawable = DrawableCompat.Wrap(VectorDrawableCompat.Create(context.Resources, drawableId, null).Mutate());
            DrawableCompat.SetTint(drawable, ColorFromResource(context, colorId));
            return drawable;
        }

        public static void HideKeyboard(FragmentActivity activity)
        {
            var imm = (InputMethodManager) activity.GetSystemService(Context.InputMethodService);
            // When no view has focus, a new unattached View stands in so the calls below still
            // have a view to act on.
            var view = activity.CurrentFocus ?? new View(activity);
            imm.HideSoftInputFromWindow(view.WindowToken, 0);
            view.ClearFocus();
        }

        /// <summary>
        /// Fills a profile card for uid from the local cache and ignores negative uids. On a cache
        /// miss the card shows a placeholder and loading texts and returns early. For the signed-in
        /// user it also starts a background fetch, but nothing here repaints the card, so a later
        /// call must do that.
        /// </summary>
        public static void PopulateProfileCard(long uid, CardView card)
        {
            if (uid < 0) return;

            var profileCardView = new user_profile(card);
            var userInfo = Main.Client.GetUserInfoFromLocalCache(uid);

            if (userInfo == null)
            {
                profileCardView.ProfileIcon.SetImageDrawable(
                    TintVectorDrawable(
                        profileCardView.ProfileIcon.Context,
                        Resource.Drawable.ic_default_avatar_ng,
                        Resource.Color.colorPlaceholder));
                profileCardView.ProfileNickname.SetText(Resource.String.profile_loading);
                profileCardView.ProfileUsername.SetText(Resource.String.loading_no_period);

                if (uid == Main.Client.Uid)
                {
                    // The fetch runs on the thread pool and is not awaited. Other uids get no
                    // fetch here.
                    Task.Run(() => Main.Client.GetMyUserInfo());
                }

                return;
            }

            // The variant color separates the placeholder of a loaded card from the cache-miss
            // placeholder above.
            var placeholder = TintVectorDrawable(
                profileCardView.ProfileIcon.Context,
                Resource.Drawable.ic_default_avatar_ng,
                Resource.Color.colorPlaceholderVariant);

            // Exceptions thrown while building the Glide request fall back to the placeholder.
            // Glide's Fallback covers a null AvatarUri.
            try
            {
                Glide.With(profileCardView.ProfileIcon)
                    .Load(userInfo.AvatarUri)
                    .Transform(new CenterCrop(), new RoundedCorners(10))
                    .Placeholder(placeholder)
                    .Fallback(placeholder)
                    .Into(profileCardView.ProfileIcon);
            }
            catch
            {
                profileCardView.ProfileIcon.SetImageDrawable(placeholder);
            }

            var sessionPreferences = Main.Client.GetSessionPreferences(UidType.User, uid);
            // A preferred name from the user's session preferences is shown with a suffix
            // formatted from the original display name. For example, a preferred name of "Boss"
            // for a user originally named "Ann" gives "Boss" followed by the localized suffix
            // built from "Ann". Without a preferred name, the client's display name is used.
            profileCardView.ProfileNickname.Text = !string.IsNullOrEmpty(sessionPreferences?.PreferredName) ? 
                sessionPreferences.PreferredName + profileCardView.ProfileNickname.Context.GetString(Resource.String.profile_original_suffix, userInfo.OriginalDisplayName) : Main.Client.GetUserDisplayName(uid);
            // The loading text appears here only when the cached info has no Name.
            profileCardView.ProfileUsername.Text = userInfo?.Name ?? profileCardView.ProfileUsername.Context.GetString(Resource.String.loading_no_period);
        }

        /// <summary>
        /// Paints the avatar, and optionally the label, for an id of the given kind. In each case
        /// the label is set before the null imageView check, so a card without an image still gets
        /// its text. Unlisted UidType values change nothing. A cache miss passes a null avatar to
        /// Glide, which then shows the fallback placeholder.
        /// </summary>
        public static void SetProfileInfo(long id, UidType type, AppCompatImageView imageView, AppCompatTextView textView = null)
        {
            switch (type)
            {
                case UidType.User:
                {
                    var info = Main.Client.GetUserInfoFromLocalCache(id);

                    if (textView != null)
                    {
                        if (info == null)
                        {
                            textView.SetText(Resource.String.loading_no_period);
                        }
                        else
                        {
                            // The label goes through the client's display-name lookup rather than
                            // reading a name field from info.
                            textView.Text = Main.Client.GetUserDisplayName(info.Uid);
                        }
                    }

                    if (imageView == null)
                    {
                        break;
                    }

                    var placeholder = TintVectorDrawable(
                        imageView.Context,
                        Resource.Drawable.ic_default_avatar_ng,
                        Resource.Color.colorPlaceholder);

                    try
                    {
                        Glide.With(imageView)
                            .Load(info?.AvatarUri)
                            .Transform(new CenterCrop(), new RoundedCorners(10))
                            .Placeholder(placeholder)
                            .Fallback(placeholder)
                            .Into(imageView);
                    }
                    catch
                    {
                        imageView.SetImageDrawable(placeholder);
                    }
                }
                    break;

                case UidType.GroupChat:
                {
                    // Group chats use their own cache. A miss shows the generic group label and a
                    // square placeholder instead of an avatar.
                    var info = Main.Client.GetChatGroupInfoFromLocalCache(id);

                    if (textView != null)
                    {
                        if (info == null)
                        {
                            textView.SetText(Resource.String.chat_group_no_period);
                        }
                        else
                        {
                            textView.Text = info.OriginalName;
                        }
                    }

                    if (imageView == null)
                    {
                        break;
                    }

                    var placeholder = TintVectorDrawable(
                        imageView.Context,
                        Resource.Drawable.placeholder_square,
                        Resource.Color.colorPlaceholder);

                    try
                    {
                        Glide.With(imageView)
                            .Load(info?.Avatar)
                            .Transform(new CenterCrop(), new RoundedCorners(10))
                            .Placeholder(placeholder)
                            .Fallback(placeholder)
                            .Into(imageView);
                    }
                    catch
                    {
                        imageView.SetImageDrawable(placeholder);
                    }
                }
                    break;

                case UidType.School:
                {
                    // School info comes from GetSchool. On a miss the label reuses the group
                    // string shown for group chats.
                    var info = Main.Client.GetSchool(id);

                    if (textView != null)
                    {
                        if (info == null)
                        {
                            textView?.SetText(Resource.String.chat_group_no_period);
                        }
                        else
                        {
                            textView.Text = info.DisplayName;
                        }
                    }

                    if (imageView == null)
                    {
                        break;
                    }

                    try
                    {
                        // Schools use a drawable resource directly for both placeholder and
                        // fallback, without tinting.
                        Glide.With(imageView)
                            .Load(info?.Avatar)
                            .Transform(new CenterCrop(), new RoundedCorners(10))
                            .Placeholder(Resource.Drawable.placeholder_square_university)
                            .Fallback(Resource.Drawable.placeholder_square_university)
                            .Into(imageView);
                    }
                    catch
                    {
                        imageView.SetImageResource(Resource.Drawable.placeholder_square_university);
                    }
                }
                    break;

                case UidType.Bot:
                {
                    // Bots always get the tinted square placeholder and no cache lookup. The text
                    // view is left untouched.
                    if (imageView == null)
                    {
                        break;
                    }

                    imageView.SetImageDrawable(
                        UIHelpers.TintVectorDrawable(
                            imageView.Context,
                            Resource.Drawable.placeholder_square,
                            Resource.Color.colorPlaceholder));
                }
                    break;

                case UidType.Zhihui:
                {
                    if (imageView == null)
                    {
                        break;
                    }

                    // Zhihui ids use a bullhorn placeholder and read their avatar from the group
                    // chat cache. They never set the text view.
                    var placeholder = TintVectorDrawable(
                        imageView.Context,
                        Resource.Drawable.ic_default_bullhorn_ng,
                        Resource.Color.colorPlaceholder);

                    var info = Main.Client.GetChatGroupInfoFromLocalCache(id);

                    try
                    {
                        Glide.With(imageView)
                            .Load(info?.Avatar)
                            .Transform(new CenterCrop(), new RoundedCorners(10))
                            .Placeholder(placeholder)
                            .Fallback(placeholder)
                            .Into(imageView);
                    }
                    catch
                    {
                        imageView.SetImageDrawable(placeholder);
                    }
                }
                    break;
                // Any other UidType returns without touching either view.
                default:
                    return;
            }
        }

        // Overload to resolve cross-site username in chat.
        public static void SetProfileInfo(long userId, long sessionId, AppCompatImageView imageView, AppCompatTextView textView = null)
        {
            // Unlike the typed overload, the label is written even when the user is not cached. It
            // uses the display name resolved for this session id.
            var info = Main.Client.GetUserInfoFromLocalCache(userId);

            if (textView != null)
            {
                textView.Text = Main.Client.GetUserDisplayName(userId, sessionId);
            }

            if (imageView == null)
            {
                return;
            }

            var placeholder = TintVectorDrawable(
                imageView.Context,
                Resource.Drawable.ic_default_avatar_ng,
                Resource.Color.colorPlaceholder);

            try
            {
                Glide.With(imageView)
                    .Load(info?.AvatarUri)
                    .Transform(new CenterCrop(), new RoundedCorners(10))
                    .Placeholder(placeholder)
                    .Fallback(placeholder)
                    .Into(imageView);
            }
            catch
            {
                imageView.SetImageDrawable(placeholder);
            }
        }

        public static void EnableNavigableActionBar(this ActionBar actionBar, int stringResource = Resource.String.app_name)
        {
            // SetHomeButtonEnabled together with SetDisplayHomeAsUpEnabled makes the home icon
            // clickable and draws it as an Up arrow. The title defaults to the app name.
            actionBar.SetTitle(stringResource);
            actionBar.SetHomeButtonEnabled(true);
            actionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public static void ReportUnrecoverableError(this FragmentActivity activity, string error)
        {
            // The error string is neither shown nor logged. The user sees a generic toast and the
            // activity closes. Both steps are posted to the UI thread, so background code can call
            // this.
            activity.RunOnUiThread(() =>
            {
                Toast.MakeText(activity, Resource.String.message_activity_error_report, ToastLength.Long).Show();
                activity.Finish();
            });
        }

        /// <summary>
        /// Opens the material file picker with callbackCode as its request code, listing only names
        /// that match filterRegex compiled as a Java regex. GetExternalFilesDirs returns one entry
        /// per storage volume. An empty array shows a non-cancelable dialog and stops.
        /// </summary>
        public static void ShowFilePicker(AppCompatActivity activity, int callbackCode, string filterRegex)
        {
            var files = ContextCompat.GetExternalFilesDirs(activity, null);

            if (files.Length == 0)
            {
                new AlertDialog.Builder(activity)
                    .SetCancelable(false)
                    .SetTitle(Resource.String.storage_inaccessible_title)
                    .SetMessage(Resource.String.storage_inaccessible_message)
                    .SetPositiveButton(Resource.String.button_positive_okay, (sender, args) => { })
                    .Show();

                return;
            }

            try
            {
                // With one volume the picker keeps its default root. With several it starts at
                // /storage, so that every volume can be browsed.
                if (files.Length == 1)
                {
                    new NBSP.MaterialFilePicker.MaterialFilePicker()
                        .WithActivity(activity)
                        .WithRequestCode(callbackCode)
                        .WithFilter(Pattern.Compile(filterRegex))
                        .WithHiddenFiles(false)
                        .WithCloseMenu(true)
                        .Start();
                }
                else
                {
                    new NBSP.MaterialFilePicker.MaterialFilePicker()
                        .WithActivity(activity)
                        .WithRequestCode(callbackCode)
                        .WithFilter(Pattern.Compile(filterRegex))
                        .WithRootPath("/storage")
                        .WithHiddenFiles(false)
                        .WithCloseMenu(true)
                        .Start();
                }
            }
            catch (Exception e)
            {
                // A bad pattern or a failed picker start is logged and shown as a dialog. The
                // exception does not reach the caller.
                LogManager.GetCurrentClassLogger()?.Error(e);

                new AlertDialog.Builder(activity)
                    .SetCancelable(false)
                    .SetTitle(Resource.String.storage_inaccessible_title)
                    .SetMessage(Resource.String.message_activity_error_report)
                    .SetPositiveButton(Resource.String.button_positive_okay, (sender, args) => { })
                    .Show();
            }
        }

        /// <summary>
        /// Fragment form of the picker above. WithSupportFragment sends the result to the fragment,
        /// and fragment.Context is null once the fragment is detached.
        /// </summary>
        public static void ShowFilePicker(Android.Support.V4.App.Fragment fragment, int callbackCode, string filterRegex)
        {
            var files = ContextCompat.GetExternalFilesDirs(fragment.Context, null);

            if (files.Length == 0)
            {
                new AlertDialog.Builder(fragment.Context)
                    .SetCancelable(false)
                    .SetTitle(Resource.String.storage_inaccessible_title)
                    .SetMessage(Resource.String.storage_inaccessible_message)
                    .SetPositiveButton(Resource.String.button_positive_okay, (sender, args) => { })
                    .Show();

                return;
            }

            try
            {
                if (files.Length == 1)
                {
                    new NBSP.MaterialFilePicker.MaterialFilePicker()
                        .WithSupportFragment(fragment)
                        .WithRequestCode(callbackCode)
                        .WithFilter(Pattern.Compile(filterRegex))
                        .WithHiddenFiles(false)
                        .WithCloseMenu(true)
                        .Start();
                }
                else
                {
                    new NBSP.MaterialFilePicker.MaterialFilePicker()
                        .WithSupportFragment(fragment)
                        .WithRequestCode(callbackCode)
                        .WithFilter(Pattern.Compile(filterRegex))
                        .WithRootPath("/storage")
                        .WithHiddenFiles(false)
                        .WithCloseMenu(true)
                        .Start();
                }
            }
            catch (Exception e)
            {
                LogManager.GetCurrentClassLogger()?.Error(e);

                new AlertDialog.Builder(fragment.Context)
                    .SetCancelable(false)
                    .SetTitle(Resource.String.storage_inaccessible_title)
                    .SetMessage(Resource.String.message_activity_error_report)
                    .SetPositiveButton(Resource.String.button_positive_okay, (sender, args) => { })
                    .Show();
            }
        }

        public static void ShowStorageAccessWarning(Context context)
        {
            // Non-cancelable warning whose only button dismisses it.
            new AlertDialog.Builder(context)
                .SetCancelable(false)
                .SetIcon(Resource.Mipmap.alert_error)
                .SetTitle(Resource.String.video_play_dialog_storage_warning_title)
                .SetMessage(Resource.String.video_play_dialog_storage_warning_message)
                .SetPositiveButton(Resource.String.back, (sender, args) => { })
                .Show();
        }

        public static void MaximumBrightness(Activity activity)
        {
            var window = activity.Window;
            // The current attributes are copied first because assigning Window.Attributes replaces
            // all of them. A brightness of 1.0 is full brightness for this window only, not the
            // system setting.
            var attributes = new WindowManagerLayoutParams();
            attributes.CopyFrom(window.Attributes);
            attributes.ScreenBrightness = 1.0F;
            window.Attributes = attributes;
        }

        /// <summary>
        /// Shows a non-cancelable error dialog on whichever activity is current, and does nothing
        /// when there is none.
        /// </summary>
        public static void ShowGlobalError(int titleResource, string message)
        {
            var activity = CurrentActivityPlugin.Current.Activity;

            // The catch covers only posting the work. Failures inside the posted lambda happen
            // later on the UI thread.
            try
            {
                activity?.RunOnUiThread(() =>
                {
                    new AlertDialog.Builder(activity)
                        .SetCancelable(false)
                        .SetIcon(Resource.Mipmap.alert_error_alt)
                        .SetTitle(titleResource)
                        .SetMessage(message)
                        .SetPositiveButton(Resource.String.button_positive_ok, (sender, args) => { })
                        .Show();
                });
            }
            catch
            {
                // We can't do anything about this...
            }
        }
    }

    public static class SpanHelpers
    {
        /// <summary>
        /// Pulls mentions out of editable text, modifying it in place. Each ClickableUserSpan
        /// becomes a MentionAtLocation and its text is deleted, leaving PlainText. Returns null
        /// when the text holds no mention spans.
        /// </summary>
        public static MessagePlainTextWithAt GetMessage(this IEditable text, long sessionId)
        {
            var spans = ((ISpanned)text).GetSpans(0, text.Length(), Java.Lang.Class.FromType(typeof(ClickableUserSpan))).Cast<ClickableUserSpan>();
            var list = spans.ToList();

            if (list == null || list.Count == 0)
            {
                return null;
            }

            var ret = new MessagePlainTextWithAt {Uids = new List<MentionAtLocation>()};

            // Spans are handled left to right, and each deletion shifts the text after it. Because
            // the start is read again after earlier deletions, Position is an offset into the text
            // with earlier mentions already removed. For example, "@Ann hi @Bob" gives Ann at 0,
            // then "hi @Bob" with Bob at 3, leaving "hi ".
            foreach (var span in list.OrderBy(text.GetSpanStart))
            {
                var position = ((ISpanned)text).GetSpanStart(span);
                var end = ((ISpanned)text).GetSpanEnd(span);

                ret.Uids.Add(new MentionAtLocation
                {
                    Position = position,
                    DispName = Main.Client.GetUserDisplayName(span.UserId, sessionId, true),
                    UidType = UidType.User,
                    Uid = span.UserId
                });

                // One space right after a mention is deleted too, because GetSpannable inserts one
                // after each mention. The end < Length check stops a mention at the very end from
                // reading past the text.
                if (end < text.Length() && text.CharAt(end) == ' ')
                {
                    text.Delete(position, end + 1);
                }
                else
                {
                    text.Delete(position, end);
                }
            }

            ret.PlainText = text.ToString();
            return ret;
        }

        public static Java.Lang.ICharSequence GetSpannable(MessagePlainTextWithAt message, long sessionId, out int count)
        {
            count = 0;
            var ret = new SpannableStringBuilder(message.PlainText);

            // Inserting from the highest position down keeps lower offsets valid. With "hi ", Bob
            // at 3 and Ann at 0, inserting Bob gives "hi @Bob ", and then Ann gives "@Ann hi @Bob
            // ". Ascending order would shift Bob's offset.
            foreach (var mention in message.Uids.OrderByDescending(x => x.Position))
            {
                var name = new SpannableString("@" + Main.Client.GetUserDisplayName(mention.Uid, sessionId));
                // The span covers "@" and the name but not the space added after it.
                name.SetSpan(
                    new ClickableUserSpan(mention.Uid),
                    0,
                    name.Length(),
                    SpanTypes.ExclusiveExclusive);

                ret.Insert(mention.Position, name);
                // This space is the one GetMessage removes, so converting back and forth keeps
                // mentions stable.
                ret.Insert(mention.Position + name.Length(), " ");
                ++count;
            }

            return ret;
        }

        /// <summary>
        /// Builds prefix, clickable date and suffix, and hands the span back through clickable so
        /// the caller can reach it.
        /// </summary>
        public static Java.Lang.ICharSequence CreateAlertPickerSpan(Context context, DateTime dateTime, out ClickableDateTimeSpan clickable)
        {
            var ret = new SpannableStringBuilder();

            ret.Append(context.GetString(Resource.String.message_alertpicker_alert_prefix));

            var value = new SpannableString(
                dateTime.ToString("MM'/'dd HH':'mm", System.Globalization.CultureInfo.InvariantCulture));

            clickable = new ClickableDateTimeSpan();
            
            value.SetSpan(
                clickable,
                0,
                value.Length(),
                SpanTypes.ExclusiveExclusive);

            ret.Append(value);
            ret.Append(context.GetString(Resource.String.message_alertpicker_alert_suffix));

            return ret;
        }

        public static Java.Lang.ICharSequence CreateMutePickerSpan(Context context, TimeSpan start, TimeSpan end, out ClickableDateTimeSpan clickableStart, out ClickableDateTimeSpan clickableEnd)
        {
            var ret = new SpannableStringBuilder();

            ret.Append(context.GetString(Resource.String.dnd_pick_prefix));
            // A full-width space separates the prefix from the start time.
            ret.Append("　");

            var value = new SpannableString(
                start.ToString("hh':'mm", System.Globalization.CultureInfo.InvariantCulture));

            clickableStart = new ClickableDateTimeSpan();

            value.SetSpan(
                clickableStart,                
                0,
                value.Length(),
                SpanTypes.ExclusiveExclusive);

            ret.Append(value);
            ret.Append(context.GetString(Resource.String.dnd_pick_suffix));

            string text;

            // An end of zero or of exactly one day has an hours component of 0, and "hh" would
            // print "00:00" for both. It is shown as "24:00", so a start of 22:30 with end zero
            // reads 22:30 to 24:00.
            if (end == TimeSpan.Zero || end == TimeSpan.FromDays(1))
            {
                text = "24:00";
            }
            else
            {
                text = end.ToString("hh':'mm", System.Globalization.CultureInfo.InvariantCulture);
            }

            var endText = new SpannableString(text);

            clickableEnd = new ClickableDateTimeSpan();

            endText.SetSpan(
                clickableEnd,                
                0,
                endText.Length(),
                SpanTypes.ExclusiveExclusive);

            ret.Append(endText);
     
            return ret;
        }
    }

    /// <summary>
    /// Update checks read a JSON manifest from the main server and point users at the store or the
    /// official download page.
    /// </summary>
    internal static class UpdateHelpers
    {
        // The update description and the download page are on the main server.
        public static string ManifestUrl => NetworkHelpers.MainServer + "/AppDownload/Android.json";

        /// <summary>
        /// The market scheme opens this package's listing in an installed app-store app.
        /// </summary>
        public const string MarketUrl = "market://details?id=com.bellanex.android";

        public static string OfficialUrl => NetworkHelpers.MainServer + "/Download/";

        /// <summary>
        /// Automatic checks treat the highest version the user already answered as installed, so
        /// each release prompts once. Manual checks skip that and also report when there is no
        /// update. Download and JSON errors propagate to whoever awaits this.
        /// </summary>
        public static async Task CheckForUpdate(Context context, bool isManual = false)
        {
            var client = new System.Net.WebClient();
            // ConfigureAwait(false) continues on a pool thread, which is why each UI step below is
            // posted through RunOnUiThread.
            var manifestJson = await client.DownloadStringTaskAsync(ManifestUrl).ConfigureAwait(false);
            var manifest = JsonConvert.DeserializeObject<Models.UpdateManifest>(manifestJson);
            var current = AppHelpers.GetReleaseVersionCode(context);

            // A code of -1 means the installed release code could not be read, so the check stops
            // with a toast.
            if (current == -1)
            {
                CurrentActivityPlugin.Current.Activity?.RunOnUiThread(() =>
                {
                    Toast.MakeText(context, "检查更新时遇到问题", ToastLength.Long).Show();
                });

                return;
            }

            if (!isManual)
            {
                var ver = Android.Support.V7.Preferences.PreferenceManager.GetDefaultSharedPreferences(context).GetInt("HighestVersionIgnored", -1);
                // For example, installed 40 with 42 ignored gives 42. A manifest at 42 then shows
                // no prompt, while 43 does.
                current = Math.Max(current, ver);
            }

            if (current < manifest.LatestVersionCode)
            {
                CurrentActivityPlugin.Current.Activity?.RunOnUiThread(() =>
                {
                    // The dialog is built on the passed context, and only the posting goes through
                    // the current activity.
                    new AlertDialog.Builder(context)
                        .SetCancelable(false)
                        .SetIcon(Resource.Mipmap.alert_error_alt)
                        .SetTitle(context.GetString(
                            Resource.String.settings_official_checkupdate_prompt_title,
                            manifest.LatestVersion))
                        .SetMessage(context.GetString(
                            Resource.String.settings_official_checkupdate_prompt_message,
                            string.Join(System.Environment.NewLine, manifest.ReleaseNotes)))
                        .SetPositiveButton(Resource.String.button_positive_checkupdate_market, (sender, args) =>
                        {
                            // Every button stores the offered version code, so automatic checks
                            // stay silent until a newer manifest appears.
                            Android.Support.V7.Preferences.PreferenceManager
                                .GetDefaultSharedPreferences(context).Edit()
                                .PutInt("HighestVersionIgnored", manifest.LatestVersionCode)
                                .Apply();

                            // NewTask allows starting from a non-activity context. ResolveActivity
                            // confirms some app handles the URI before StartActivity is called.
                            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(MarketUrl)).AddFlags(ActivityFlags.NewTask);

                            if (intent.ResolveActivity(context.PackageManager) == null)
                            {
                                Toast.MakeText(
                                    context,
                                    Resource.String.app_market_no_suitable_app,
                                    ToastLength.Long).Show();

                                return;
                            }

                            context.StartActivity(intent);
                        })
                        .SetNegativeButton(Resource.String.button_negative_checkupdate_official, (sender, args) =>
                        {
                            Android.Support.V7.Preferences.PreferenceManager
                                .GetDefaultSharedPreferences(context).Edit()
                                .PutInt("HighestVersionIgnored", manifest.LatestVersionCode)
                                .Apply();

                            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(OfficialUrl)).AddFlags(ActivityFlags.NewTask);

                            if (intent.ResolveActivity(context.PackageManager) == null)
                            {
                                Toast.MakeText(
                                    context,
                                    Resource.String.app_browser_no_suitable_app,
                                    ToastLength.Long).Show();

                                return;
                            }

                            context.StartActivity(intent);
                        })
                        .SetNeutralButton(Resource.String.button_neutral_ignore, (sender, args) =>
                        {
                            Android.Support.V7.Preferences.PreferenceManager
                                .GetDefaultSharedPreferences(context).Edit()
                                .PutInt("HighestVersionIgnored", manifest.LatestVersionCode)
                                .Apply();
                        })
                        .Show();
                });

                return;
            }
            
            // Only manual checks confirm that nothing newer exists. Automatic checks end silently.
            if (isManual)
            {
                CurrentActivityPlugin.Current.Activity.RunOnUiThread(() =>
                {
                    Toast.MakeText(
                        context,
                        Resource.String.settings_official_checkupdate_no_updates,
                        ToastLength.Long).Show();
                });
            }
        }
    }

    public static class MetadataHelpers
    {
        public static bool HasH265(this string path)
        {
            // Opens the file at path and reports whether any track is HEVC video.
            var extractor = new Android.Media.MediaExtractor();
            extractor.SetDataSource(path);
            return HasH265(extractor);
        }

        public static bool HasH265(FileDescriptor fd)
        {
            var extractor = new Android.Media.MediaExtractor();
            extractor.SetDataSource(fd);
            return HasH265(extractor);
        }

        static bool HasH265(Android.Media.MediaExtractor extractor)
        {
            for (var i = 0; i < extractor.TrackCount; ++i)
            {
                var format = extractor.GetTrackFormat(i);

                // Tracks without a MIME key are skipped, the comparison ignores case, and the
                // first HEVC track ends the scan.
                if (format.ContainsKey(Android.Media.MediaFormat.KeyMime) &&
                    string.Compare(
                        format.GetString(Android.Media.MediaFormat.KeyMime),
                        Android.Media.MediaFormat.MimetypeVideoHevc,
                        StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Grabs the frame at 1,000,000 microseconds, one second in, and saves it to the cache
        /// directory as a JPEG at quality 55. It returns the file path, with the frame size in
        /// width and height.
        /// </summary>
        public static string ExtractThumbnail(Context context, string path, out int width, out int height)
        {
            var retriever = new Android.Media.MediaMetadataRetriever();
            retriever.SetDataSource(path);
            var thumbnail = retriever.GetFrameAtTime(1000000);

            // File names have one-second resolution, so two thumbnails made in the same second
            // share a path and the later one writes over the earlier.
            var ret = System.IO.Path.Combine(context.CacheDir.AbsolutePath, string.Format("{0:yyyyMMdd HHmmss}.jpg", DateTime.Now));

            using (var stream = System.IO.File.OpenWrite(ret))
            {
                thumbnail.Compress(Bitmap.CompressFormat.Jpeg, 55, stream);
            }

            // Size is read before Recycle, which frees the bitmap's pixels.
            width = thumbnail.Width;
            height = thumbnail.Height;
            thumbnail.Recycle();

            return ret;
        }

        public static void ExtractImageMetadata(string path, out int width, out int height, out int rotation)
        {
            // Each tag defaults to 0 when absent. Rotation is the raw EXIF orientation code, not
            // an angle in degrees.
            var extractor = new Android.Media.ExifInterface(path);

            width = extractor.GetAttributeInt(Android.Media.ExifInterface.TagImageWidth, 0);
            height = extractor.GetAttributeInt(Android.Media.ExifInterface.TagImageLength, 0);
            rotation = extractor.GetAttributeInt(Android.Media.ExifInterface.TagOrientation, 0);
        }
    }

    public static class VibrationHelpers
    {
        /// <summary>
        /// Durations are in milliseconds.
        /// </summary>
        public const long LongPeriod = 300;

        public const long ShortPeriod = 150;

        /// <summary>
        /// Plays sequence once, since a repeat index of -1 means no repeat, using Android's pattern
        /// format of alternating off and on durations that starts with a delay. API 26 and up use
        /// VibrationEffect; older levels call the deprecated overload with its warning suppressed.
        /// A null vibrator does nothing.
        /// </summary>
        public static void VibrateSequence(Android.OS.Vibrator vibrator, long[] sequence)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                vibrator?.Vibrate(Android.OS.VibrationEffect.CreateWaveform(sequence, -1));
            }
            else
            {
#pragma warning disable 0618
                vibrator?.Vibrate(sequence, -1);
#pragma warning restore 0618
            }
        }

        public static void VibrateLong(Android.OS.Vibrator vibrator)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // An amplitude of -1 selects the device's default vibration strength.
                vibrator?.Vibrate(Android.OS.VibrationEffect.CreateOneShot(LongPeriod, -1));
            }
            else
            {
#pragma warning disable 0618
                vibrator?.Vibrate(LongPeriod);
#pragma warning restore 0618
            }
        }

        public static void VibrateShort(Android.OS.Vibrator vibrator)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // Same path as VibrateLong, with the 150 ms period.
                vibrator?.Vibrate(Android.OS.VibrationEffect.CreateOneShot(ShortPeriod, -1));
            }
            else
            {
#pragma warning disable 0618
                vibrator?.Vibrate(ShortPeriod);
#pragma warning restore 0618
            }
        }
    }
}
