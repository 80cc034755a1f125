/*
 * Same validated shape as SendRegisterSMSModel: a Guid of at most 32 characters, a 4-character
 * captcha and an 11-character mobile number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace AccessPoint.API.Models
{
    public class SendResetPasswordSMSModel
    {
        [Required]
        [MaxLength(32)]
        public string Guid { get; set; }

        [Required]
        [StringLength(4, ErrorMessage = "请输入4位验证码", MinimumLength = 4)]
        public string CaptchaValue { get; set; }

        /// <summary>
        /// Only the length is checked, so 11 characters that are not digits still pass, while a
        /// 12-digit number fails.
        /// </summary>
        [Required]
        [StringLength(11, ErrorMessage = "请输入11位手机号", MinimumLength = 11)]
        public string MobileNumber { get; set; }
    }
}
