namespace Chat.Common
{
    /// <summary>
    /// Prepares the serializer of the chat protocol once per process, before the first client is
    /// made. The chat frames are JSON (Bellanex.Chat.Common.Protocol.ProtocolFrame, Newtonsoft),
    /// which needs no formatters registered ahead, so there is nothing to set up.
    /// </summary>
    internal static class MsgPackInit
    {
        public static void Init()
        {
        }
    }
}
