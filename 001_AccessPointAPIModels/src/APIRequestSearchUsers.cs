/*
 * Search input: a required query string and a school ID that stays 0 when absent.
 */
using System.ComponentModel.DataAnnotations;

namespace AccessPoint.API.Models
{
    public class APIRequestSearchUsers
    {
        [Required]
        public string query_string;  //可以是用户名，或者昵称（对学生是家长检索出的昵称；对家长是用户检索出的昵称）
        public long School_ID;
    }
}
