/*
 * Payload types for the chat client's events: upload progress, sent, failed and deleted messages,
 * credentials, home page and contact updates, and image upload paths. Most have settable
 * properties. MessageSentEventArgs and ContactUpdatedEventArgs are filled once in their
 * constructors.
 */
using System;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;

namespace Bellanex.ChatClient
{
    /// <summary>
    /// Unlike the other argument classes, this one does not derive from EventArgs.
    /// </summary>
    public class ProgressUpdatedEventArgs
    {
        public long MessageTrackingId { get; set; }
        public int  Percentage        { get; set; }
    }

    public class MessageSentEventArgs : EventArgs
    {
        public long TrackingNumber { get; }

        public MessageSentEventArgs(long tracking)
        {
            this.TrackingNumber = tracking;
        }
    }

    public class MessageFailedEventArgs : EventArgs
    {
        public long ConversationId { get; set; }
        public UidType ConversationType { get; set; }
        public long ClientTrackingId { get; set; }
        public long ServerTrackingId { get; set; }
        /// <summary>
        /// Holds a whole chat message record rather than a text reason.
        /// </summary>
        public SQLiteChatMessage Reason { get; set; }
    }

    public class UserCredentialsEventArgs : EventArgs
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public long UserId     { get; set; }
        public string Nickname { get; set; }
    }

    public class HomePageUpdatedEventArgs : EventArgs
    {
        public long ConversationId { get; set; }
        /// <summary>
        /// Uses a plain int here, while the other classes use UidType.
        /// </summary>
        public int ConversationType { get; set; }
        public string Title { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public string Avatar { get; set; }
    }

    public class ContactUpdatedEventArgs : EventArgs
    {
        public long UserId { get; }
        public string Username { get; }
        public string Nickname { get; }
        public string Avatar { get; }

        /// <summary>
        /// Copies four profile fields at construction, so later edits to the profile do not show up
        /// here. userProfile must not be null.
        /// </summary>
        public ContactUpdatedEventArgs(UserInfo userProfile)
        {
            this.UserId = userProfile.Uid;
            this.Username = userProfile.Name;
            this.Nickname = userProfile.OriginalDisplayName;
            this.Avatar = userProfile.AvatarUri;
        }
    }

    public class MessageDeletedEventArgs : EventArgs
    {
        public long ConversationId { get; set; }
        public UidType ConversationType { get; set; }
        public long MessageId { get; set; }
    }

    /// <summary>
    /// Holds the local and remote image paths in public fields rather than properties.
    /// </summary>
    public class ViewModelEventImageUpload
    {
        public string LocalImg;
        public string RemoteImg;
    }
}
