namespace Bellanex.Chat.Common
{
    /// <summary>
    /// The chat server's error codes; ErrorResult.MessageMap gives each one its message.
    /// </summary>
    public enum ErrorCodes
    {
        UnknowLoginType,
        IncorretCaptcha,
        NetworkProblem,
        InvalidProtocolFormat,
        InvalidSession,
        InvalidUserNameOrPwd,
        InvalidClientTime,
        InvalidFastLogin,
        InvalidSMSLogin,
        InvalidProtocolVersion,
        InvalidUserName,
        ServerRejectionMessage,
        InternalError
    }
}
