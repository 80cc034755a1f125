/*
 * Holds the phone, captcha and guid values, all as plain strings.
 */
using System;

namespace AccessPoint.API.V1.Models
{
    public class APISendPhoneVerifyCode
    {
        public string Phone { get; set; }
        public string Captcha { get; set; }
        public string Guid { get; set; }
    }
}
