// Stand-in for Mono.Android's Android.Provider and Android.Database namespaces: the content providers
// the app queries (contacts) have no data on this machine, so queries give an empty cursor.
using System;
using Android.Runtime;

namespace Android.Database
{
    public interface ICursor : IJavaObject
    {
        int Count { get; }
        bool MoveToNext();
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
    }

    internal sealed class EmptyCursor : Java.Lang.Object, ICursor
    {
        public int Count => 0;
        public bool MoveToNext() => false;
        public bool MoveToFirst() => false;
        public int GetColumnIndex(string columnName) => -1;
        public int GetColumnIndexOrThrow(string columnName) => throw new ArgumentException("column '" + columnName + "' does not exist");
        /// <summary>
        /// Reading a column throws InvalidOperationException here, where an Android cursor with no
        /// row under it throws CursorIndexOutOfBoundsException.
        /// </summary>
        public string GetString(int columnIndex) => throw new InvalidOperationException("Empty cursor");
        public int GetInt(int columnIndex) => throw new InvalidOperationException("Empty cursor");
        public long GetLong(int columnIndex) => throw new InvalidOperationException("Empty cursor");
        public void Close() { }
    }
}

namespace Android.Provider
{
    public static class ContactsContract
    {
        public static class Contacts
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/contacts");
        }

        public static class CommonDataKinds
        {
            public static class Phone
            {
                public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/data/phones");
            }
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";
    }

    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
        public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";
    }
}
