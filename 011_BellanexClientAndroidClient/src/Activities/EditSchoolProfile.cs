/*
 * Displays one school's profile (icon, name, enrollment switch and a store-visibility spinner) and
 * lets the user change these. OnCreate reads the school id, shows the locally cached school at
 * once, then starts a background task. That task refreshes the data from the server, appends the
 * enrollment switch and checks the current user's administrator role, disabling the controls if
 * the check fails. Clicks on list rows go to OnItemClick, and spinner changes go to
 * OnVisibilityChanged; each starts an async API call and reports its outcome in a Snackbar on the
 * UI thread. The initDone flag is shared between OnCreate and OnVisibilityChanged so that
 * selections made in code are not sent to the server.
 */
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using AccessPoint.API.Models;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter;
using Bellanex.AccessPoint.WebAPI;
using NLog;
using static Android.Support.V4.Content.ContextCompat;
using static Android.Support.V7.Widget.SearchView;
using static Bellanex.Client.AndroidClient.Utilities.UIHelpers;
using Android.Support.Design.Widget;
using Android.Provider;
using Java.IO;
using FFImageLoading.Transformations;

namespace Bellanex.Client.AndroidClient.Activities
{
	[Activity (Label = "@string/school_profile", Name = "com.bellanex.android.EditSchoolProfileActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class EditSchoolProfile : AppCompatActivity, FlexibleAdapter.IOnItemClickListener
    {
		/// <summary>
		/// Intent extra key that holds the school id. The same key is reused when starting
		/// FriendlySchools.
		/// </summary>
		public const string ExtraSchoolId = "SchoolId";

		/// <summary>
		/// Callback codes carried by the ExtraItem rows. OnItemClick switches on them, so each
		/// value must be distinct.
		/// </summary>
		const int UploadSchoolIcon = 100;
		const int ChangeSchoolName = 101;

		private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Cached school model. It may be null, is written from background tasks, and is replaced
		/// entirely after a visibility change succeeds.
		/// </summary>
		Bellanex.ChatClient.VM.School school;
		FlexibleAdapter optionsAdapter;
		/// <summary>
		/// When false, the next spinner ItemSelected event is treated as coming from code: it is
		/// swallowed and the flag is set back to true.
		/// </summary>
		bool initDone;

		/// <summary>
		/// Built by the SetContentView overloads. Every view property below reads through it and
		/// returns null until a content view has been set.
		/// </summary>
		Binding.edit_school_profile __layout_binding;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// The int overload of SetContentView creates the binding, so the view properties can
			// be used from here on.
			SetContentView (Resource.Layout.edit_school_profile);

			UIHelpers.EnableNavigableActionBar (SupportActionBar, Resource.String.school_profile_actionbar);

			// A missing extra yields -1, so an absent or non-positive id closes the activity
			// before any lookup runs.
			long id = Intent.GetLongExtra(ExtraSchoolId, -1);
			if (id <= 0)
			{
				Finish();
				return;
			}

			school = Main.Client.GetSchool(id);

			// The adapter starts empty and reports row clicks back to this activity's OnItemClick.
			optionsAdapter = new FlexibleAdapter(null, this);
			SchoolProfileOptions.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));
			SchoolProfileOptions.SetAdapter(optionsAdapter);
			SchoolProfileOptions.AddItemDecoration(new FlexibleItemDecoration(this));
			// Turns off nested scrolling so the options list scrolls together with its enclosing
			// layout.
			Android.Support.V4.View.ViewCompat.SetNestedScrollingEnabled(SchoolProfileOptions, false);

			// These two rows always occupy positions 0 and 1. The enrollment switch is appended
			// later, after the server replies.
			optionsAdapter.AddItem(new ExtraItem(Resource.Drawable.round_account_box_24px,
				Resource.Color.colorMajor, GetString(Resource.String.school_icon), UploadSchoolIcon));
			optionsAdapter.AddItem(new ExtraItem(Resource.Drawable.round_create_24px,
				Resource.Color.colorMajor, GetString(Resource.String.school_name), ChangeSchoolName));

			// Cached values are shown first; the placeholder icon remains if the cached avatar is
			// empty.
			if (school != null)
			{
				SchoolProfileName.Text = school.DisplayName;
				SchoolProfileIcon.SetImageResource(Resource.Drawable.CircularSchoolIconPlaceholder);
				if (!string.IsNullOrEmpty(school.Avatar))
				{
					FFImageLoading.ImageService.Instance.LoadUrl(school.Avatar)
								.Transform(new CornersTransformation(10, CornerTransformType.AllRounded))
								.Into(SchoolProfileIcon);
				}
			}

			// Because of ConfigureAwait(false), the continuations run off the UI thread, so every
			// view change inside goes through RunOnUiThread.
			Task.Run (async delegate
			{
				try
				{
					AccessPoint.WebAPI.APICommonResultWithExtraInfo<APISchoolInfo> apiResult = await Main.Client.AccessPointClient.School.GetSchoolInfoAsync(id).ConfigureAwait(false);
					// If the server returns no Result, both values are null and they still
					// overwrite the cached school.
					var displayName = apiResult.Result?.DisplayName;
					var avatar = apiResult.Result?.Avatar;
					if (school != null)
					{
						school.DisplayName = displayName;
						school.Avatar = avatar;
						Main.Client.UpdateSchool(school);
					}

					// If either request throws APICommonException, no UI update runs, the switch
					// is never added, and a fatal dialog is shown instead.
					var policy = await Main.Client.AccessPointClient.School.GetPoliciesAsync(id).ConfigureAwait(false);

					RunOnUiThread (() =>
					{
						SchoolProfileName.Text = displayName;
						if (!string.IsNullOrEmpty(avatar))
						{
							FFImageLoading.ImageService.Instance.LoadUrl(avatar)
								.Transform(new CornersTransformation(10, CornerTransformType.AllRounded))
								.Into(SchoolProfileIcon);
						}
						// The switch shows off when the policy response has no Result.
						optionsAdapter.AddItem(new PreferenceSwitch(Resource.Drawable.round_vpn_lock_24px, Resource.Color.colorMajor, Resource.String.join_need_verification, 0, policy.Result?.OnlyAdminCanJoinChatGroup ?? false));
						if (school != null)
						{
							// Clearing the flag before SetSelection causes OnVisibilityChanged to
							// ignore the selection event it triggers, so the stored value is not
							// sent back to the server.
							initDone = false;
							StoreVisibilitySpinner.SetSelection((int)school.StoreVisibility, true);
						}
					});
				}
				catch (AccessPoint.WebAPI.APICommonException exception)
				{
					// ShowFatalError moves itself to the UI thread and closes the activity once
					// the dialog is confirmed.
					ShowFatalError(exception.ErrorInfo?.Message ?? GetString(Resource.String.load_school_info_failed));
				}

				//未加入学校或不是副校长，抛出异常
				try
				{
					// This check runs even if the refresh above failed. If the user is not among
					// the teachers, lacks the Administrator flag, or the request throws, the catch
					// below runs.
					var memberInfo = (await Main.Client.AccessPointClient.School.GetTeachersAsync(id).ConfigureAwait(false)).Result?.FirstOrDefault(x => x.Uid == Main.Client.Uid);
					if (memberInfo == null || !memberInfo.UserRoleInSchool.HasFlag(Bellanex.Models.Common.UserRoleInSchool.Administrator))
						throw new InvalidOperationException();
				}catch
				{
					RunOnUiThread(() =>
					{
						// The notice stays on screen indefinitely and the editable controls are
						// disabled.
						Snackbar.Make(SchoolProfileOptions, Resource.String.EditSchoolProfie_admin_permission_required, Snackbar.LengthIndefinite).Show();
						SchoolProfileOptions.Enabled = false;
						StoreVisibilitySpinner.Enabled = false;
						SchoolProfileFriendlies.Enabled = false;
					});
				}
			});

			// Both rows are hidden, although the admin check above can still disable them.
			SchoolProfileStoreVisibility.Visibility = ViewStates.Gone;
			SchoolProfileFriendlies.Visibility = ViewStates.Gone;

			// Attached after the task starts. The task's UI work is posted to the UI thread, so it
			// can only run once OnCreate has returned and this handler is in place.
			StoreVisibilitySpinner.ItemSelected += OnVisibilityChanged;
			SchoolProfileFriendlies.Click += (a, b) => { StartActivity(new Android.Content.Intent(this, typeof(FriendlySchools)).PutExtra(ExtraSchoolId, school.SchooldID)); };
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The action-bar Home arrow closes the screen. Returning true marks every menu
			// selection as handled.
			if(item?.ItemId == Android.Resource.Id.Home)
			{
				Finish();
			}
			return true;
		}

		public bool OnItemClick(View view, int position)
		{
			// Rows are told apart by type: ExtraItem rows use their callback code, and the
			// PreferenceSwitch row uses the clicked view.
			var item = optionsAdapter.GetItem(position);
			if(item is ExtraItem extraItem)
			{
				switch(extraItem.CallbackCode)
				{
					case UploadSchoolIcon:
						{
							// From API 23, storage reads need a runtime grant. Without it the user
							// sees a warning and no picker opens.
							if (OSHelpers.IsSystemVersionAtLeast(23) && Android.Support.V4.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) != Android.Content.PM.Permission.Granted)
							{
								ShowStorageAccessWarning(this);
								break;
							}
							Task.Run(async() =>
							{
								// If the user cancels the picker, the path is null and the task
								// returns quietly without showing a Snackbar.
								var imagePath = (await Plugin.Media.CrossMedia.Current.PickPhotoAsync().ConfigureAwait(false))?.Path;
								if (string.IsNullOrEmpty(imagePath)) return;

								var loading = Snackbar.Make(SchoolProfileOptions, Resource.String.upload_school_icon, Snackbar.LengthIndefinite);
								RunOnUiThread(() => { loading.Show(); });
								try
								{
									// The file stream stays open only for the upload call and is
									// disposed before the UI update.
									using (var file = System.IO.File.OpenRead(imagePath))
									{
										var result = await Main.Client.AccessPointClient.School.UploadAvatarAsync(school.SchooldID, file, System.IO.Path.GetFileName(imagePath)).ConfigureAwait(false);
										// The avatar URI returned by the server replaces the
										// cached one; it becomes null if the response has no
										// Result.
										school.Avatar = result.Result?.AvatarUri;
									}
									RunOnUiThread(() =>
									{
										loading.Dismiss();
										if (!string.IsNullOrEmpty(school.Avatar))
										{
											FFImageLoading.ImageService.Instance.LoadUrl(school.Avatar)
												.Transform(new CornersTransformation(10, CornerTransformType.AllRounded))
												.Into(SchoolProfileIcon);
										}
										Snackbar.Make(SchoolProfileOptions, Resource.String.upload_school_icon_success, Snackbar.LengthLong).Show();
									});
								}
								catch (AccessPoint.WebAPI.APICommonException exception)
								{
									RunOnUiThread(() =>
									{
										loading.Dismiss();
										Snackbar.Make(SchoolProfileOptions, exception.ErrorInfo?.Message, Snackbar.LengthLong).Show();
									});
								}
								catch (Exception exception)
								{
									Logger?.Error(exception);
									RunOnUiThread(() =>
									{
										loading.Dismiss();
										Snackbar.Make(SchoolProfileOptions, Resource.String.network_unavailable, Snackbar.LengthLong).Show();
									});
								}
							});
							break;
						}
					case ChangeSchoolName:
						{
							// Inflated with no parent, because the dialog supplies the container.
							var dialogView = LayoutInflater.Inflate(Resource.Layout.edit_text_layout, null);
							Android.Support.V7.Widget.AppCompatEditText editor = dialogView.FindViewById<Android.Support.V7.Widget.AppCompatEditText>(Resource.Id.inputField);
							editor.Hint = school.DisplayName;
							editor.Text = school.DisplayName;
							// Selects the whole current name so that typing replaces it.
							editor.SetSelection(0, editor.Text.Length);

							var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
							builder.SetCancelable(false)
								.SetIcon(Resource.Mipmap.Icon)
								.SetTitle(Resource.String.school_name)
								.SetView(dialogView)
								.SetPositiveButton(Resource.String.OK, (sender, args) =>
								{
									var name = editor.Text;
									// An empty or unchanged name closes the dialog without any
									// request; the non-short-circuit | still evaluates both tests.
									if (string.IsNullOrEmpty(name) | (name == school.DisplayName)) return;

									var loading = Snackbar.Make(SchoolProfileOptions, Resource.String.updating_school_name, Snackbar.LengthIndefinite);
									loading.Show();

									_ = Task.Run(async delegate
								   {
									   try
									   {
										   var apiResult = await Main.Client.AccessPointClient.School.SetDisplayNameAsync(school.SchooldID, name).ConfigureAwait(false);
										   // The cached name is changed only after the server
										   // accepts it.
										   school.DisplayName = name;
										   RunOnUiThread(() =>
										   {
											   loading.Dismiss();
											   Snackbar.Make(SchoolProfileOptions, Resource.String.updating_school_name_success, Snackbar.LengthLong).Show();
										   });
									   }
									   catch (AccessPoint.WebAPI.APICommonException exception)
									   {
										   RunOnUiThread(() =>
										   {
											   loading.Dismiss();
											   Snackbar.Make(SchoolProfileOptions, exception.ErrorInfo?.Message, Snackbar.LengthLong).Show();
										   });
									   }
									   catch (Exception exception)
									   {
										   Logger?.Error(exception);
										   RunOnUiThread(() =>
										   {
											   loading.Dismiss();
											   Snackbar.Make(SchoolProfileOptions, Resource.String.network_unavailable, Snackbar.LengthLong).Show();
										   });
									   }
								   });
								})
								.SetNegativeButton(Resource.String.Cancel, (sender, args) => { });

							var dialog = builder.Create();
							// Asks for the soft keyboard to be shown as soon as the dialog opens.
							dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
							dialog.Show();
							editor.RequestFocus();
							break;
						}
				}
			}
			else if(item is PreferenceSwitch)
			{
				if(view is global::Android.Support.V7.Widget.SwitchCompat toggle)
				{
					// Read on the UI thread at click time, before the async call starts.
					var newPolicy = toggle.Checked;

					Task.Run(async() =>
					{
						try
						{
							await Main.Client.AccessPointClient.School.SetEnrollmentPolicyAsync(school.SchooldID, newPolicy).ConfigureAwait(false);
						}
						catch(AccessPoint.WebAPI.APICommonException exception)
						{
							RunOnUiThread(() =>
							{
								// On failure the switch is flipped back, undoing the user's click
								// in the UI.
								toggle.Checked = !toggle.Checked;
								Snackbar.Make(SchoolProfileOptions, exception.ErrorInfo?.Message, Snackbar.LengthLong).Show();
							});
						}
						catch(Exception e)
						{
							Logger?.Error(e);
							RunOnUiThread(() =>
							{
								toggle.Checked = !toggle.Checked;
								Snackbar.Make(SchoolProfileOptions, Resource.String.network_unavailable, Snackbar.LengthLong).Show();
							});
						}
					});
				}
			}
			// Returning false leaves the click unconsumed for both row types.
			return false;
		}

		/// <summary>
		/// Trace: after OnCreate sets initDone to false, the next event sets it to true and
		/// returns. A later user choice clears it, disables the spinner and calls the server. On
		/// success the cached school is replaced and the flag becomes true again. On failure,
		/// SetSelection restores the stored value while the flag is still false, so that restore
		/// event is swallowed and the flag flips back to true.
		/// </summary>
		private void OnVisibilityChanged(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			if (!initDone)
			{
				initDone = true;
				return;
			}
			initDone = false;
			var loading = Snackbar.Make(StoreVisibilitySpinner, Resource.String.updating_view_privilege, Snackbar.LengthIndefinite);
			loading.Show();
			StoreVisibilitySpinner.Enabled = false;

			Task.Run(async delegate ()
			{
				try
				{
					// The spinner position is cast directly to the enum, so the spinner entries
					// must follow the enum order.
					var result = await Main.Client.SetSchoolStoreVisibility(school.SchooldID, (Interfaces.StoreVisibility)e.Position).ConfigureAwait(false);
					school = result;
					RunOnUiThread(() =>
					{
						loading.Dismiss();
						StoreVisibilitySpinner.Enabled = true;
						initDone = true;
					});
				}
				catch (AccessPoint.WebAPI.APICommonException exception)
				{
					RunOnUiThread(() =>
					{
						StoreVisibilitySpinner.SetSelection((int)school.StoreVisibility);
						loading.Dismiss();
						Snackbar.Make(StoreVisibilitySpinner, exception.ErrorInfo.Message, Snackbar.LengthLong).Show();
						StoreVisibilitySpinner.Enabled = true;
					});
				}
				catch (Exception exception)
				{
					Logger?.Error(exception);
					RunOnUiThread(() =>
					{
						StoreVisibilitySpinner.SetSelection((int)school.StoreVisibility);
						loading.Dismiss();
						Snackbar.Make(SchoolProfileOptions, Resource.String.network_unavailable, Snackbar.LengthLong).Show();
						StoreVisibilitySpinner.Enabled = true;
					});
				}
			});
		}

		/// <summary>
		/// Shows a dialog that cannot be dismissed and whose only button closes the activity. Safe
		/// to call from any thread.
		/// </summary>
		void ShowFatalError(string message)
		{
			RunOnUiThread(() =>
			{
				new Android.Support.V7.App.AlertDialog.Builder(this)
					.SetCancelable(false)
					.SetIcon(Resource.Mipmap.Icon)
					.SetTitle(Resource.String.fatal_error)
					.SetMessage(message)
					.SetPositiveButton(Resource.String.confirm, (sender, args) =>
					{
						Finish();
					})
					.Show();
			});
		}

		/// <summary>
		/// Each overload rebuilds the binding before calling the base method. The layout-id
		/// overloads bind against the activity itself, not against a view.
		/// </summary>
		public override void SetContentView(View view)
		{
			__layout_binding = new Binding.edit_school_profile(view, null);
			base.SetContentView(view);
		}

		void SetContentView(View view, Xamarin.Android.Design.OnLayoutItemNotFoundHandler onLayoutItemNotFound)
		{
			__layout_binding = new Binding.edit_school_profile(view, onLayoutItemNotFound);
			base.SetContentView(view);
		}

		public override void SetContentView(View view, ViewGroup.LayoutParams @params)
		{
			__layout_binding = new Binding.edit_school_profile(view, null);
			base.SetContentView(view, @params);
		}

		void SetContentView(View view, ViewGroup.LayoutParams @params, Xamarin.Android.Design.OnLayoutItemNotFoundHandler onLayoutItemNotFound)
		{
			__layout_binding = new Binding.edit_school_profile(view, onLayoutItemNotFound);
			base.SetContentView(view, @params);
		}

		public override void SetContentView(int layoutResID)
		{
			__layout_binding = new Binding.edit_school_profile(this, null);
			base.SetContentView(layoutResID);
		}

		void SetContentView(int layoutResID, Xamarin.Android.Design.OnLayoutItemNotFoundHandler onLayoutItemNotFound)
		{
			__layout_binding = new Binding.edit_school_profile(this, onLayoutItemNotFound);
			base.SetContentView(layoutResID);
		}

		/// <summary>
		/// Null-conditional access makes every view property return null until SetContentView has
		/// run.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView SchoolProfileIcon => __layout_binding?.SchoolProfileIcon;

		public Android.Support.V7.Widget.AppCompatTextView SchoolProfileName => __layout_binding?.SchoolProfileName;

		public Android.Support.V7.Widget.RecyclerView SchoolProfileOptions => __layout_binding?.SchoolProfileOptions;

		public Android.Support.V7.Widget.AppCompatTextView SchoolProfileTips => __layout_binding?.SchoolProfileTips;

		public Android.Support.Constraints.ConstraintLayout SchoolProfileStoreVisibility => __layout_binding?.SchoolProfileStoreVisibility;

		public Android.Support.V7.Widget.AppCompatImageView StoreVisibilityIcon => __layout_binding?.StoreVisibilityIcon;

		public Android.Support.V7.Widget.AppCompatTextView StoreVisibilityTitle => __layout_binding?.StoreVisibilityTitle;

		public Android.Support.V7.Widget.AppCompatSpinner StoreVisibilitySpinner => __layout_binding?.StoreVisibilitySpinner;

		public Android.Support.Constraints.ConstraintLayout SchoolProfileFriendlies => __layout_binding?.SchoolProfileFriendlies;

		public Android.Support.V7.Widget.AppCompatImageView FriendliesIcon => __layout_binding?.FriendliesIcon;

		public Android.Support.V7.Widget.AppCompatTextView FriendliesTitle => __layout_binding?.FriendliesTitle;
	}
}
