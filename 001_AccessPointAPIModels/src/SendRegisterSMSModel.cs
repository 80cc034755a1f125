/*
 * Validated input with a required Guid of at most 32 characters, a required captcha of exactly 4
 * characters and a required mobile number of exactly 11 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace AccessPoint.API.Models
{
    public class SendRegisterSMSModel
    {
        [Required]
        [MaxLength(32)]
        public string Guid { get; set; }

        /// <summary>
        /// Minimum and maximum are both 4, so "123" or "12345" fails and yields the attribute's
        /// custom error message.
        /// </summary>
        [Required]
        [StringLength(4, ErrorMessage = "请输入4位验证码", MinimumLength = 4)]
        public string CaptchaValue { get; set; }

        [Required]
        [StringLength(11, ErrorMessage = "请输入11位手机号", MinimumLength = 11)]
        public string MobileNumber { get; set; }
    }
}
