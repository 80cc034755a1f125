using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace AccessPoint.API.Models
{
    /// <summary>
    /// Sends a notification from a group to chosen receivers.
    /// </summary>
    public class APISendNotification
    {
        public int ContentType { get; set; }        // 通知 or 投票
        public long ChatGroup_ID { get; set; }     //父发送群
        public List<APICreateGroupChatItem> Receivers { get; set; }  //被通知人，可以教师List,可以学生List 
        public byte RequireConfirm { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Zero means send now; a value above current time is absolute.
        /// </summary>
        public long ExpectingInAppPromtTime { get; set; }   //0 will be treat as now，大于当前时间为绝对时间
        /// <summary>
        /// SMS delivery is expected at least 30 minutes later.
        /// </summary>
        public long ExpectingSMSPromtTime { get; set; }     //!!!SMS at least 30 min latter
        /// <summary>
        /// Scheduling for ExpectingPhoneCallTime is not defined in this model.
        /// </summary>
        public long ExpectingPhoneCallTime { get; set; }
    }
}
