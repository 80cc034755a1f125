namespace Bellanex.Client.AndroidClient.Models
{
    /// <summary>
    /// The file status a posted message enters the client's sending queue with
    /// (PostMessageAsync's filestatus): 0 means its local file is still to be uploaded, any other
    /// value that its files are already on the server, as with a forwarded copy.
    /// </summary>
    public static class MessagingOption
    {
        public const byte Normal = 0;

        public const byte Copy = 1;
    }
}
