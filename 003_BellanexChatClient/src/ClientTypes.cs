using System;

namespace Bellanex.ChatClient
{
    /// <summary>Events the ChatClient raises through OnNewEvent.</summary>
    public enum ClientEventType
    {
        Loggedin,
        ClientStatusChanged,
        NewMessage,
        Error,
        WillDisconnected,
        ShouldCleanIPCache
    }

    public enum ViewModelEventType
    {
        ConnectionChanged,
        ContactUpdate,
        Error,
        HomePageItem,
        ImageUpload,
        MediaFileReceived,
        MessageDeleted,
        MessageRead,
        MessageRejected,
        MyProfileUpdated,
        NameUpdate,
        SchoolListUpdate,
        SendQueueStatusErrorUpdate,
        SessionUpdate,
        UploadProgress,
        UploadStatus,
        VideoThumbnailUpload
    }

    public enum ViewModelClientStatus
    {
        Success,
        Connecting,
        NotConnected,
        Receiving,
        Sending,
        LoginFailed,
        LoginFailedWithMessage
    }

    public enum ConnectionCommandType
    {
        Connect,
        Disconnect,
        Reconnect,
        EnsureConnected
    }

    /// <summary>The codes a ChatClientException carries in HResult.</summary>
    public enum ChatClientError
    {
        ContentTooLong = 1,
        LoginVerifyFailed = 2
    }

    public class ChatClientException : Exception
    {
        public ChatClientException(string message) : base(message) { }

        public ChatClientException(string message, Exception innerException) : base(message, innerException) { }

        public ChatClientException(int code, string message) : base(message)
        {
            this.HResult = code;
        }
    }

    /// <summary>The saved login, stored as JSON by SaveLogin.</summary>
    public class LoginInfo
    {
        public string Version { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DisplayName { get; set; }
        public long Uid { get; set; }
    }

    /// <summary>What the host program (the app's AndroidConfig) tells the client about itself.</summary>
    public interface IPlatformInfo
    {
        ClientDeviceInfo GetClientDeviceInfo();
        /// <summary>The folder the client keeps its data in.</summary>
        string GetRootFolder();
        /// <summary>The text of the bundled connection.data settings (ClientConfig's text form).</summary>
        string GetClientConfig();
    }

    public class ClientDeviceInfo
    {
        public string DeviceID { get; set; }
        public string Idiom { get; set; }
        public string Model { get; set; }
        public string Platform { get; set; }
        public string Version { get; set; }
        public string VersionNumber { get; set; }
    }
}
