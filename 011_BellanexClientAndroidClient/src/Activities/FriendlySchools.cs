/*
 * Shows the partner schools of the school whose ID comes in the launching intent, and lets the
 * user add or remove partners. Refresh queries the access point service on a background task and
 * pushes sorted rows into the FlexibleAdapter on the UI thread. Adding and removing both end by
 * calling Refresh again. A partner is added by scanning a QR code with the camera or by decoding a
 * chosen image file; both paths meet in ProcessBarcode, which resolves the link and hands a school
 * to AddPartner. The partners field, written by Refresh and read by AddPartner, is used to reject
 * duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.Content.Res;
using Android.Support.V7.App;
using Android.Support.V7.View.Menu;
using Android.Support.V7.Widget;
using Android.Views;
using Binding;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Android.PermissionsHandler;
using Java.Lang;
using Bellanex.Client.AndroidClient.Utilities;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// The screen is locked to portrait, and the explicit Name fixes the Java class name Android
    /// sees for this activity.
    /// </summary>
    [Activity(Name = "com.bellanex.android.FriendlySchoolsActivity", Label = "@string/school_partners", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FriendlySchools : AppCompatActivity, FlexibleAdapter.IOnItemClickListener, FlexibleAdapter.IOnItemLongClickListener
    {
        /// <summary>
        /// Intent extra key under which callers must put the owner school ID as a long; OnCreate
        /// treats an absent value (read as -1) as fatal.
        /// </summary>
        public const string ExtraSchoolId = "SchoolId";

        private const int AddAFriendMenu = 1000;
        private const int AddAFriendCallback = 1001;
        /// <summary>
        /// Item ID of the remove entry in the long-press popup, matched in its click handler.
        /// </summary>
        private const int DeleteMenu = 1002;
        /// <summary>
        /// Request code for the file picker, matched in OnActivityResult to recognise the picked
        /// image.
        /// </summary>
        private const int PickImageCallback = 1003;

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Owner school whose partners are listed; set once in OnCreate and sent with every query,
        /// add and remove request.
        /// </summary>
        private long schoolId;
        /// <summary>
        /// Last partner list from the server; null until a refresh succeeds, written from a
        /// background task and read by AddPartner for duplicate checks.
        /// </summary>
        private List<APISchoolInfo> partners;

        /// <summary>
        /// Holds the RecyclerView and swipe refresher that every method below uses for rows,
        /// spinners and snackbars.
        /// </summary>
        private generic_reloadable_table R;
        private FlexibleAdapter adapter;
        /// <summary>
        /// Kept as a field so a long-press can find the row's view to anchor its popup.
        /// </summary>
        private RecyclerView.LayoutManager layoutManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_table);

            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.school_partners);

            // GetLongExtra returns the -1 default when the extra is absent, so -1 means no ID; the
            // rest of setup, including the first load, is then skipped.
            if ((schoolId = Intent.GetLongExtra(ExtraSchoolId, -1)) == -1)
            {
                UIHelpers.ReportUnrecoverableError(this, "Intent has no school ID.");
                return;
            }

            R = new generic_reloadable_table(this);
            // The adapter starts with no items and registers this activity for its click and
            // long-click callbacks.
            adapter = new FlexibleAdapter(null, this);

            // A cache size of zero keeps no detached off-screen row views, so rows scrolled back
            // into view are rebound by the adapter.
            R.ReloadableTable.SetItemViewCacheSize(0);
            adapter.SetAnimationOnForwardScrolling(true);

            layoutManager = new SmoothScrollLinearLayoutManager(this);
            R.ReloadableTable.SetLayoutManager(layoutManager);
            R.ReloadableTable.SetAdapter(adapter);
            R.ReloadableTable.AddItemDecoration(new FlexibleItemDecoration(this).WithDefaultDivider());

            R.ReloadableRefresher.SetColorSchemeResources(Resource.Color.colorPrimary);
            // Pull-to-refresh and the initial load both go through Refresh.
            R.ReloadableRefresher.Refresh += (sender, args) => Refresh();

            Refresh();
        }

        /// <summary>
        /// Turns the spinner on first, since programmatic calls don't set it the way a swipe does,
        /// then runs the query off the UI thread. ConfigureAwait(false) keeps the continuation off
        /// the UI thread too, so every view change is posted with RunOnUiThread, and each path
        /// turns the spinner off.
        /// </summary>
        private void Refresh()
        {
            if (!R.ReloadableRefresher.Refreshing)
                R.ReloadableRefresher.Refreshing = true;

            Task.Run(async () =>
            {
                var getFriendSchoolsResult = default(APICommonResultWithExtraInfo<List<APISchoolInfo>>);

                try
                {
                    getFriendSchoolsResult = await Main.Client.AccessPointClient.School.QueryFriendSchoolsAsync(new APIQueryFriendSchools
                    {
                        Owner_School_ID = schoolId
                    }).ConfigureAwait(false);

                    // If Result were null, the Select below would throw ArgumentNullException,
                    // which lands in the general catch and shows the unknown-error message.
                    partners = getFriendSchoolsResult.Result;

                    // Each API record becomes a School and then a non-selectable SchoolItem; rows
                    // are ordered by the item's PhoneticName.
                    var items = partners
                        .Select(x => new School { SchooldID = x.School_ID, Avatar = x.Avatar, DisplayName = x.DisplayName })
                        .Select(x => new SchoolItem(x, selectable: false))
                        .OrderBy(x => x.PhoneticName)
                        .ToList();

                    RunOnUiThread(() =>
                    {
                        // Replaces the whole list with animation; passing the freshly built list
                        // means removed partners disappear as well.
                        adapter.UpdateDataSet(items, true);
                        R.ReloadableRefresher.Refreshing = false;
                    });
                }
                catch (APICommonException exception)
                {
                    RunOnUiThread(() =>
                    {
                        R.ReloadableRefresher.Refreshing = false;
                        Snackbar.Make(R.ReloadableTable, exception.Message, Snackbar.LengthShort).Show();
                    });
                }
                catch (System.Exception exception)
                {
                    Logger?.Error(exception);
                    RunOnUiThread(() =>
                    {
                        R.ReloadableRefresher.Refreshing = false;
                        Snackbar.Make(R.ReloadableTable, Resource.String.error_unknown, Snackbar.LengthShort).Show();
                    });
                }
            });
        }

        #region Controls

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning true makes the inflated menu visible.
            MenuInflater.Inflate(Resource.Menu.menu_add, menu);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // The navigable action bar's up button simply closes this screen.
                    Finish();
                    return true;

                case Resource.Id.action_new_friend:
                    {
                        // An indefinite snackbar acts as the loading indicator and must be
                        // dismissed on every outcome below.
                        var loading = Snackbar.Make(R.ReloadableTable, Resource.String.loading, Snackbar.LengthIndefinite);
                        loading.Show();

                        Task.Run(async () =>
                        {
                            try
                            {
                                var response = await Main.Client.AccessPointClient.School.GetQRCodeLinkAsync(schoolId).ConfigureAwait(false);

                                // An unsuccessful or empty response is turned into a
                                // ChatClientException so the catch below shows its message.
                                if (!response.Success || response.Result == null)
                                    throw new ChatClientException(response.Message);

                                RunOnUiThread(() =>
                                {
                                    loading.Dismiss();

                                    // Transponder receives the link, its expiration, this school's
                                    // ID and the ID type as the int value of UidType.School.
                                    var intent = new Intent(this, typeof(Transponder));

                                    intent.PutExtra("Link", response.Result.AppLink);
                                    intent.PutExtra("Expiration", response.Result.ExpireTime);
                                    intent.PutExtra("Id", schoolId);
                                    intent.PutExtra("IdType", (int)Interfaces.UidType.School);

                                    StartActivity(intent);
                                });
                            }
                            catch (ChatClientException e)
                            {
                                RunOnUiThread(() =>
                                {
                                    loading.Dismiss();
                                    Snackbar.Make(R.ReloadableTable, e.Message, Snackbar.LengthShort).Show();
                                });
                            }
                            catch
                            {
                                // Only this catch checks IsDestroyed: if the activity is already
                                // gone, no dismissal or snackbar is attempted.
                                if (IsDestroyed)
                                    return;

                                RunOnUiThread(() =>
                                {
                                    loading.Dismiss();
                                    Snackbar.Make(R.ReloadableTable, Resource.String.error_unknown, Snackbar.LengthShort).Show();
                                });
                            }
                        });

                        return true;
                    }

                case Resource.Id.action_scanner:
                    {
                        var scanner = new MobileBarcodeScanner();

                        // 自定义界面。
                        var layout = LayoutInflater.Inflate(Resource.Layout.fragment_barcode_scanner_overlay, null);
                        // The overlay's flash button toggles the torch and recolours itself:
                        // accent when the torch turns off, primary when it turns on.
                        var flash = layout.FindViewById<FloatingActionButton>(Resource.Id.flash);
                        flash.Click += (sender, args) =>
                        {
                            if (scanner.IsTorchOn)
                            {
                                scanner.ToggleTorch();
                                flash.BackgroundTintList = ColorStateList.ValueOf(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.colorAccent, null)));
                            }
                            else
                            {
                                scanner.ToggleTorch();
                                flash.BackgroundTintList = ColorStateList.ValueOf(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.colorPrimary, null)));
                            }
                        };

                        // The inflated layout replaces the scanner's default overlay, which is how
                        // the flash button appears over the camera view.
                        scanner.UseCustomOverlay = true;
                        scanner.CustomOverlay = layout;

                        Task.Run(async () =>
                        {
                            // Only QR codes are accepted; the scan is awaited on a background
                            // task.
                            var result = await scanner.Scan(new MobileBarcodeScanningOptions
                            {
                                PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE }
                            }).ConfigureAwait(false);

                            // A null result shows a message and then closes this whole screen, not
                            // just the scanner.
                            if (result == null)
                                RunOnUiThread(() =>
                                {
                                    Snackbar.Make(R.ReloadableTable, Resource.String.error_no_qr_code_detected, Snackbar.LengthShort).Show();
                                    Finish();
                                });
                            else
                                await ProcessBarcode(result.Text);
                        });

                        return true;
                    }

                case Resource.Id.action_album:
                    // From Android M on, reading storage needs a runtime permission; without it a
                    // warning is shown instead of the picker.
                    if (OSHelpers.IsSystemVersionAtLeast((int)BuildVersionCodes.M) && ContextCompat.CheckSelfPermission(this, Manifest.Permission.ReadExternalStorage) != Permission.Granted)
                        UIHelpers.ShowStorageAccessWarning(this);
                    else
                        UIHelpers.ShowFilePicker(this, PickImageCallback, ".*\\.(jpg|png)$");

                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            // Only the picker's result is handled here; every other request code goes to the base
            // class.
            if (requestCode == PickImageCallback)
            {
                if (resultCode == Android.App.Result.Ok)
                {
                    // A cancelled pick, missing data, no path or a path to a missing file all end
                    // silently without any message.
                    var path = data?.GetStringExtra("result_file_path");

                    if (path != null && System.IO.File.Exists(path))
                    {
                        var loading = Snackbar.Make(R.ReloadableTable, Resource.String.prompt_image_recognition_in_progress, Snackbar.LengthIndefinite);
                        loading.Show();

                        Task.Run(async () =>
                        {
                            ZXing.Result result;
                            try
                            {
                                // The file is decoded into a bitmap and read by ZXing; Decode
                                // returns null when no code is found.
                                var luminanceSource = new BitmapLuminanceSource(BitmapFactory.DecodeFile(path));

                                var reader = new BarcodeReader();
                                result = reader.Decode(luminanceSource);
                            }
                            catch (System.Exception exception)
                            {
                                // Any decoding exception is logged and treated as no code, so both
                                // cases show the same invalid-QR dialog.
                                Logger?.Error(exception);
                                result = null;
                            }

                            if (result == null)
                            {
                                RunOnUiThread(() =>
                                {
                                    loading.Dismiss();
                                    new AlertDialog.Builder(this)
                                        .SetCancelable(false)
                                        .SetIcon(Resource.Drawable.warning_icon)
                                        .SetTitle(Resource.String.error)
                                        .SetMessage(Resource.String.error_invalid_qr_code)
                                        .SetPositiveButton(Resource.String.ok, (e, i) => { })
                                        .Show();
                                });
                            }
                            else
                            {
                                // The snackbar is dismissed on the UI thread while link processing
                                // continues on this background task.
                                RunOnUiThread(() => loading.Dismiss());
                                await ProcessBarcode(result.Text);
                            }
                        });
                    }
                }

                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Runs off the UI thread. The barcode text must form a valid absolute URI, since the Uri
        /// constructor throws otherwise and the bare catch then shows the unknown-error dialog.
        /// Only links classified as School go on to AddPartner; any other type gets a dialog that
        /// just closes, while both exception dialogs also finish the activity when OK is pressed.
        /// </summary>
        private async Task ProcessBarcode(string barcode)
        {
            try
            {
                var result = await Main.Client.DecodeLink(new Uri(barcode)).ConfigureAwait(false);

                if (ViewModelClient.BarcodeLinkToUidType(result.decodedLink) == Interfaces.UidType.School)
                {
                    var school = Main.Client.BarcodeLinkToSchool(result.decodedLink);
                    // AddPartner shows snackbars and reads the partners list, so it is posted to
                    // the UI thread.
                    RunOnUiThread(() => AddPartner(school));
                }
                else
                    RunOnUiThread(() =>
                        new AlertDialog.Builder(this)
                            .SetCancelable(false)
                            .SetIcon(Resource.Drawable.warning_icon)
                            .SetTitle(Resource.String.error)
                            .SetMessage(Resource.String.error_invalid_qr_code)
                            .SetPositiveButton(Resource.String.ok, (e, i) => { })
                            .Show()
                    );
            }
            catch (ChatClientException e)
            {
                RunOnUiThread(() =>
                    new AlertDialog.Builder(this)
                        .SetCancelable(false)
                        .SetIcon(Resource.Drawable.warning_icon)
                        .SetTitle(Resource.String.dialog_title_error_processing_qr_code)
                        .SetMessage(e.Message)
                        .SetPositiveButton(Resource.String.ok, (sender, args) => Finish())
                        .Show()
                );
            }
            catch
            {
                RunOnUiThread(() =>
                    new AlertDialog.Builder(this)
                        .SetCancelable(false)
                        .SetIcon(Resource.Drawable.warning_icon)
                        .SetTitle(Resource.String.dialog_title_error_processing_qr_code)
                        .SetMessage(Resource.String.error_unknown)
                        .SetPositiveButton(Resource.String.ok, (sender, args) => Finish())
                        .Show()
                );
            }
        }

        /// <summary>
        /// Rejects the owner school itself and any school already in partners before calling the
        /// service. When partners is null because no refresh has succeeded yet, the ?? false lets
        /// the request go ahead. For example, with schoolId 5, scanning school 5's own code shows
        /// the already-partner message and sends nothing.
        /// </summary>
        private void AddPartner(School partner)
        {
            if (partner.SchooldID == schoolId || (partners?.Any(x => x.School_ID == partner.SchooldID) ?? false))
            {
                Snackbar.Make(R.ReloadableTable, Resource.String.prompt_this_school_has_been_partner, Snackbar.LengthShort).Show();
                return;
            }

            Task.Run(async () =>
            {
                try
                {
                    // Add friend school.
                    var request = new APIAddFriendSchool
                    {
                        Owner_School_ID = schoolId,
                        Target_School_ID = partner.SchooldID
                    };

                    // The returned result is not inspected; success shows only through the refresh
                    // that follows, and a failed call surfaces through the catches below.
                    var addFriendSchoolResult = await Main.Client.AccessPointClient.School.AddFriendSchoolAsync(request).ConfigureAwait(false);

                    // Refresh.
                    RunOnUiThread(Refresh);
                }
                catch (APICommonException exception)
                {
                    RunOnUiThread(() => Snackbar.Make(R.ReloadableTable, exception.Message, Snackbar.LengthShort).Show());
                }
                catch (System.Exception exception)
                {
                    Logger?.Error(exception);
                    RunOnUiThread(() => Snackbar.Make(R.ReloadableTable, Resource.String.error_unknown, Snackbar.LengthShort).Show());
                }
            });
        }

        #endregion

        #region FlexibleAdapter

        public bool OnItemClick(View view, int position)
        {
            // Returning false means a plain tap on a row does nothing.
            return false;
        }

        public void OnItemLongClick(int position)
        {
            // Rows that are not SchoolItem instances get no popup.
            var item = adapter.GetItem(position) as SchoolItem;
            if (item == null)
                return;

            // The on-screen view of the pressed row anchors the popup.
            var anchor = layoutManager.FindViewByPosition(position);

            var popup = new PopupMenu(this, anchor);
            // Have to specify the order manually, because Android won't do the sorting for you.
            // Have to add text manually, because Android won't display the title attribute of the menu item.
            popup.Menu.Add(0, DeleteMenu, 0, Resource.String.remove_friend).SetIcon(UIHelpers.TintVectorDrawable(this, Resource.Drawable.parked, Resource.Color.red));

            popup.MenuItemClick += (sender, args) =>
            {
                if (args.Item.ItemId == DeleteMenu)
                    Task.Run(async () =>
                    {
                        try
                        {
                            // Remove FriendSchool.
                            var request = new APIRemoveFriendSchool
                            {
                                Owner_School_ID = schoolId,
                                Target_School_ID = item.Id
                            };

                            var removeFriendSchoolResult = await Main.Client.AccessPointClient.School.RemoveFriendSchoolAsync(request).ConfigureAwait(false);

                            // Refresh.
                            RunOnUiThread(Refresh);
                        }
                        catch (APICommonException exception)
                        {
                            RunOnUiThread(() => Snackbar.Make(R.ReloadableTable, exception.Message, Snackbar.LengthShort).Show());
                        }
                        catch (System.Exception exception)
                        {
                            Logger?.Error(exception);
                            RunOnUiThread(() => Snackbar.Make(R.ReloadableTable, Resource.String.error_unknown, Snackbar.LengthShort).Show());
                        }
                    });
            };

            // Guards against showing an empty popup.
            if (popup.Menu.Size() == 0)
                return;

            // MenuPopupHelper is used in place of the popup's own Show so that SetForceShowIcon
            // can display the tinted icon beside the entry.
            var helper = new MenuPopupHelper(this, (MenuBuilder)popup.Menu, anchor);
            helper.SetForceShowIcon(true);
            helper.Show();
        }
        #endregion
    }
}
