/*
 * Inserts time markers into a list of chat messages. Each marker is a system-notification message
 * whose prompt is a short formatted time.
 */
using System;
using System.Collections.Generic;
using Chat.Common.Payload;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using NLog;
using Newtonsoft.Json;

namespace Bellanex.Client.AndroidClient.Utilities
{
    internal static class MessageHelpers
    {
        /// <summary>
        /// Changes the list in place. A gap is found only where an earlier index holds a later time
        /// by more than six minutes, so the list is read newest first. A marker with the newer time
        /// goes between such neighbours, and one for the oldest time is appended. For 10:20, 10:18,
        /// 10:05 the list becomes 10:20, 10:18, marker 10:18, 10:05, marker 10:05. An empty list
        /// comes back unchanged.
        /// </summary>
        public static IEnumerable<SQLiteChatMessage> AddTimestamps(this IList<SQLiteChatMessage> messages)
        {
            if (messages.Count == 0)
                return messages;

            var lastTime = DateTime.FromFileTimeUtc(messages[0].TimeStamp);
            for (var i = 1; i < messages.Count; i++)
            {
                var currentTime = DateTime.FromFileTimeUtc(messages[i].TimeStamp);
                if (lastTime - currentTime > TimeSpan.FromMinutes(6))
                {
                    // https://stackoverflow.com/a/10420543
                    messages.Insert(i, GenerateTimestamp(lastTime));
                    // Skips over the inserted marker so the next comparison is again between two
                    // real messages.
                    i++;
                }

                lastTime = currentTime;
            }

            // Timestamps for the rest of earlier messages
            messages.Add(GenerateTimestamp(lastTime));
            return messages;
        }

        /// <summary>
        /// The message is a system notification. Its receive time is set one tick below the
        /// timestamp.
        /// </summary>
        public static SQLiteChatMessage GenerateTimestamp(DateTime timestamp)
        {
            var currentTimeNT = timestamp.ToFileTimeUtc();
            var timestampLocal = CommonFunctions.GetHomePageShortTimeString(timestamp);
            // The marker carries the given time in FILETIME units, so it sorts by that time.
            return new SQLiteChatMessage
            {
                Type = (byte)MessageType.SystemNotification,
                Content = JsonConvert.SerializeObject(new SystemNotificationMessage {Prompt = timestampLocal}),
                TimeStamp = timestamp.ToFileTimeUtc(),
                InstanceReceiveTime = currentTimeNT - 1
            };
        }
    }
}
