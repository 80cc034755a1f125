using System.Collections.Generic;

namespace Bellanex.Chat.Common.Protocol
{
    /// <summary>
    /// The values of MessageForClient.Type / SendMessage.Type and of the composited content the
    /// client tells apart (Bellanex.Interfaces.MessageType and CompositedMessageType.Zhihui).
    /// </summary>
    public static class ProtocolConstants
    {
        public const byte REQUEST_BODY_TYPE_TEXT = 1;
        public const byte REQUEST_BODY_TYPE_SYSTEM_NOTIFICATION = 2;
        public const byte REQUEST_BODY_TYPE_ZHIHUI = 2;
    }

    public enum MessageContentType : byte
    {
        TextMessage = ProtocolConstants.REQUEST_BODY_TYPE_TEXT,
        UserToUserSystemNotification = ProtocolConstants.REQUEST_BODY_TYPE_SYSTEM_NOTIFICATION
    }

    public enum ClientStatus
    {
        NotConnected,
        Connecting,
        Connected,
        Receiving,
        Sending
    }

    /// <summary>One stored message as the server hands it to a client.</summary>
    public class MessageForClient
    {
        /// <summary>The server's receive time (file time); unique, the message's id.</summary>
        public long InstanceReceiveTime { get; set; }
        /// <summary>The sender's time (file time).</summary>
        public long TimeStamp { get; set; }
        public long SenderID { get; set; }
        public byte SenderType { get; set; }
        public long ReceiverID { get; set; }
        public byte ReceiverType { get; set; }
        public byte Type { get; set; }
        public byte CompositedContent { get; set; }
        /// <summary>UTF-8 text (Base64 in JSON).</summary>
        public byte[] Content { get; set; }
    }

    /// <summary>A batch of messages, ascending by InstanceReceiveTime, within (LowerBound, UpperBound].</summary>
    public class SyncResponseMessage
    {
        public List<MessageForClient> Messages { get; set; }
        public long LowerBound { get; set; }
        public long UpperBound { get; set; }
    }

    public class ErrorProtocolMessage
    {
        /// <summary>An ErrorCodes value.</summary>
        public int ErrCode { get; set; }
        public string ErrorMessageInSimpleChinese { get; set; }
    }

    /// <summary>A message posted by a client.</summary>
    public class SendMessage
    {
        public long ClientTrackID { get; set; }
        public long ReceiverID { get; set; }
        public byte ReceiverType { get; set; }
        public long RouteBy { get; set; }
        public byte Type { get; set; }
        public byte CompositedContent { get; set; }
        /// <summary>UTF-8 text (Base64 in JSON).</summary>
        public byte[] Content { get; set; }
    }

    public class LoginRequest
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public byte[] Flags { get; set; }
        /// <summary>The InstanceReceiveTime of the last message the client holds; -1 for none.</summary>
        public long LastTimestamp { get; set; }
        public string DeviceID { get; set; }
        public string Platform { get; set; }
        public string Model { get; set; }
        public string Version { get; set; }
    }

    public class LoginResponse
    {
        public long Uid { get; set; }
        public byte[] SessionKey { get; set; }
        public long DeviceID { get; set; }
    }

    public class SyncRequest
    {
        public long LowerBound { get; set; }
        public long UpperBound { get; set; }
        /// <summary>0: no limit.</summary>
        public int MaxCount { get; set; }
        public int Flags { get; set; }
    }

    public class HeartbeatMessage
    {
        public long ClientTime { get; set; }
    }
}
