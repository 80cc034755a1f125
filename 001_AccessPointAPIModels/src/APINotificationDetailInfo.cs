/*
 * Full notification record: ID, group ID, content type, sender, a byte confirm flag, title, body
 * and creation time as a long.
 */
using System.ComponentModel.DataAnnotations;

namespace AccessPoint.API.Models
{
    public class APINotificationDetailInfo
    {

        public long ID { get; set; }
        public long ChatGroup_ID { get; set; }
        public int ContentType { get; set; }        
        public long Sender { get; set; }           
        public byte RequireConfirm { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public long CreatedTime { get; set; }

    }
}
