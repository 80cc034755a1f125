/*
 * Supplies Chinese user-facing text for error codes through a single shared static dictionary
 * keyed by ErrorCodes.
 */
using Bellanex.Chat.Common;
using System.Collections.Generic;

namespace Bellanex.Chat.Common
{
    public static class ErrorResult
    {
        /// <summary>
        /// Holds thirteen entries; indexing with a code that has no entry throws
        /// KeyNotFoundException, so lookups of codes outside this set need TryGetValue or
        /// ContainsKey.
        /// </summary>
        public static Dictionary<ErrorCodes, string> MessageMap = new Dictionary<ErrorCodes, string>()
        {
            { ErrorCodes.UnknowLoginType, "未知的认证类型，请升级客户端到最新版本" },{ ErrorCodes.IncorretCaptcha, "验证码不正确" },{ ErrorCodes.NetworkProblem,"网络不稳定，请稍后再试" },
            { ErrorCodes.InvalidProtocolFormat, "通信协议不正确，请升级客户端到最新版本"},{ ErrorCodes.InvalidSession, "尚未登录，请先登录"},{ ErrorCodes.InvalidUserNameOrPwd, "用户名或密码错误，请检查后重试"},
            { ErrorCodes.InvalidClientTime, "客户端系统时间设置不正确，请校准时间后重试"},{ ErrorCodes.InvalidFastLogin, "请重新登录"},{ ErrorCodes.InvalidSMSLogin,"您输入的手机验证码不正确，请重试"},
            {ErrorCodes.InvalidProtocolVersion,"客户端版本过低，请升级客户端" },{ ErrorCodes.InvalidUserName,"用户名不存在"},{ ErrorCodes.ServerRejectionMessage,"消息发送过于频繁"},
            {ErrorCodes.InternalError,"很抱歉，服务器繁忙，请稍后重试"}
        };
    }
}
