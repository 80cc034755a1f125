/*
 * Checks the Android API level and detects vendor system builds by reading system properties. Each
 * IsRunning check is true only when the property named by its constant holds a non-empty value.
 */
using System;
using Android.OS;

namespace Bellanex.Client.AndroidClient.Utilities
{
    public static class OSHelpers
    {
        public const string MIUI = "ro.miui.ui.version.name";
        public const string EMUI = "ro.build.version.emui";
        public const string ColorOS = "ro.build.version.opporom";
        public const string FuntouchOS = "ro.selvabex.os.version";
        public const string Smartisan = "ro.smartisan.version";
        public const string Flyme = "FLYME";
        public const string Qiku = "QIKU";

        /// <summary>
        /// Both overloads compare the device's SDK level with the given one, so a device at exactly
        /// that level passes.
        /// </summary>
        public static bool IsSystemVersionAtLeast(BuildVersionCodes version) =>
            (int) Build.VERSION.SdkInt >= (int) version;

        public static bool IsSystemVersionAtLeast(int code) => Build.VERSION.SdkInt >= (BuildVersionCodes) code;

        /// <summary>
        /// Calls android.os.SystemProperties.get(String) through Java reflection. Any failure is
        /// swallowed and yields null, which the checks treat as not running that system.
        /// </summary>
        private static string GetBuildProperties(string key)
        {
            string value = null;
            try
            {
                value = (string) Java.Lang.Class.ForName("android.os.SystemProperties")
                                     .GetMethod("get", Java.Lang.Class.FromType(typeof(Java.Lang.String)))
                                     .Invoke(null, key);
            }
            catch
            {
            }

            return value;
        }

        public static bool IsRunningMIUI() => !string.IsNullOrEmpty(GetBuildProperties(MIUI));

        public static bool IsRunningEMUI() => !string.IsNullOrEmpty(GetBuildProperties(EMUI));

        public static bool IsRunningColorOS() => !string.IsNullOrEmpty(GetBuildProperties(ColorOS));

        public static bool IsRunningFuntouchOS() => !string.IsNullOrEmpty(GetBuildProperties(FuntouchOS));
    }
}
