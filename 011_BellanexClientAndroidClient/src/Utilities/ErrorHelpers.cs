/*
 * Turns API exceptions into user-facing Chinese messages chosen by error code, and computes MD5
 * digests of strings as hex text.
 */
using System;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.Activities;

namespace Bellanex.Client.AndroidClient.Utilities
{
    internal static class ErrorHelpers
    {
        /// <summary>
        /// A null exception, or any code not listed, falls through to the default message about
        /// network or service trouble. InvalidMediaInfo and FileNotFoundOrExpired share one
        /// message.
        /// </summary>
        public static string TranslateError(this APICommonException original)
        {
            switch (original?.ErrorInfo.Code)
            {
                case "InvalidMediaInfo":
                case "FileNotFoundOrExpired": return "原始附件上传失败或已过期。";
                case "BadAppLink": return "此道业惑专用二维码已失效，请扫描最新生成的二维码。";
                case "InternalError": return "道业惑服务器内部错误。";
                case "InvalidRequest": return "发至道业惑服务器的请求无效。";
                case "NoPermission": return "当前用户无权执行此操作。";
                case "PhoneNumberAlreadyRegistered":
                    return "此手机号码已被注册，请使用重置密码功能。" +
                           $"{Environment.NewLine}如果您遇到恶意注册或其它登录问题，请联系道业惑客服人员。";
                case "PhoneNumberNotRegistered":
                    return "指定手机号尚未注册，请注册道业惑后使用此功能。";
                case "SendVerifyCodeFailed":
                    return "无法发送短信验证码至指定手机号，请检查图片验证码和手机号码是否正确。";
                case "TooManyRequest":
                    return "请求频率过高，请稍后重试。为避免滥用和攻击，部分功能存在使用频率限制。";
                default:
                    return "与服务器通讯时出现问题，请检查网络连接和道业惑服务状态。";
            }
        }
    }

    public static class Hasher
    {
        /// <summary>
        /// One MD5 instance is created once and reused by every call.
        /// </summary>
        private static readonly System.Security.Cryptography.MD5 MD5 =
            System.Security.Cryptography.MD5.Create();

        /// <summary>
        /// Hashes the UTF-8 bytes of the input and writes each byte as two uppercase hex digits, so
        /// the result is always 32 characters long. For example, a byte of 10 becomes "0A".
        /// </summary>
        public static string GetMD5Hash(string input)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(input);
            var hash = MD5.ComputeHash(bytes);
            return string.Concat(System.Linq.Enumerable.Select(hash, x => x.ToString("X2")));
        }
    }
}
