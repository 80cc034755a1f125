/*
 * Numeric codes for messages and system notifications. MessageType separates instant text from
 * system notifications. SystemNotificationType names the notification kind, and
 * SystemNotificationSubTypes gives the subtype codes for several kinds. Subtypes come either as
 * long-backed enums or as static classes of long constants, so they line up with the long Type and
 * SubType fields of SystemNotificationMessage.
 */
namespace Bellanex.Interfaces
{
    public enum MessageType : byte
    {
        InstantTextMessage = 1,
        SystemNotification = 2
    }

    public enum SystemNotificationType
    {
        ReceiverReject = 1,
        AddFriendsRequest = 2,
        StatusUpdated = 3,
        MessageReadStatusUpdate = 4,
        NotificationMessage = 5,
        MyMessageEcho = 6,
        Prompt = 7,
        DeleteMessage = 8
    }

    public static class SystemNotificationSubTypes
    {
        /// <summary>
        /// Long-backed, so a value converts to SystemNotificationMessage.SubType with a plain cast.
        /// </summary>
        public enum DeleteMessage : long
        {
            PlaceHolder = 5
        }

        /// <summary>
        /// Prompt subtypes are const long rather than enum members, so they compare directly
        /// against a long SubType without a cast and can be used as switch case labels.
        /// </summary>
        public static class Prompt
        {
            public const long Chat_Group_Created = 1;
            public const long Chat_Group_Name_Change = 2;
            public const long Chat_Group_Member_Changed = 3;
        }

        /**
        * SubType mapping of SystemNotificationType.ReceiverReject
        * */
        public enum ReceiverReject : long
        {
            /// <summary>
            /// CommonError is 0, which is the value a long SubType field holds when it is never
            /// assigned.
            /// </summary>
            CommonError = 0,
            Not_In_Chat_Group = 1,
            Chat_Group_NotAdmin = 2,
            NotFriends = 3,
            Chat_Group_Closed = 4
        }

        /**
         * SubType mapping of SystemNotificationType.StatusUpdated
         * */
        public static class StatusUpdated
        {
            /// <summary>
            /// These numbers must not be renumbered, because a SubType is compared by its numeric
            /// value.
            /// </summary>
            public const long ContactUpdated = 1;
            public const long SchoolUpdated = 2;
            public const long UserFigureUpdated = 3;
            public const long ChatGroup_Setting_Updated = 4;
            public const long ChatGroup_Member_Updated = 5;
            public const long ChatGroup_Avatar_Updated = 6;
            public const long ZhiHui_Message_Created = 7;
            public const long DeleteFromGroup = 8;
            public const long SchoolCreated = 9;
            public const long MyUserInfoUpdated = 10;
            public const long ChatGroup_Closed = 11;
        }
    }

    /**
     * SubType mapping of SystemNotificationType.Prompt
     * */
    public enum SystemNotificationType_Prompt_SubType
    {
        GroupChatCreated = 1
    }
}
