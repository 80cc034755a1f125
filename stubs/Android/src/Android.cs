// Stand-in for Mono.Android's Android namespace: Manifest.Permission names and the platform's own
// resource ids (android.R).
using Android.Content.Res;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android
{
    /// <summary>
    /// Permission holds six names and Resource six ids, far fewer than the platform's classes, so
    /// any other name used against them fails to compile.
    /// </summary>
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string Camera = "android.permission.CAMERA";
        }
    }

    /// <summary>The platform's own resource ids (android.R).</summary>
    public static class Resource
    {
        public static class Color
        {
            public const int Transparent = 17170445;
            public const int HoloGreenLight = 17170452;
        }

        public static class Drawable
        {
            public const int IcDialogAlert = 17301543;
            public const int IcInputAdd = 17301547;
        }

        public static class Id
        {
            public const int Home = 16908332;
            public const int Content = 16908290;
        }
    }
}
