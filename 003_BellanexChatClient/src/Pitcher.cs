/*
 * Converts a server API error into a ChatClientException whose user-facing Chinese message is
 * chosen by the error code; every path ends in a throw, so the extension method never returns
 * normally.
 */
using Bellanex.AccessPoint.WebAPI;
using System;

namespace Bellanex.ChatClient
{
    public static class Pitcher
    {
        public static void ThrowChatClientException(this APICommonException original)
        {
            // A null exception makes the whole chain evaluate to null and lands in the default
            // case, as does any code not listed.
            switch (original?.ErrorInfo.Code)
            {
                case "InternalError":
                    throw new ChatClientException("服务器繁忙。");
                case "InvalidRequest":
                    throw new ChatClientException("发至云聊服务器的请求无效。");
                case "NoPermission":
                    // Two newlines split the message into a main line and a separate hint
                    // paragraph, here about group QR-code invitations.
                    throw new ChatClientException("无权限执行此操作。" + Environment.NewLine + Environment.NewLine + "如果您正在扫描群组二维码，用户权限或群组设置可能不允许通过二维码邀请新成员。");
                case "TooManyRequest":
                    throw new ChatClientException("操作频率过高，请稍后重试。为避免滥用和攻击，部分功能存在使用频率限制。");
                case "BadAppLink":
                    throw new ChatClientException("此云聊专用二维码已失效，请扫描最新生成的二维码。");
                case "InvalidMediaInfo":
                // Both media codes share one message about an attachment whose upload failed or
                // expired.
                case "FileNotFoundOrExpired":
                    throw new ChatClientException("原始附件上传失败或已过期。");
                case "PhoneNumberAlreadyRegistered":
                    throw new ChatClientException("此手机号码已被注册。如需修改密码，请使用重置密码功能。" + Environment.NewLine + Environment.NewLine + "如果您遇到恶意注册或其它登录问题，请联系云聊客服人员。");
                case "PhoneNumberNotRegistered":
                    throw new ChatClientException("指定手机号尚未注册，请注册云聊后使用此功能。");
                case "SendVerifyCodeFailed":
                    throw new ChatClientException("无法发送短信验证码至指定手机号，请检查图片验证码和手机号码格式是否正确。");
                default:
                    throw new ChatClientException("与服务器通讯时出现问题，请检查网络连接和云聊服务状态。");
            }
        }
    }
}
