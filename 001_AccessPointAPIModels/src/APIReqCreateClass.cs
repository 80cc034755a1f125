/*
 * Holds a class name and a school ID, both marked [Required].
 */
using System.ComponentModel.DataAnnotations;

namespace AccessPoint.API.Models
{
    public class APIReqCreateClass
    {
        /// <summary>
        /// The int.MaxValue maximum leaves length unbounded, so this attribute only enforces at
        /// least one character and supplies its custom message.
        /// </summary>
        [Required]
        [StringLength(int.MaxValue, ErrorMessage = "请输入班级名", MinimumLength = 1)]
        public string ClassName;
        [Required]
        public long SchoolID;
    }
}
