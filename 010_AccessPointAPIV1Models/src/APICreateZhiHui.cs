/*
 * Gathers a chat group ID, a receiver list, a confirmation byte, title and content text, and three
 * expected times as longs.
 */
using AccessPoint.API.Models;
using System.Collections.Generic;

namespace AccessPoint.API.V1.Models
{
    public class APICreateZhiHui
    {
        public int ContentType { get; set; }
        public long ChatGroup_ID { get; set; }
        /// <summary>
        /// Nothing initialises this list, so it stays null until set instead of starting empty.
        /// </summary>
        public List<APICreateGroupChatItem> Receivers { get; set; }
        public byte RequireConfirm { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public long ExpectingInAppPromtTime { get; set; }
        public long ExpectingSMSPromtTime { get; set; }
        public long ExpectingPhoneCallTime { get; set; }
    }
}
