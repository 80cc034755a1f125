/*
 * Input for creating a group chat; the name, member list and group type carry [Required], while
 * the school and class IDs have no attribute and stay 0 when absent.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace AccessPoint.API.Models
{
    public class APICreateGroupChat
    {
        [Required]
        public string Name { get; set; }
        /// <summary>
        /// RequiredAttribute only rejects a null list, so an empty Members list still passes
        /// validation.
        /// </summary>
        [Required]
        public List<APICreateGroupChatItem> Members { get; set; }
        [Required]
        public int GroupChatType { get; set; }
        public long SchoolID { get; set; }
        public long SchoolClassID { get; set; }
    }
}
