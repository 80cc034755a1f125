/*
 * The chat socket wire format, shared by the chat client (Bellanex.ChatClient.ChatClient) and the
 * server replacement (stubs/Server).
 *
 * Each frame is a 4-byte big-endian length followed by that many bytes of UTF-8 JSON of the
 * envelope {"Cmd": "<command>", "Body": <JSON object>}.
 *
 * Commands (direction: body class, all in Bellanex.Chat.Common.Protocol):
 *   Login        client -> server : LoginRequest (user name, password, device info, last timestamp)
 *   LoginResult  server -> client : LoginResponse (Uid, SessionKey, DeviceID); a refused login is
 *                                   answered with Error (ErrCode = ErrorCodes.InvalidUserNameOrPwd)
 *   Push         server -> client : SyncResponseMessage; the messages after the login's last
 *                                   timestamp right after LoginResult, then each new message of the
 *                                   user as it arrives (ascending InstanceReceiveTime). LowerBound is
 *                                   the receive time before the first message (the login's last
 *                                   timestamp, or the user's previous message), UpperBound the
 *                                   newest receive time the server holds for the user; a batch
 *                                   cut short leaves the client to ask the rest with Sync. The echo of a
 *                                   posted message to its sender (and the ReceiverReject refusal)
 *                                   comes as a pushed system notification message (Type 2, Content
 *                                   JSON {Type, SubType, Prompt}: MyMessageEcho with SubType = the
 *                                   client track id and Prompt = the posted content; SenderID the
 *                                   sender, ReceiverID/Type and CompositedContent those of the post.
 *                                   ReceiverReject: SubType a SystemNotificationSubTypes.ReceiverReject
 *                                   value, Prompt "<client track id> <server receive time>").
 *   Sync         client -> server : SyncRequest (LowerBound, UpperBound, MaxCount, Flags)
 *   SyncResult   server -> client : SyncResponseMessage with the requested bounds and the messages
 *                                   received in (LowerBound, UpperBound]
 *   Post         client -> server : SendMessage; a post to one's own uid of Type
 *                                   UserToUserSystemNotification (the badge-reset notice: Content
 *                                   JSON {Type 4 = ClientControl, i.e. MessageReadStatusUpdate,
 *                                   SubType 2 = BadgeNumberReset, Prompt "<id> <HomeItemType>"}) is relayed as a Push to the
 *                                   user's other connected devices only
 *   Heartbeat    client -> server : HeartbeatMessage (client time)
 *   HeartbeatAck server -> client : HeartbeatMessage (the same body echoed back)
 *   Error        server -> client : ErrorProtocolMessage (ErrCode is an ErrorCodes value; 7 =
 *                                   InvalidFastLogin: the login is no longer valid)
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bellanex.Chat.Common.Protocol
{
    public static class ProtocolFrame
    {
        public const string Login = "Login";
        public const string LoginResult = "LoginResult";
        public const string Push = "Push";
        public const string Sync = "Sync";
        public const string SyncResult = "SyncResult";
        public const string Post = "Post";
        public const string Heartbeat = "Heartbeat";
        public const string HeartbeatAck = "HeartbeatAck";
        public const string Error = "Error";

        /// <summary>Frames above this size are refused as a broken stream.</summary>
        public const int MaxFrameLength = 16 * 1024 * 1024;

        public static async Task WriteAsync(Stream stream, string cmd, object body)
        {
            var envelope = new JObject
            {
                ["Cmd"] = cmd,
                ["Body"] = body == null ? new JObject() : JToken.FromObject(body)
            };
            var payload = Encoding.UTF8.GetBytes(envelope.ToString(Formatting.None));
            var frame = new byte[4 + payload.Length];
            frame[0] = (byte)(payload.Length >> 24);
            frame[1] = (byte)(payload.Length >> 16);
            frame[2] = (byte)(payload.Length >> 8);
            frame[3] = (byte)payload.Length;
            Buffer.BlockCopy(payload, 0, frame, 4, payload.Length);
            await stream.WriteAsync(frame, 0, frame.Length).ConfigureAwait(false);
            await stream.FlushAsync().ConfigureAwait(false);
        }

        /// <summary>Reads one frame; (null, null) at the end of the stream.</summary>
        public static async Task<(string Cmd, JToken Body)> ReadAsync(Stream stream)
        {
            var header = new byte[4];
            if (!await ReadExactlyAsync(stream, header).ConfigureAwait(false))
                return (null, null);
            int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
            if (length < 0 || length > MaxFrameLength)
                throw new InvalidDataException("Bad frame length " + length);
            var payload = new byte[length];
            if (!await ReadExactlyAsync(stream, payload).ConfigureAwait(false))
                return (null, null);
            var envelope = JObject.Parse(Encoding.UTF8.GetString(payload));
            return ((string)envelope["Cmd"], envelope["Body"]);
        }

        static async Task<bool> ReadExactlyAsync(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = await stream.ReadAsync(buffer, read, buffer.Length - read).ConfigureAwait(false);
                if (n == 0)
                    return false;
                read += n;
            }
            return true;
        }
    }
}
