namespace Bellanex.ChatClient.VM
{
    /// <summary>
    /// The kinds of home page items; a conversation's number is the UidType of the session.
    /// YaoqunzhihuiList is the announcements entry InitTables creates (Type 1010, TypedID -1), under
    /// which the groups of announcements are nested.
    /// </summary>
    public enum HomeItemType
    {
        Messages = 0,
        ChatGroup = 1,
        YaoqunzhihuiList = 1010
    }

    /// <summary>Keys of the stored badge counts (PromptNum.Catalog).</summary>
    public enum PromptsCatalog
    {
        Sessions = 1,
        AddFriendRequest = 2
    }

    /// <summary>How complete the locally stored group info is.</summary>
    public enum ChatGroupStatus
    {
        OK,
        Cached,
        Removed
    }

    /// <summary>A user's answer to an announcement that asks for feedback.</summary>
    public enum ResponseType
    {
        None,
        Read,
        Acknowledged,
        WillNotDo
    }

    public enum MediaType
    {
        Image,
        Video
    }

    /// <summary>Content of a message that announces a new announcement (zhihui).</summary>
    public class MessageZhihui
    {
        public long ZhihuiId { get; set; }
        public long GroupChatID { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public int Type { get; set; }
    }

    /// <summary>SQLiteChatMessage.Type values (Bellanex.Interfaces.MessageType).</summary>
    public static class MessageTypes
    {
        public const byte SystemMessage = 2;
        public const byte SystemNotification = 2;
    }

    /// <summary>
    /// The composited content kinds the sending queue tells apart; the numbers are those of
    /// Bellanex.Interfaces.CompositedMessageType. FileMessage and Vcard have no twin there and
    /// carry no upload.
    /// </summary>
    public enum MessageCompositeType
    {
        Normal = 0,
        Image = 1,
        Media = 4,
        File = 5,
        Audio = 7,
        FileMessage = 100,
        Vcard = 101
    }

    /// <summary>SQLiteChatMessage.Status values beside MessageStatus (2 marks a failed send).</summary>
    public static class SQLiteChatMessageStatus
    {
        public const int Failed = (int)Bellanex.Interfaces.MessageStatus.Failed;
    }
}
