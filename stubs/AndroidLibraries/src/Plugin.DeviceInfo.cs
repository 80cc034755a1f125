// Stand-in for Xam.Plugin.DeviceInfo: the facts are this machine's, as the Android stand-in's Build
// gives them (its name as id and model, the Android release as version).
using System;
using Android.OS;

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
        public string Id => System.Environment.MachineName;
        public string Model => Build.Model;
        public Idiom Idiom => Idiom.Phone;
        public Platform Platform => Platform.Android;
        public string Version => Build.VERSION.Release;
        public Version VersionNumber => System.Version.TryParse(Version.Contains('.') ? Version : Version + ".0", out var v) ? v : new Version(0, 0);
    }
}
