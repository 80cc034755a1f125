// Stand-in for Xam.Plugin.DeviceInfo: the facts are read from this machine.
using System;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform { Unknown, Android, iOS, WindowsPhone, Windows, Tizen, macOS, tvOS, watchOS, GTK }

    public enum Idiom { Unknown, Phone, Tablet, Desktop, TV, Watch, Car }
}

namespace Plugin.DeviceInfo
{
    using Plugin.DeviceInfo.Abstractions;

    public class DeviceInfoImplementation
    {
        public string Id => Environment.MachineName;
        public string Model => Environment.OSVersion.Platform.ToString();
        public Idiom Idiom => Idiom.Phone;
        public Platform Platform => Platform.Android;
        public string Version => VersionNumber.ToString();
        public Version VersionNumber => Environment.OSVersion.Version;
    }
}
