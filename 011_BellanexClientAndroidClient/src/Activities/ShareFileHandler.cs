/*
 * Receives an ACTION_SEND share of an image, video or application file, copies the shared content
 * into the app cache, and posts it as a file-bundle message to recipients picked in a
 * conversations/contacts pager. OnCreate checks the intent, the login and the stream URI, then
 * derives a display name and an extension. It then starts a background copy that stores its result
 * in rawMessage, which the done menu action later reads on another background task. Each failed
 * check shows a share-failed toast and finishes. Tab, search and navigation handling follow
 * SelectRecipients, except that the navigation bar is always shown again after search.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using AndroidNetUri = Android.Net.Uri;

using Bellanex.Interfaces;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Fragments;
using Bellanex.Client.AndroidClient.Implementations;
using Bellanex.Client.AndroidClient.Utilities;

using Newtonsoft.Json;

using NLog;

namespace Bellanex.Client.AndroidClient.Activities
{
	[Activity(Name = "com.bellanex.android.ShareFileHandlerActivity", Label = "@string/share_extension", ExcludeFromRecents = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
	[IntentFilter(new string[] { Intent.ActionSend }, Categories = new string[] { Intent.CategoryDefault }, DataMimeTypes = new string[] { "image/*", "video/*", "application/*" })]
	public partial class ShareFileHandler : AbstractRecoverableActivity, IMenuItemOnActionExpandListener
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		// Display name of the shared file, later stored as the UserFile name.
		private string subject;
		private AndroidNetUri file;
		// Set by the background copy in OnCreate; stays null if the copy throws.
		private MessageFileBundle rawMessage;
		private SelectConversations conversations;
		private SelectContacts contacts;
		private BottomNavigationAdapter adapter;
		private IMenuItem previousSelection;
		private IMenuItem search;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.share_link);

			SupportActionBar.SetTitle(Resource.String.share_extension);

			if (OSHelpers.IsSystemVersionAtLeast((int)BuildVersionCodes.Lollipop))
			{
				Window.SetNavigationBarColor(this.ColorFromResource(Resource.Color.material_grey_50));
			}

			// A recreated instance (saved state present) or a missing intent is not resumed; it
			// ends with the share error.
			if (savedInstanceState != null || Intent == null)
			{
				ShowShareError();
				return;
			}

			if (!Main.Client.IsLoginExist())
			{
				Toast.MakeText(this, Resource.String.No_active_account, ToastLength.Long).Show();
				Finish();
				return;
			}

			// Shared content URI from EXTRA_STREAM; file URIs inside the app's data directory are
			// rejected by IsAppPrivateFile.
			file = (AndroidNetUri)Intent.GetParcelableExtra(Intent.ExtraStream);
			if (file == null || IsAppPrivateFile(file))
			{
				ShowShareError();
				return;
			}

			subject = Intent.GetStringExtra(Intent.ExtraSubject);
			// Without a subject, only file URIs can supply a name, taken from the last path
			// segment; any other scheme ends with the error.
			if (string.IsNullOrEmpty(subject))
			{
				if (string.Compare(file.Scheme, "file", StringComparison.OrdinalIgnoreCase) == 0)
				{
					subject = Path.GetFileName(file.Path);
				}
				else
				{
					ShowShareError();
					return;
				}
			}

			(var success, var name) = FileHelpers.ExtractFileName(file.Path, subject);
			// When ExtractFileName fails, runs of invalid file-name characters are stripped from
			// the subject instead; for example, with '/' invalid, 'a//b' becomes 'ab'.
			if (success)
			{
				subject = name;
			}
			else
			{
				var invalid = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
				var regexInvalid = string.Format(CultureInfo.InvariantCulture, "[{0}]+", invalid);
				subject = Regex.Replace(subject, regexInvalid, string.Empty);
			}

			PreviewIcon.SetImageDrawable(this.TintVectorDrawable(Resource.Drawable.ic_outline_insert_drive_file_24px, Resource.Color.material_grey_800));
			PreviewTitle.Text = subject;
			PreviewSummary.Text = file.Path;


			// Extension of the URI path, including its leading dot; a path without one ends the
			// share, although the preview has already been filled.
			var extension = Path.GetExtension(file.Path);
			if (string.IsNullOrEmpty(extension))
			{
				ShowShareError();
				return;
			}

			// The copy runs off the UI thread; only the null-stream error is marshalled back with
			// RunOnUiThread.
			_ = Task.Run(async () =>
			{
				using var inputStream = ContentResolver.OpenInputStream(file);
				if (inputStream != null)
				{
					try
					{
						// The cache file is named from the local time in the form 'yyyyMMdd
						// HHmmss', followed by the extension such as '.pdf'.
						var localPath = Path.Combine(CacheDir.AbsolutePath, $"{DateTime.Now:yyyyMMdd HHmmss}{extension}");
						using (var temp = File.OpenWrite(localPath))
						{
							await inputStream.CopyToAsync(temp).ConfigureAwait(false);
						}

						rawMessage = new MessageFileBundle()
						{
							Files = new List<UserFile>
							{
								new UserFile
								{
									Name = subject,
									Ext = extension,
									Url = localPath
								}
							}
						};
					}
					catch (Exception ex)
					{
						Logger.Error(ex);
					}
				}
				else
				{
					RunOnUiThread(ShowShareError);
				}
			});

			RecipientsNavigation.NavigationItemSelected += OnTabSelected;
			RecipientsPager.PageSelected += OnTabScrolled;

			SetupViewPager();
		}


		private void SetupViewPager()
		{
			// Both fragments are always added, conversations at page 0 and contacts at page 1,
			// matching OnTabSelected.
			adapter = new BottomNavigationAdapter(SupportFragmentManager);
			conversations = new SelectConversations();
			adapter.AddFragment(conversations);

			contacts = new SelectContacts();
			adapter.AddFragment(contacts);

			RecipientsPager.Adapter = adapter;
			RecipientsPager.OffscreenPageLimit = 3;
		}

		private void OnTabScrolled(object sender, ViewPager.PageSelectedEventArgs e)
		{
			search?.CollapseActionView();
			if (previousSelection != null)
			{
				previousSelection.SetChecked(false);
			}
			else
			{
				// Before any page change has been recorded, menu item 0 is unchecked instead of a
				// stored item.
				RecipientsNavigation.Menu.GetItem(0).SetChecked(false);
			}

			var item = RecipientsNavigation.Menu.GetItem(e.Position);
			item.SetChecked(true);
			previousSelection = item;

			InvalidateOptionsMenu();
		}

		private void OnTabSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
		{
			search?.CollapseActionView();

			switch (e.Item.ItemId)
			{
				case Resource.Id.navContacts:
					RecipientsPager.CurrentItem = 1;
					break;
				case Resource.Id.navConversations:
					RecipientsPager.CurrentItem = 0;
					break;
			}

			InvalidateOptionsMenu();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.conversation_search, menu);

			var manager = (SearchManager)GetSystemService(SearchService);
			var searchItem = menu.FindItem(Resource.Id.menu_search);
			if (searchItem?.ActionView is Android.Support.V7.Widget.SearchView searchView)
			{
				search = searchItem;

				searchItem.SetOnActionExpandListener(this);

				searchView.InputType = (int)Android.Text.InputTypes.TextVariationFilter;
				searchView.ImeOptions = (int)ImeFlags.NoFullscreen | (int)ImeAction.Done;
				searchView.QueryHint = GetString(Resource.String.search);
				searchView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));

				// Rebuilt on every tab change through InvalidateOptionsMenu, so search filters the
				// visible tab.
				if (RecipientsNavigation.SelectedItemId == Resource.Id.navContacts)
				{
					searchView.SetOnQueryTextListener(contacts);
				}
				else
				{
					searchView.SetOnQueryTextListener(conversations);
				}
			}

			return true;
		}

		public bool OnMenuItemActionCollapse(IMenuItem item)
		{
			// There is no contacts-only mode here, so collapsing search always shows the
			// navigation bar again.
			RecipientsNavigation.Visibility = ViewStates.Visible;
			return true;
		}

		public bool OnMenuItemActionExpand(IMenuItem item)
		{
			RecipientsNavigation.Visibility = ViewStates.Gone;
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					SetResult(Result.Canceled);
					OnBackPressed();
					return true;
				case Resource.Id.menu_recipients_done:
					// The bundle keeps the local cache path: the client's sending queue uploads the
					// file and sends the stored path in its place. This runs only after the
					// background copy has set rawMessage.
					_ = Task.Run(async () =>
					{
						var recipients = new List<Models.Recipient>();

						// Same pager-order collection as SelectRecipients; the full recipient list
						// is kept for navigation.
						for (var i = 0; i < adapter.Count; i++)
						{
							var fragment = adapter.GetItem(i);
							switch (fragment)
							{
								case SelectContacts contacts:
									var contactResult = contacts.Recipients;
									if (contactResult != null)
									{
										recipients.AddRange(contactResult);
									}
									break;
								case SelectConversations conversations:
									var conversationResult = conversations.Recipients;
									if (conversationResult != null)
									{
										recipients.AddRange(conversationResult);
									}
									break;
							}
						}

						// Drops to false on the first exception, which also stops posting to the
						// remaining recipients.
						var allPosted = true;
						try
						{
							foreach (var recipient in recipients)
							{
								// Each recipient gets the same serialized bundle. The task that
								// PostMessageAsync returns is not awaited, so the catch sees only
								// exceptions thrown before it returns, including those from
								// PreparePostMessage.
								Main.Client.PostMessageAsync(Main.Client.PreparePostMessage(JsonConvert.SerializeObject(rawMessage), recipient.Id, recipient.Type, CompositedMessageType.FileBundle));
							}
						}
						catch (Exception ex)
						{
							Logger.Error(ex);
							allPosted = false;
						}
						
						if (allPosted)
						{
							// A single recipient opens that chat directly. Zero or several
							// recipients return Ok with the list, so an empty selection returns an
							// empty JSON array.
							if (recipients.Count == 1)
							{
								RunOnUiThread(() =>
								{
									var to = recipients[0];
									StartActivity(new Intent(this, typeof(Chat)).PutExtra(Chat.ExtraSessionId, to.Id).PutExtra(Chat.ExtraSessionType, (int)to.Type));
									Finish();
								});
							}
							else
							{
								RunOnUiThread(() =>
								{
									SetResult(Result.Ok, new Intent().PutExtra(SelectRecipients.ResultRecipients, JsonConvert.SerializeObject(recipients)));
									Finish();
								});
							}
						}
						else
						{
							// On failure the toast is shown and the activity stays open.
							RunOnUiThread(() =>
							{
								Toast.MakeText(this, Resource.String.Operation_Failed, ToastLength.Short).Show();
							});
						}
					});

					return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		// Called directly on the UI thread and through RunOnUiThread from the copy task; the
		// activity finishes after the toast.
		private void ShowShareError()
		{
			Toast.MakeText(this, Resource.String.share_failed, ToastLength.Long).Show();
			Finish();
		}

		private bool IsAppPrivateFile(AndroidNetUri uri)
		{
			// Only file URIs are checked; content and other schemes are never treated as private.
			if (string.Compare(uri.Scheme, "file", StringComparison.OrdinalIgnoreCase) != 0)
			{
				return false;
			}

			try
			{
				// Canonical paths resolve '..' and symlinks before the comparison, so
				// '/d/app/../app/x' matches a data directory '/d/app'. The separator suffix stops
				// a sibling such as '/d/app2/x' from matching.
				var path = new Java.IO.File(uri.Path ?? string.Empty).CanonicalPath;
				var dataDir = new Java.IO.File(ApplicationInfo.DataDir).CanonicalPath;
				return string.Equals(path, dataDir, StringComparison.Ordinal)
					|| path.StartsWith(dataDir + Java.IO.File.Separator, StringComparison.Ordinal);
			}
			catch (Java.IO.IOException ex)
			{
				Logger.Error(ex);
				// If canonicalisation fails, the file counts as private and the share is rejected.
				return true;
			}
		}
	}
}
