/*
 * Runs the chat screen for one conversation. The session id and type come from the launching
 * intent, and the screen turns the reply bar's input into outgoing messages. Each message is built
 * by Main.Client.PreparePostMessage and sent by PostMessageAsync; those composed for this session,
 * except announcement posts, are first raised through MessageAdded. The doNotProcessEditing flag
 * works with lastTextChange, mentions and caretIndex to tie the editor's change handlers to the
 * lifecycle: OnPause stores the editor as a draft, and OnResume or the mention-picker result
 * reloads it without the reload counting as typing. Pickers and previews return through
 * OnActivityResult, keyed by the private callback constants; slow work runs in Task.Run and UI
 * updates go back through RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.View.Menu;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Widget;

using FFImageLoading;

using Newtonsoft.Json;

using NLog;

using Plugin.Connectivity;
using Plugin.Media;

using VannikTech.Emojis;
using VannikTech.Emojis.Listeners;

using Bellanex.Client.AndroidClient.Fragments;
using Bellanex.Client.AndroidClient.Models;
using Bellanex.Client.AndroidClient.Spannables;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;

using Result = Android.App.Result;

namespace Bellanex.Client.AndroidClient.Activities
{
	[Android.App.Activity(Name = "com.bellanex.android.ChatActivity", Label = "@string/app_name", ParentActivity = typeof(Dashboard),
		ScreenOrientation = ScreenOrientation.Portrait)]
	[Android.App.MetaData("android.support.PARENT_ACTIVITY", Value = "com.bellanex.android.DashboardActivity")]
	public partial class Chat : AbstractRecoverableActivity, IOnEmojiPopupShownListener, IOnEmojiPopupDismissListener, IOnSoftKeyboardOpenListener, IOnSoftKeyboardCloseListener
	{
		/// <summary>
		/// Edge size passed to DownsampleBitmap for the thumbnail bytes embedded in picture
		/// messages.
		/// </summary>
		private const int ThumbnailSize = 25;
		/// <summary>
		/// Size passed to ImageToJPEG55 when a picture is not sent as the original.
		/// </summary>
		private const int DownsampledSize = 720;
		/// <summary>
		/// Largest file, in bytes, accepted from the gallery pickers; 100,000,000 bytes, so a
		/// 150,000,000-byte video gets the "file too large" dialog instead of a preview.
		/// </summary>
		private const int MaxFileUploadSize = 100000000;
		/// <summary>
		/// JPEG quality used when compressing the thumbnail.
		/// </summary>
		private const int JPEGQuality = 55;

		/// <summary>
		/// Intent extra keys. ExtraSessionId is also read from the announcement editor's result,
		/// where it holds the announcement id.
		/// </summary>
		public const string ExtraSessionId = "ID";
		public const string ExtraSessionType = "Type";
		public const string ExtraVoucherId = "Voucher";
		public const string ExtraAnnouncement = "Announcement";
		public const string ExtraPresetReply = "Reply";
		public const string ExtraSenderVisibility = "ShowSender";

		/// <summary>
		/// Request codes passed to StartActivityForResult and matched in OnActivityResult; each
		/// must stay distinct.
		/// </summary>
		private const int ClearHistoryCallback = 0;
		private const int ForwardMessageCallback = 1;
		private const int RichTextEditorCallback = 2;
		private const int CameraCallback = 5;
		private const int FilePickerCallback = 6;
		private const int PostAnnouncementCallback = 7;
		private const int MentionUserCallback = 8;
		private const int UploadPhotoCallback = 10;
		private const int UploadVideoCallback = 11;

		static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Binding for the reply bar; every editor and button handler below goes through it.
		/// </summary>
		private Binding.reply_bar replyBar;
		/// <summary>
		/// Backing field for CanViewProfile; OnResume recomputes it for group chats, and
		/// ShowUserProfile checks it.
		/// </summary>
		private bool canViewProfile = true;

		public long SessionId
		{
			get;
			private set;
		}

		public UidType SessionType
		{
			get;
			private set;
		}

		/// <summary>
		/// -1 when neither the intent nor the cached user supplies one; every post except
		/// ResendMessage maps -1 to 0.
		/// </summary>
		public long SessionVoucher
		{
			get;
			private set;
		}

		/// <summary>
		/// Whether sender names are shown, taken from the group's ShowFrom preference in OnResume;
		/// changes are announced through NamesVisibilityChanged.
		/// </summary>
		public bool ShowSender
		{
			get;
			private set;
		}

		/// <summary>
		/// Announcement tied to this chat, found only for group chats by RetrieveAnnouncement; null
		/// means no announcement board and hides the display_announcement menu item.
		/// </summary>
		public ZhihuiInfo Announcement
		{
			get;
			private set;
		}

		/// <summary>
		/// Built in OnCreate on the root layout and bound to the reply editor.
		/// </summary>
		private EmojiPopup emojiKeyboard = null;
		/// <summary>
		/// Serialized message waiting for the recipient picker; set by ForwardMessage and cleared
		/// by BatchForwardMessages.
		/// </summary>
		private string pendingMessage = null;
		private CompositedMessageType pendingMessageType = CompositedMessageType.PlainText;
		/// <summary>
		/// Number of ClickableUserSpan mentions currently in the editor; above zero, the text is
		/// saved and sent as PlainTextWithAt JSON instead of plain text.
		/// </summary>
		private int mentions = 0;
		/// <summary>
		/// Editor caret saved in OnPause and put back after the draft is reloaded.
		/// </summary>
		private int caretIndex = 0;
		/// <summary>
		/// While true, AfterEditorTextChanged skips span cleanup and '@' detection and OnResume
		/// skips restoring the draft, so edits made by code are not treated as typing.
		/// </summary>
		private bool doNotProcessEditing = false;
		/// <summary>
		/// Range of the latest edit, stored by the TextChanged handler so the AfterTextChanged
		/// handler knows where text was inserted.
		/// </summary>
		private TextChangedEventArgs lastTextChange = null;

		/// <summary>
		/// Raised with each message prepared for this session before it is posted.
		/// </summary>
		public event EventHandler<SQLiteChatMessage> MessageAdded;
		/// <summary>
		/// Raised from OnResume with the new ShowSender value, only when it differs from the value
		/// before the resume.
		/// </summary>
		public event EventHandler<bool> NamesVisibilityChanged;

		/// <summary>
		/// Session data must be read before the reply bar and announcement board are set up,
		/// because both depend on SessionId, SessionType and Announcement.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.Chat);
			UIHelpers.EnableNavigableActionBar(SupportActionBar);
			
			replyBar = new Binding.reply_bar(this, null);

			// Reports an unrecoverable error when the intent lacks a valid id and type.
			RetrieveSession();

			// For one-to-one sessions with ids at or below 99999, the post-announcement button is
			// greyed out and disabled.
			if (SessionType == UidType.User && SessionId <= 99999)
			{
				replyBar.ReplyPostAnnouncement.SetTextColor(UIHelpers.ColorFromResource(this, Resource.Color.disabled));
				replyBar.ReplyPostAnnouncement.Enabled = false;
			}

			// Announcement is set only for group chats, so only they start with the board or its
			// preview shown.
			if (Announcement != null)
			{
				ToggleAnnouncementBoard(this, EventArgs.Empty);
			}

			replyBar.ReplyEditor.BeforeTextChanged += BeforeEditorTextChanged;
			replyBar.ReplyEditor.TextChanged += OnEditorTextChanged;
			replyBar.ReplyEditor.AfterTextChanged += AfterEditorTextChanged;
			replyBar.ReplyPostAnnouncement.Click += ShowAnnouncementEditor;
			replyBar.ReplyVoice.Click += ShowRecorder;
			replyBar.ReplySend.Click += SendMessageWithText;
			replyBar.ReplyAttachment.Click += OnActionButtonClicked;
			replyBar.ReplyEmoji.Click += OnKeyboardClicked;

			// The emoji popup reports showing, dismissal and soft keyboard changes back to this
			// activity, which swaps the reply bar icons.
			emojiKeyboard = EmojiPopup.Builder.FromRootView(ChatLayout)
				.SetOnEmojiPopupShownListener(this)
				.SetOnEmojiPopupDismissListener(this)
				.SetOnSoftKeyboardOpenListener(this)
				.SetOnSoftKeyboardCloseListener(this).Build(replyBar.ReplyEditor);

			// Unsubscribed in OnDestroy; the handler deletes local files after image uploads.
			Main.Client.NewEvent += OnUpdateSession;
			Main.Client.SessionBeenRead(SessionId, (HomeItemType)SessionType);

			// Puts the caret at the end of whatever text the editor holds at creation.
			replyBar.ReplyEditor.SetSelection(replyBar.ReplyEditor.TextFormatted.Length());
			SupportFragmentManager.BeginTransaction().Replace(Resource.Id.chat_messages, new Messages()).Commit();
			BadgeHelpers.ClearBadge(this);
		}

		/// <summary>
		/// Detaches from the client event so the destroyed activity is no longer called.
		/// </summary>
		protected override void OnDestroy()
		{
			Main.Client.NewEvent -= OnUpdateSession;
			base.OnDestroy();
		}

		/// <summary>
		/// Group state is read from the local cache on every resume, so a status change made while
		/// another screen was open shows here on return.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();

			// Kept so that NamesVisibilityChanged fires only on a real change.
			var previousVisibility = ShowSender;

			if (SessionType == UidType.GroupChat)
			{
				var chatGroupInfo = Main.Client.GetChatGroupInfoFromLocalCache(SessionId);
				
				if (chatGroupInfo != null)
				{
					var preferences = Main.Client.GetSessionPreferences(UidType.GroupChat, SessionId);
					// A missing preference counts as hiding sender names.
					ShowSender = preferences?.ShowFrom ?? false;

					var isAdmin = Main.Client.GetGroupMemberInfo(SessionId, Main.Client.Uid)?.IsAdmin ?? false;

					// A group whose status is not OK hides the reply bar and shows the bad-group
					// note; a restricted group hides the bar only for non-admins; otherwise the
					// bar is shown and the note removed.
					if (chatGroupInfo.Status != ChatGroupStatus.OK)
					{
						ChatReplyBar.Visibility = Android.Views.ViewStates.Invisible;
						ChatBlockedNote.SetText(Resource.String.bad_chat_group_note);
						ChatBlockedNote.Visibility = Android.Views.ViewStates.Visible;
					}
					else if (chatGroupInfo.IsMessagingRestricted && !isAdmin)
					{
						ChatReplyBar.Visibility = Android.Views.ViewStates.Invisible;
						ChatBlockedNote.Visibility = Android.Views.ViewStates.Visible;
					}
					else
					{
						ChatReplyBar.Visibility = Android.Views.ViewStates.Visible;
						ChatBlockedNote.Visibility = Android.Views.ViewStates.Gone;
					}

					// Profiles can be opened from a group unless friending is restricted, and
					// admins can always open them.
					CanViewProfile = !chatGroupInfo.IsFriendingRestricted || isAdmin;
				}
			}

			if (previousVisibility != ShowSender)
			{
				NamesVisibilityChanged?.Invoke(this, ShowSender);
			}

			// When the flag is already set, the editor's text came from a result just handled
			// (mention picker or rich-text editor), and restoring the draft would overwrite it.
			// Otherwise the flag is raised so the reload does not trigger mention detection.
			if (!doNotProcessEditing)
			{
				doNotProcessEditing = true;
				RestoreDraft();
				replyBar.ReplyEditor.SetSelection(caretIndex);
			}

			// Always cleared on leaving, so typing after the resume is processed normally.
			doNotProcessEditing = false;
		}

		/// <summary>
		/// Saves the current editor contents as the session draft; RestoreDraft reads it back and
		/// then empties it.
		/// </summary>
		protected override void OnPause()
		{
			UIHelpers.HideKeyboard(this);

			// Recorded before saving so OnResume or the mention result can put the caret back.
			caretIndex = replyBar.ReplyEditor.SelectionStart;
			var savedDoNotProcessEditing = doNotProcessEditing;

			// Raised while the draft is read and written, so mention handling is skipped if the
			// editor's change handler runs meanwhile; afterwards the caller's value is put back.
			doNotProcessEditing = true;

			// Text without mentions is saved as is; text with mentions is saved as serialized
			// PlainTextWithAt so the mentioned users survive the round trip.
			if (mentions == 0)
			{
				Main.Client.SaveDraft(
					SessionId, SessionType, replyBar.ReplyEditor.Text, CompositedMessageType.PlainText
				);
			}
			else
			{
				Main.Client.SaveDraft(
					SessionId, SessionType,
					JsonConvert.SerializeObject(
						replyBar.ReplyEditor.EditableText.GetMessage(SessionId)
					),
					CompositedMessageType.PlainTextWithAt
				);
			}

			doNotProcessEditing = savedDoNotProcessEditing;
			base.OnPause();
		}

		/// <summary>
		/// The emoji button dismisses the popup and gives focus back to the editor if it is
		/// showing, and toggles it otherwise.
		/// </summary>
		private void OnKeyboardClicked(object sender, EventArgs e)
		{
			if (emojiKeyboard.IsShowing)
			{
				emojiKeyboard.Dismiss();
				replyBar.ReplyEditor.RequestFocus();
			}
			else
			{
				emojiKeyboard.Toggle();
			}
		}

		private void BeforeEditorTextChanged(object sender, TextChangedEventArgs args)
		{
		}

		/// <summary>
		/// Only records the edit; the work is done in AfterEditorTextChanged, when the editable
		/// holds the new text.
		/// </summary>
		private void OnEditorTextChanged(object sender, TextChangedEventArgs args)
		{
			lastTextChange = args;
		}

		/// <summary>
		/// Handles typed edits in two steps: mention spans touched by the edit are dropped, then a
		/// lone '@' may open the member picker. The send and attachment buttons are swapped on
		/// every change, including changes made by code.
		/// </summary>
		private void AfterEditorTextChanged(object sender, AfterTextChangedEventArgs args)
		{
			if (!doNotProcessEditing)
			{
				// Any mention span overlapping the inserted range is removed and uncounted, so
				// editing inside "@Name" turns it back into plain text.
				var overlappingMentionSpans = args.Editable.GetSpans(lastTextChange.Start, lastTextChange.Start + lastTextChange.AfterCount, Java.Lang.Class.FromType(typeof(ClickableUserSpan)));

				foreach (var span in overlappingMentionSpans)
				{
					args.Editable.RemoveSpan(span);
					mentions--;
				}

				// Raised before the '@' check; if the picker opens, the method returns with the
				// flag still raised, so the pause that follows does not reprocess edits and the
				// next OnResume does not reload the draft over the picker result.
				doNotProcessEditing = true;

				// Only a single typed character counts: nothing replaced, one inserted, and that
				// character is '@'. A paste containing '@' does not open the picker.
				if (lastTextChange.BeforeCount == 0 && lastTextChange.AfterCount == 1 && args.Editable.CharAt(lastTextChange.Start) == '@')
				{
					var openMentionPicker = SessionType == UidType.GroupChat;

					// An '@' right after a letter, or after a digit that byte.TryParse accepts
					// such as '7', is treated as part of a word like "name@host" and leaves the
					// picker closed.
					if (lastTextChange.Start >= 1)
					{
						var precedingChar = args.Editable.CharAt(lastTextChange.Start - 1);

						if (Char.IsUpper(precedingChar) || Char.IsLower(precedingChar) || (Char.IsNumber(precedingChar) && byte.TryParse(precedingChar.ToString(), out _)))
						{
							openMentionPicker = false;
						}
					}

					// The typed '@' is removed before the picker opens; MentionGroupMember puts it
					// back if no picker is shown.
					if (openMentionPicker)
					{
						args.Editable.Delete(lastTextChange.Start, lastTextChange.Start + 1);
						MentionGroupMember();
						return;
					}
				}

				// Reached only when no picker opened, so later typing is processed again.
				doNotProcessEditing = false;
			}

			// Empty editor: attachment button shown and send hidden; any text reverses this.
			if (replyBar.ReplyEditor.TextFormatted.Length() == 0)
			{
				replyBar.ReplyAttachment.Visibility = Android.Views.ViewStates.Visible;
				replyBar.ReplySend.Visibility = Android.Views.ViewStates.Invisible;
			}
			else
			{
				replyBar.ReplyAttachment.Visibility = Android.Views.ViewStates.Invisible;
				replyBar.ReplySend.Visibility = Android.Views.ViewStates.Visible;
			}
		}

		/// <summary>
		/// Opens the user's profile on the UI thread unless CanViewProfile is false;
		/// "CurrentSession" is false because the user is not this chat's own session.
		/// </summary>
		public void ShowUserProfile(long userId)
		{
			if (!canViewProfile)
			{
				return;
			}

			RunOnUiThread(() => StartActivity(new Intent(this, typeof(UserInfo)).PutExtra(ExtraSessionId, userId).PutExtra("CurrentSession", false)));
		}

		public bool CanViewProfile
		{
			get
			{
				return canViewProfile;
			}
			private set
			{
				canViewProfile = value;
			}
		}

		/// <summary>
		/// Moves the saved draft into the editor and then empties the stored draft, so a draft is
		/// applied once; OnPause writes a new one. Callers raise doNotProcessEditing first, because
		/// setting the text fires the editor handlers.
		/// </summary>
		private void RestoreDraft()
		{
			var draft = Main.Client.LoadDraft(SessionId, SessionType, out var type);

			// With no stored draft, an empty plain-text draft is written and the editor is left
			// unchanged.
			if (draft == null)
			{
				Main.Client.SaveDraft(SessionId, SessionType, string.Empty, CompositedMessageType.PlainText);
				return;
			}

			// Plain drafts are set as text. Mention drafts are rebuilt as spans, and mentions is
			// set from them; if the JSON deserializes to null, the raw string is shown instead.
			switch (type)
			{
				case CompositedMessageType.PlainText:
					replyBar.ReplyEditor.Text = draft;
					break;

				case CompositedMessageType.PlainTextWithAt:

					var obj = JsonConvert.DeserializeObject<MessagePlainTextWithAt>(draft);

					if (obj != null)
					{
						replyBar.ReplyEditor.TextFormatted = SpanHelpers.GetSpannable(obj, SessionId, out mentions);
					}
					else
					{
						replyBar.ReplyEditor.Text = draft;
					}
					break;
			}

			Main.Client.SaveDraft(SessionId, SessionType, string.Empty, CompositedMessageType.PlainText);
		}

		/// <summary>
		/// Builds the attachment popup. Each item either starts a picker or preview activity with a
		/// request code, or sends directly.
		/// </summary>
		private void OnActionButtonClicked(object sender, EventArgs e)
		{
			Android.Support.V7.Widget.PopupMenu menu = new Android.Support.V7.Widget.PopupMenu(this, replyBar.ReplyAttachment);

			menu.MenuInflater.Inflate(Resource.Menu.chat_attachments, menu.Menu);

			// The announcement item is hidden for session ids at or below 99999 and when this chat
			// already has an announcement.
			if (SessionId <= 99999 || Announcement != null)
			{
				menu.Menu.FindItem(Resource.Id.announcement).SetVisible(false);
			}

			menu.MenuItemClick += (o, args) =>
			{
				switch (args.Item.ItemId)
				{
					case Resource.Id.photo_from_camera:
						StartActivityForResult(new Intent(this, typeof(ScratchPad)).PutExtra("Mode", (int)ScratchPadModes.Camera), CameraCallback);
						return;

					case Resource.Id.photo_from_gallery:
						// The storage permission is checked only on API 23 and later; below that
						// the pick goes ahead, and a refusal shows the storage warning instead.
						if (!OSHelpers.IsSystemVersionAtLeast(23) ||
						    ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) == Permission.Granted)
						{
							// The media picker is awaited off the UI thread; a cancelled pick
							// gives no path and ends silently. File checks and dialogs then run
							// back on the UI thread.
							Task.Run(async () =>
							{
								Plugin.Media.Abstractions.MediaFile media = await CrossMedia.Current.PickPhotoAsync();

								if (string.IsNullOrEmpty(media?.Path))
								{
									return;
								}

								RunOnUiThread(() =>
								{
									FileInfo file = new FileInfo(media.Path);

									// A file over MaxFileUploadSize is refused with a dialog and
									// nothing is sent.
									if (file.Length > MaxFileUploadSize)
									{
										new AlertDialog.Builder(this).SetIcon(Resource.Drawable.ic_launcher).SetTitle(Resource.String.file_too_large_title)
											.SetMessage(Resource.String.file_too_large_message).SetPositiveButton(Resource.String.acknowledge, (obj, arg) => { }).Show();
										return;
									}

									// PNG and JPG files, in any letter case, go to the photo
									// preview; other picked files are sent as plain file
									// attachments.
									if (string.Compare(file.Extension, ".png", StringComparison.OrdinalIgnoreCase) == 0 ||
										string.Compare(file.Extension, ".jpg", StringComparison.OrdinalIgnoreCase) == 0)
									{
										StartActivityForResult(new Intent(this, typeof(PreviewPhoto)).PutExtra("FilePath", media.Path), UploadPhotoCallback);
									}
									else
									{
										SendMessageWithFile(media.Path);
									}
								});
							});
						}
						else
						{
							UIHelpers.ShowStorageAccessWarning(this);
						}
						return;

					case Resource.Id.video_from_gallery:
						if (!OSHelpers.IsSystemVersionAtLeast(23) ||
						    ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) == Permission.Granted)
						{
							Task.Run(async () =>
							{
								Plugin.Media.Abstractions.MediaFile media = await CrossMedia.Current.PickVideoAsync();

								if (string.IsNullOrEmpty(media?.Path))
								{
									return;
								}

								RunOnUiThread(() =>
								{
									FileInfo file = new FileInfo(media.Path);

									if (file.Length > MaxFileUploadSize)
									{
										new AlertDialog.Builder(this).SetIcon(Resource.Drawable.ic_launcher).SetTitle(Resource.String.file_too_large_title)
											.SetMessage(Resource.String.file_too_large_message).SetPositiveButton(Resource.String.acknowledge, (obj, arg) => { }).Show();
										return;
									}

									// MP4 videos go to the video preview, and any other picked
									// video is sent as a file.
									if (string.Compare(file.Extension, ".mp4", StringComparison.OrdinalIgnoreCase) == 0)
									{
										StartActivityForResult(new Intent(this, typeof(PreviewVideo)).PutExtra("FilePath", media.Path), UploadVideoCallback);
									}
									else
									{
										SendMessageWithFile(media.Path);
									}
								});
							});
						}
						else
						{
							UIHelpers.ShowStorageAccessWarning(this);
						}
						return;

					case Resource.Id.announcement:
						ShowAnnouncementEditor(this, EventArgs.Empty);
						return;

					case Resource.Id.rich_text:
						StartActivityForResult(new Intent(this, typeof(TextEditor)).PutExtra(TextEditor.ExtraSource, replyBar.ReplyEditor.Text), RichTextEditorCallback);
						return;

					case Resource.Id.file:
						if (!OSHelpers.IsSystemVersionAtLeast(23) ||
						    ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) == Permission.Granted)
						{
							UIHelpers.ShowFilePicker(this, FilePickerCallback, ".*");
						}
						else
						{
							UIHelpers.ShowStorageAccessWarning(this);
						}
						return;
				}
			};

			// MenuPopupHelper is used so the items are shown with their icons.
			if (menu.Menu.Size() != 0)
			{
				MenuPopupHelper helper = new MenuPopupHelper(this, (MenuBuilder)menu.Menu, replyBar.ReplyAttachment);
				helper.SetForceShowIcon(true);
				helper.Show();
			}
		}

		/// <summary>
		/// Looks for the chat's announcement in three places in turn: the local cache by chat id,
		/// the cache by an announcement id in the intent, and an announcement serialized as JSON in
		/// the intent. The first hit is kept.
		/// </summary>
		private void RetrieveAnnouncement()
		{
			var info = Main.Client.GetAnnouncementByChatId(SessionId);

			if (info != null)
			{
				Announcement = info;
				return;
			}

			// The same extra key is read as a long here and as a string below; -1 is passed when
			// no id is present.
			var announcementId = Intent.GetLongExtra(ExtraAnnouncement, -1);
			info = Main.Client.GetAnnouncementById(announcementId);

			if (info != null)
			{
				Announcement = info;
				return;
			}

			var jsonAnnouncement = Intent.GetStringExtra(ExtraAnnouncement);

			if (jsonAnnouncement != null)
			{
				var preset = JsonConvert.DeserializeObject<ZhihuiInfo>(jsonAnnouncement);

				if (preset != null)
				{
					Announcement = preset;
					return;
				}
			}

			// When none of the sources gives an announcement, the extra is removed from the intent
			// and Announcement remains unset.
			if (Intent.HasExtra(ExtraAnnouncement))
			{
				Intent.RemoveExtra(ExtraAnnouncement);
			}
		}

		private void ShowAnnouncementEditor(object sender, EventArgs e)
		{
			StartActivityForResult(new Intent(this, typeof(CreateAnnouncement)).PutExtra(ExtraSessionId, SessionId).PutExtra(ExtraSessionType, (int)SessionType), PostAnnouncementCallback);
		}

		/// <summary>
		/// Reads and checks the session from the intent, sets the action bar title and resolves
		/// routing. Any failure, or an id or type that is not usable, ends in
		/// ReportUnrecoverableError.
		/// </summary>
		private void RetrieveSession()
		{
			try
			{
				// The voucher is optional; -1 marks its absence.
				SessionVoucher = Intent.GetLongExtra(ExtraVoucherId, -1L);

				var sessionId = Intent.GetLongExtra(ExtraSessionId, -1L);

				// The id must be positive and the type must fit in a byte, 0 to 255; otherwise the
				// code falls through to the error report below.
				if (sessionId > 0L)
				{
					var sessionTypeValue = Intent.GetIntExtra(ExtraSessionType, -1);

					if (sessionTypeValue >= 0 && sessionTypeValue <= 0xFF)
					{
						SessionId = sessionId;
						SessionType = (UidType)(byte)sessionTypeValue;

						switch (SessionType)
						{
							case UidType.User:
								var userInfo = Main.Client.GetUserInfoFromLocalCache(SessionId);

								if (userInfo != null)
								{
									SupportActionBar.Title = Main.Client.GetUserDisplayName(userInfo.Uid);

									// A voucher from the intent is recorded on a user who has no
									// routing yet. In every other case the user's own RouteBy
									// replaces the intent value, so a user already routed keeps
									// the existing route.
									if (SessionVoucher > 0L && userInfo.RouteBy == 0L)
									{
										Main.Client.AddRoutingOnTeacher(userInfo, SessionVoucher);
									}
									else
									{
										// For a user without a cache entry, the title becomes the
										// new-message string and the intent voucher stays as it
										// is.
										SessionVoucher = userInfo.RouteBy;
									}
								}
								else
								{
									SupportActionBar.Title = GetString(Resource.String.new_message);
								}

								return;

							case UidType.GroupChat:
								var chatGroup = Main.Client.GetChatGroupInfoFromLocalCache(SessionId);

								if (chatGroup != null)
								{
									SupportActionBar.Title = chatGroup.OriginalName;

									if (chatGroup.Status == ChatGroupStatus.Removed)
									{
										SupportActionBar.Title += GetString(Resource.String.archived);
									}
									else
									{
										// For an active group linked to a school, that school's
										// teachers are fetched in the background and cached with
										// RouteBy set to the school id; failures are only logged,
										// and the screen does not wait for them.
										var groupSchoolId = chatGroup.School_ID;

										if (groupSchoolId.HasValue)
										{
											var schoolId = groupSchoolId.GetValueOrDefault();
											Task.Run(async () =>
											{
												try
												{
													var teachers = await Main.Client.AccessPointClient.School.GetTeachersAsync(schoolId).ConfigureAwait(false);

													// Each teacher reuses the cached user when one
													// exists and is otherwise built from the web
													// response; either way RouteBy becomes the school
													// id.
													Parallel.ForEach(teachers.Result, teacher =>
													{
														var user = Main.Client.GetUserInfoFromLocalCache(teacher.Uid) ?? Bellanex.ChatClient.VM.UserInfo.FromWebResponse(teacher, schoolId);
														user.RouteBy = schoolId;
														Main.Client.UpdateUserCache(user);
													});
												}
												catch (Exception e)
												{
													Logger?.Error(e);
												}
											});
										}
									}
								}
								else
								{
									SupportActionBar.Title = GetString(Resource.String.new_group);
								}

								// Only group chats look up an announcement.
								RetrieveAnnouncement();
								return;

							default:
								return;
						}
					}
				}

				// Reached when the id is missing or not positive, or the type is out of range.
				// Session types other than user and group chat return without an error.
				UIHelpers.ReportUnrecoverableError(this, "Chat Activity called with no session UID or type.");
			}
			catch (Exception e)
			{
				Logger?.Error(e);
				UIHelpers.ReportUnrecoverableError(this, "Chat Activity called with no session UID or type.");
			}
		}

		/// <summary>
		/// Shows the announcement in the form its Expand value asks for: 0 gives the compact
		/// preview titled with the announcement, and 1 gives the full board titled with the generic
		/// announcement string. Other values change no fragment. The options menu is always
		/// rebuilt, since its items depend on Expand.
		/// </summary>
		private void ToggleAnnouncementBoard(object sender, EventArgs args)
		{
			if (Announcement.Expand == 0)
			{
				var fragment = new AnnouncementBoardPreview();

				RunOnUiThread(() =>
				{
					SupportFragmentManager.BeginTransaction().SetTransition(FragmentTransaction.TransitFragmentClose).Replace(Resource.Id.chat_announcement, fragment).CommitNow();
					SupportActionBar.Title = Announcement.Title;
				});
			}
			else if (Announcement.Expand == 1)
			{
				// The full board's OnCollapse event calls back into this method, which then picks
				// the fragment from the current Expand value.
				var fragment = new AnnouncementBoard();
				fragment.OnCollapse += ToggleAnnouncementBoard;

				RunOnUiThread(() =>
				{
					SupportFragmentManager.BeginTransaction().SetTransition(FragmentTransaction.TransitFragmentOpen).Replace(Resource.Id.chat_announcement, fragment).CommitNow();
					SupportActionBar.Title = GetString(Resource.String.chat_announcement);
				});
			}

			InvalidateOptionsMenu();
		}

		/// <summary>
		/// Sends the editor's text on a background thread; an empty or whitespace-only editor shows
		/// a hint error on the field and sends nothing.
		/// </summary>
		private void SendMessageWithText(object sender, EventArgs e)
		{
			if (string.IsNullOrWhiteSpace(replyBar.ReplyEditor.Text))
			{
				replyBar.ReplyEditor.Error = GetString(Resource.String.type_message_hint);
				return;
			}

			var messageType = CompositedMessageType.PlainText;
			var editor = replyBar.ReplyEditor;
			string content;

			// With mentions, the spans are serialized as PlainTextWithAt JSON, with editing
			// suppressed while the text is read; without mentions, the trimmed text is sent as
			// plain text.
			if (mentions > 0)
			{
				doNotProcessEditing = true;
				content = JsonConvert.SerializeObject(replyBar.ReplyEditor.EditableText.GetMessage(SessionId));
				doNotProcessEditing = false;
				messageType = CompositedMessageType.PlainTextWithAt;
			}
			else
			{
				content = editor.Text.Trim();
			}

			// The draft is emptied before posting, so a pause during sending does not bring the
			// sent text back.
			Task.Run(() =>
			{
				try
				{
					Main.Client.SaveDraft(
						SessionId, SessionType, string.Empty, CompositedMessageType.PlainText
					);

					var sentMessage = Main.Client.PreparePostMessage(content, SessionId, SessionType, messageType);

					// Listeners receive the prepared message before it is posted; a voucher of -1
					// is sent as 0.
					MessageAdded?.Invoke(this, sentMessage);

					Main.Client.PostMessageAsync(sentMessage, SessionVoucher == -1L ? 0L : SessionVoucher, MessagingOption.Normal, null);

					RunOnUiThread(() =>
					{
						replyBar.ReplyEditor.EditableText.Clear();
						// The editor is cleared on the UI thread, and the mention count is reset
						// to match the now empty text.
						mentions = 0;
					});
				}
				catch (ChatClientException exception)
				{
					RunOnUiThread(() => Snackbar.Make(ChatMessages, exception.Message, Snackbar.LengthLong).Show());
				}
				catch (Exception exception)
				{
					Logger?.Error(exception);
					RunOnUiThread(() => Snackbar.Make(ChatMessages, Resource.String.message_not_sent, Snackbar.LengthLong).Show());
				}
			});
		}

		/// <summary>
		/// Opens the member picker, or puts the removed '@' back when nobody can be picked.
		/// </summary>
		private void MentionGroupMember()
		{
			// Mentions exist only in group chats, and the caller opens the picker only there.
			if (SessionType != UidType.GroupChat)
			{
				return;
			}

			doNotProcessEditing = true;
			var members = Main.Client.GetGroupMembersInfo(SessionId);

			// More than one member is needed to open the picker. The list offered excludes the
			// current user and ids at or below 99999, and is passed as JSON; the choice comes back
			// as MentionUserCallback.
			if (members.Count > 1)
			{
				var recipients = members
					.Where(x => x.Uid != Main.Client.Uid && x.Uid > 99999L)
					.Select(x => new Recipient(x))
					.ToList();

				StartActivityForResult(new Intent(this, typeof(SelectGroupMember)).PutExtra("Members", JsonConvert.SerializeObject(recipients)), MentionUserCallback);
			}
			else
			{
				// No picker opens, so the '@' removed by the caller is put back where it was typed.
				replyBar.ReplyEditor.EditableText.Insert(lastTextChange.Start, "@");
				doNotProcessEditing = false;
				Snackbar.Make(ChatMessages, Resource.String.no_eligible_users, Snackbar.LengthLong).Show();
			}
		}

		/// <summary>
		/// Opens the voice recorder dialog unless one tagged "Recorder" is already showing, so
		/// repeated taps open only one.
		/// </summary>
		private void ShowRecorder(object sender, EventArgs e)
		{
			if (SupportFragmentManager.FindFragmentByTag("Recorder") == null)
			{
				new VoiceRecorder().Show(SupportFragmentManager, "Recorder");
			}
		}

		/// <summary>
		/// The profile item is hidden for group chats that are missing from the cache or not OK,
		/// and whenever an announcement exists. The display-announcement item shows only when an
		/// announcement exists and the full board is not open.
		/// </summary>
		public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.chat_actions, menu);

			if (SessionType == UidType.GroupChat)
			{
				var groupInfo = Main.Client.GetChatGroupInfoFromLocalCache(SessionId);

				if (groupInfo == null || groupInfo.Status != ChatGroupStatus.OK)
				{
					menu.FindItem(Resource.Id.chat_session_profile).SetVisible(false);
				}
			}

			// ToggleAnnouncementBoard calls InvalidateOptionsMenu, so these checks are run again
			// each time Expand changes.
			if (Announcement == null)
			{
				menu.FindItem(Resource.Id.display_announcement).SetVisible(false);
			}
			else
			{
				menu.FindItem(Resource.Id.chat_session_profile).SetVisible(false);

				if (Announcement.Expand == 1)
				{
					menu.FindItem(Resource.Id.display_announcement).SetVisible(false);
				}
			}

			return true;
		}

		/// <summary>
		/// Profile screens are opened with ClearHistoryCallback; an OK result from them closes this
		/// chat in OnActivityResult.
		/// </summary>
		public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.chat_session_profile:
					switch (SessionType)
					{
						case UidType.User:
							StartActivityForResult(new Intent(this, typeof(UserInfo)).PutExtra(ExtraSessionId, SessionId).PutExtra("CurrentSession", true), ClearHistoryCallback);
							break;

						case UidType.GroupChat:
							StartActivityForResult(new Intent(this, typeof(GroupInfo)).PutExtra(ExtraSessionId, SessionId), ClearHistoryCallback);
							break;
					}
					return true;

				case Resource.Id.display_announcement:
					// Expand is set and stored with the client before the toggle, because
					// ToggleAnnouncementBoard chooses the fragment from this value.
					Announcement.Expand = 1;
					Main.Client.ToggleAnnouncementVisibility(Announcement.ZhihuiID, true);
					ToggleAnnouncementBoard(this, EventArgs.Empty);
					return true;

				case Resource.Id.chat_search:
					this.StartActivity(new Intent(this, typeof(SearchInMessages)).PutExtra("ConversationId", SessionId).PutExtra("ConversationType", (int)SessionType));
					return true;

				default:
					return base.OnOptionsItemSelected(item);
			}
		}

		/// <summary>
		/// A video that HasH265 reports as H.265 gets a dialog offering to transcode it through the
		/// Transcoder dialog or to send it unchanged; other videos are sent at once on a background
		/// thread.
		/// </summary>
		private void PrepareSendVideo(string path)
		{
			if (path.HasH265())
			{
				new AlertDialog.Builder(this).SetCancelable(false).SetIcon(Resource.Drawable.ic_launcher)
					.SetTitle(Resource.String.send_mp4_alert).SetMessage(Resource.String.send_mp4_message)
					.SetPositiveButton(Resource.String.transcode_h264, delegate
					{
						RunOnUiThread(() =>
						{
							new Transcoder
							{
								VideoPath = path
							}.Show(SupportFragmentManager, "Transcoder");
						});
					}).SetNeutralButton(Resource.String.revert_upload, (sender, args) => SendMessageWithVideo(path)).Show();
			}
			else
			{
				Task.Run(() => SendMessageWithVideo(path));
			}
		}

		/// <summary>
		/// Handles every request code started here. Cases that consume the result return, and the
		/// rest fall through to the base handler. Most handlers require Result.Ok plus a non-null
		/// extra, and otherwise do nothing.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			switch (requestCode)
			{
				case ForwardMessageCallback:
					if (resultCode == Result.Ok)
					{
						// The recipients come back as JSON. Forwarding runs in the background,
						// while the snackbar reports the count right away, before any post
						// completes.
						if (data?.HasExtra("Recipients") ?? false)
						{
							var recipients = JsonConvert.DeserializeObject<List<Recipient>>(data.GetStringExtra("Recipients"));

							Task.Run(() => BatchForwardMessages(recipients));
							Snackbar.Make(ChatMessages, GetString(Resource.String.message_forwarded_count_of, recipients.Count.ToString(CultureInfo.InvariantCulture)), Snackbar.LengthLong).Show();
							return;
						}
					}
					break;

				case FilePickerCallback:
					if (resultCode == Result.Ok)
					{
						var path = data?.GetStringExtra("result_file_path");

						if (path != null && !string.IsNullOrEmpty(path))
						{
							// A picked file is routed by extension, in any letter case: PNG and
							// JPG go to the photo preview, MP4 to the video preview, and anything
							// else is sent as a file.
							var extension = System.IO.Path.GetExtension(path);

							if (string.Compare(extension, ".png", StringComparison.OrdinalIgnoreCase) == 0 ||
							    string.Compare(extension, ".jpg", StringComparison.OrdinalIgnoreCase) == 0)
							{
								StartActivityForResult(new Intent(this, typeof(PreviewPhoto)).PutExtra("FilePath", path), UploadPhotoCallback);
							}
							else if (string.Compare(extension, ".mp4", StringComparison.OrdinalIgnoreCase) == 0)
							{
								StartActivityForResult(new Intent(this, typeof(PreviewVideo)).PutExtra("FilePath", path), UploadVideoCallback);
							}
							else
							{
								SendMessageWithFile(path);
							}

							return;
						}
					}
					break;

				case CameraCallback:
					if (resultCode == Result.Ok)
					{
						if (data?.HasExtra("Path") ?? false)
						{
							// A camera JPG is sent downsampled, not as the original; an MP4 goes
							// through the H.265 check on the UI thread. Any other extension is
							// ignored.
							Task.Run(async () =>
							{
								var path = data.GetStringExtra("Path");

								switch (System.IO.Path.GetExtension(path)?.ToUpperInvariant())
								{
									case ".JPG":
										await SendMessageWithPicture(false, path).ConfigureAwait(true);
										break;

									case ".MP4":
										RunOnUiThread(() => PrepareSendVideo(path));
										break;
								}
							});
							return;
						}
					}
					break;

				case PostAnnouncementCallback:
					if (resultCode == Result.Ok)
					{
						// Both title and body are required. The announcement id comes back under
						// the ExtraSessionId key, and the group id under "GroupID"; either is -1
						// when absent.
						var title = data?.GetStringExtra("Title");

						if (title != null)
						{
							var body = data.GetStringExtra("Body");

							if (body != null)
							{
								// A failed announcement post shows a snackbar and is not logged; a
								// voucher of -1 is sent as 0.
								var announcementId = data.GetLongExtra(ExtraSessionId, -1);
								var groupId = data.GetLongExtra("GroupID", -1);

								Task.Run(() =>
								{
									try
									{
										var sentMessage = Main.Client.PreparePostMessage(
											JsonConvert.SerializeObject(new MessageZhihui
											{
												Title = title,
												Content = body,
												ZhihuiId = announcementId,
												GroupChatID = groupId
											}),
											SessionId,
											SessionType,
											CompositedMessageType.Zhihui
										);

										Main.Client.PostMessageAsync(sentMessage, SessionVoucher == -1L ? 0 : SessionVoucher, MessagingOption.Normal, null);
									}
									catch (Exception)
									{
										RunOnUiThread(() => Snackbar.Make(ChatMessages, Resource.String.message_not_sent_potential_upgrade, Snackbar.LengthLong).Show());
									}
								});
								return;
							}
						}
					}
					break;

				// OnPause stored the draft when the picker opened, with the '@' already removed.
				// On success the draft is reloaded, the caret put back and the chosen users
				// inserted. On cancel or no users, the draft is reloaded and '@' is appended to
				// the end of the text.
				case MentionUserCallback:
					if (resultCode == Result.Ok)
					{
						if (data?.HasExtra("Users") ?? false)
						{
							var mentionedUsers = JsonConvert.DeserializeObject<List<Recipient>>(data.GetStringExtra("Users"));

							RestoreDraft();
							replyBar.ReplyEditor.SetSelection(caretIndex);

							MentionUsers(mentionedUsers.Select(x => x.Id).ToArray());
							return;
						}
					}

					RestoreDraft();
					replyBar.ReplyEditor.EditableText.Append("@");
					replyBar.ReplyEditor.SetSelection(caretIndex);
					return;

				// UseOriginal from the preview decides whether the picture is downsampled before
				// sending.
				case UploadPhotoCallback:
					if (resultCode == Result.Ok)
					{
						if (data?.HasExtra("FilePath") ?? false)
						{
							var path = data.GetStringExtra("FilePath");

							if (path != null)
							{
								var useOriginal = data.GetBooleanExtra("UseOriginal", false);

								Task.Run(() => SendMessageWithPicture(useOriginal, path));
							}
						}
					}
					return;

				case UploadVideoCallback:
					if (resultCode == Result.Ok)
					{
						if (data?.HasExtra("FilePath") ?? false)
						{
							var path = data.GetStringExtra("FilePath");

							if (path != null)
							{
								PrepareSendVideo(path);
								return;
							}
						}
					}
					break;

				// The profile screen returns OK when this chat should close.
				case ClearHistoryCallback:
					if (resultCode == Result.Ok)
					{
						Finish();
						return;
					}
					break;

				case RichTextEditorCallback:
					if (resultCode == Result.Ok)
					{
						if (data?.HasExtra("Markdown") ?? false)
						{
							var md = data.GetStringExtra("Markdown");

							if (md != null)
							{
								// As for mentions, OnResume (which runs next) then keeps this text
								// instead of restoring the saved draft over it.
								doNotProcessEditing = true;
								replyBar.ReplyEditor.Text = md;
								return;
							}
						}
					}
					break;
			}

			// Any request code without a case, and any case that breaks, ends up here.
			base.OnActivityResult(requestCode, resultCode, data);
		}

		public void MentionUsers(params long[] users)
		{
			var chatGroup = Main.Client.GetChatGroupInfoFromLocalCache(SessionId);

			if (chatGroup != null)
			{
				if (chatGroup.Status != ChatGroupStatus.OK ||
				    chatGroup.IsMessagingRestricted && Main.Client.GetGroupMemberInfo(SessionId, Main.Client.Uid)?.IsAdmin != true)
				{
					return;
				}
			}

			// The text is rebuilt in a copy and assigned once. For example, with the caret at 4
			// and one user named "Ann", "@Ann" fills 4 to 8, a space goes at 8 and the caret ends
			// at 9.
			var caretAt = replyBar.ReplyEditor.SelectionStart;
			var paragraph = new SpannableStringBuilder(replyBar.ReplyEditor.TextFormatted);

			foreach (var user in users)
			{
				var paste = new SpannableStringBuilder("@" + Main.Client.GetUserDisplayName(user, SessionId));
				// An exclusive-exclusive span does not grow when text is typed at either edge, so
				// characters typed right after a mention stay outside it.
				paste.SetSpan(new ClickableUserSpan(user), 0, paste.Length(), SpanTypes.ExclusiveExclusive);
				paragraph.Insert(caretAt, paste);
				caretAt += paste.Length();
				paragraph.Insert(caretAt, " ");
				caretAt += 1;
				mentions++;
			}

			replyBar.ReplyEditor.TextFormatted = paragraph;

			// The caret is set in a posted action, so it runs after the editor has taken the new
			// text.
			replyBar.ReplyEditor.Post(() =>
			{
				replyBar.ReplyEditor.SetSelection(caretAt);
				replyBar.ReplyEditor.RequestFocus();
			});
		}

		/// <summary>
		/// Sends each path as its own FileBundle message holding one file. A ChatClientException
		/// shows its message and is not counted; any other error is logged and counted, and one
		/// snackbar reports the total at the end.
		/// </summary>
		private void SendMessageWithFile(params string[] paths)
		{
			var failures = 0;

			foreach (var path in paths)
			{
				try
				{
					var (name, ext) = FileHelpers.GetFileNameExtension(path);

					var toSend = new MessageFileBundle
					{
						Files = new List<UserFile>
						{
							new UserFile
							{
								Url = path,
								Name = name,
								Ext = ext
							}
						}
					};

					var sentMessage = Main.Client.PreparePostMessage(
						JsonConvert.SerializeObject(toSend), SessionId, SessionType, CompositedMessageType.FileBundle
					);

					MessageAdded?.Invoke(this, sentMessage);

					Main.Client.PostMessageAsync(sentMessage, SessionVoucher == -1L ? 0L : SessionVoucher, MessagingOption.Normal, null);
				}
				catch (ChatClientException exception)
				{
					RunOnUiThread(() => Snackbar.Make(ChatMessages, exception.Message, Snackbar.LengthLong).Show());
				}
				catch (Exception exception)
				{
					Logger?.Error(exception);
					++failures;
				}
			}

			if (failures != 0)
			{
				RunOnUiThread(() => Snackbar.Make(ChatMessages, GetString(Resource.String.message_not_sent_count_of, failures), Snackbar.LengthLong).Show());
			}
		}

		/// <summary>
		/// Sends each path as its own Images message. A thumbnail is always built and embedded from
		/// the local file, and unless useOriginal is set, the media URL is replaced by a
		/// downsampled JPEG copy. Errors are reported as in SendMessageWithFile.
		/// </summary>
		public async Task SendMessageWithPicture(bool useOriginal, params string[] paths)
		{
			var failures = 0;

			foreach (var path in paths)
			{
				try
				{
					// The thumbnail is downsampled with ThumbnailSize and compressed to JPEG
					// bytes; the message's width and height are the thumbnail's dimensions.
					using var thumbBitmap = path.DownsampleBitmap(ThumbnailSize);
					using var thumbStream = new MemoryStream();

					await thumbBitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, JPEGQuality, thumbStream).ConfigureAwait(false);

					var image = new MessageImage
					{
						Type = 1,
						Width = thumbBitmap.Width,
						Height = thumbBitmap.Height,
						MediaUrl = path,
						Thumbnail = thumbStream.ToArray()
					};

					// The bitmap is recycled once its bytes and size have been copied into the
					// message.
					thumbBitmap.Recycle();

					// The downsampled copy is made with DownsampledSize and becomes the URL that
					// is posted.
					if (!useOriginal)
					{
						image.MediaUrl = await ApplicationContext.ImageToJPEG55(path, DownsampledSize).ConfigureAwait(true);
					}

					var sentMessage = Main.Client.PreparePostMessage(
						JsonConvert.SerializeObject(image), SessionId, SessionType, CompositedMessageType.Images
					);

					MessageAdded?.Invoke(this, sentMessage);

					Main.Client.PostMessageAsync(sentMessage, SessionVoucher == -1L ? 0L : SessionVoucher, MessagingOption.Normal, null);
				}
				catch (ChatClientException exception)
				{
					RunOnUiThread(() => Snackbar.Make(ChatMessages, exception.Message, Snackbar.LengthLong).Show());
				}
				catch (Exception exception)
				{
					Logger?.Error(exception);
					++failures;
				}
			}

			if (failures != 0)
			{
				RunOnUiThread(() => Snackbar.Make(ChatMessages, GetString(Resource.String.message_not_sent_count_of, failures), Snackbar.LengthLong).Show());
			}
		}

		/// <summary>
		/// Sends one video as a MediaBundle message holding a single Media entry. Its width and
		/// height come from the thumbnail extracted from the file.
		/// </summary>
		public void SendMessageWithVideo(string path)
		{
			// The thumbnail is extracted before the try block, and the image loader is pointed at
			// it for the video path.
			var thumbPath = MetadataHelpers.ExtractThumbnail(this, path, out var width, out var height);
			ImageService.Instance.LoadUrl(path).UseDiskCacheFrom(thumbPath, true);

			try
			{
				var video = new Media
				{
					Type = MediaType.Video,
					Width = width,
					Height = height,
					Url = path
				};

				var sentMessage = Main.Client.PreparePostMessage(
					JsonConvert.SerializeObject(
						new MessageMediaBundle
						{
							Media = new List<Media>
							{
								video
							}
						}
					),
					SessionId,
					SessionType,
					CompositedMessageType.MediaBundle
				);

				MessageAdded?.Invoke(this, sentMessage);

				// The thumbnail's path is also passed to the client as a one-item JSON list.
				Main.Client.PostMessageAsync(
					sentMessage,
					SessionVoucher == -1L ? 0L : SessionVoucher,
					MessagingOption.Normal,
					JsonConvert.SerializeObject(
						new List<string> { thumbPath }
					)
				);
			}
			catch (ChatClientException exception)
			{
				RunOnUiThread(() => Snackbar.Make(ChatMessages, exception.Message, Snackbar.LengthLong).Show());
			}
			catch (Exception exception)
			{
				Logger?.Error(exception);
				RunOnUiThread(() => Snackbar.Make(ChatMessages, GetString(Resource.String.message_not_sent_count_of, 1), Snackbar.LengthLong).Show());
			}
		}

		/// <summary>
		/// Sends a recorded clip as an Audio message with its length in seconds. Errors other than
		/// ChatClientException are only logged, with no message to the user.
		/// </summary>
		public void SendMessageWithAudio(string path, double seconds)
		{
			try
			{
				var voice = new MessageVoice
				{
					Url = path,
					Seconds = seconds
				};

				var sentMessage = Main.Client.PreparePostMessage(
					JsonConvert.SerializeObject(voice), SessionId, SessionType, CompositedMessageType.Audio
				);

				MessageAdded?.Invoke(this, sentMessage);

				Main.Client.PostMessageAsync(sentMessage, SessionVoucher == -1L ? 0L : SessionVoucher, MessagingOption.Normal, null);
			}
			catch (ChatClientException exception)
			{
				RunOnUiThread(() => Snackbar.Make(ChatMessages, exception.Message, Snackbar.LengthLong).Show());
			}
			catch (Exception exception)
			{
				Logger?.Error(exception);
			}
		}

		/// <summary>
		/// Posts pendingMessage to every picked recipient as a copy, then clears it so the same
		/// content is not sent again. Does nothing when no message is pending.
		/// </summary>
		private void BatchForwardMessages(List<Recipient> recipients)
		{
			if (pendingMessage != null)
			{
				foreach (var recipient in recipients)
				{
					// A user recipient is routed through the RouteBy value of its cached user, or
					// 0 when the user is not cached; any other recipient type gets 0.
					if (recipient.Type == UidType.User)
					{
						var user = Main.Client.GetUserInfoFromLocalCache(recipient.Id);
						recipient.Voucher = user?.RouteBy ?? 0L;
					}
					else
					{
						recipient.Voucher = 0L;
					}

					Main.Client.PostMessageAsync(
						Main.Client.PreparePostMessage(
							pendingMessage, recipient.Id, recipient.Type, pendingMessageType
						),
						recipient.Voucher,
						MessagingOption.Copy,
						null
					);
				}

				pendingMessageType = CompositedMessageType.PlainText;
				pendingMessage = null;
			}
		}

		/// <summary>
		/// Handles client events while the chat is open. Only ImageUpload is acted on: the local
		/// image file named by the event is deleted.
		/// </summary>
		private void OnUpdateSession(ViewModelClient client, ViewModelEventType type, object arg)
		{
			switch (type)
			{
				case ViewModelEventType.ImageUpload:
					if (arg is ViewModelEventImageUpload e)
					{
						try
						{
							// Errors while deleting are ignored, so a file that is already gone
							// does nothing.
							File.Delete(e.LocalImg);
						}
						catch (Exception)
						{
						}
					}
					break;
			}
		}

		/// <summary>
		/// After confirmation, the message with the given id is posted again in the background with
		/// the current voucher, which is passed as stored without mapping -1.
		/// </summary>
		public void ResendMessage(long id)
		{
			new AlertDialog.Builder(this)
				.SetCancelable(false).SetIcon(Resource.Drawable.ic_launcher).SetTitle(Resource.String.resend_message_title)
				.SetMessage(Resource.String.resend_message_content)
				.SetPositiveButton(Resource.String.acknowledge, delegate
				{
					Task.Run(() => Main.Client.RePostMessage(id, SessionVoucher));
				}).SetNegativeButton(Resource.String.cancel, delegate { })
				.Show();
		}

		/// <summary>
		/// Swaps the emoji button icon to a keyboard while the popup is showing, and back when it
		/// is dismissed.
		/// </summary>
		public void OnEmojiPopupShown()
		{
			replyBar.ReplyEmoji.SetImageResource(Resource.Drawable.ic_keyboard_24dp);
		}

		public void OnEmojiPopupDismiss()
		{
			replyBar.ReplyEmoji.SetImageResource(Resource.Drawable.ic_emoji_24dp);
		}

		/// <summary>
		/// While the soft keyboard is open the emoji button takes the voice button's place; when it
		/// closes the voice button comes back.
		/// </summary>
		public void OnKeyboardOpen(int keyBoardHeight)
		{
			replyBar.ReplyVoice.Visibility = Android.Views.ViewStates.Invisible;
			replyBar.ReplyEmoji.Visibility = Android.Views.ViewStates.Visible;
		}

		public void OnKeyboardClose()
		{
			replyBar.ReplyVoice.Visibility = Android.Views.ViewStates.Visible;
			replyBar.ReplyEmoji.Visibility = Android.Views.ViewStates.Invisible;
		}

		/// <summary>
		/// Stores the message to forward and opens the recipient picker; the result comes back as
		/// ForwardMessageCallback and is handled by BatchForwardMessages.
		/// </summary>
		public void ForwardMessage(string serialized, CompositedMessageType type)
		{
			pendingMessageType = type;
			pendingMessage = serialized;
			StartActivityForResult(new Intent(this, typeof(SelectRecipients)), ForwardMessageCallback);
		}
	}
}
