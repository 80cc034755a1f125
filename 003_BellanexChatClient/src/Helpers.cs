/*
 * Converts between client concepts and AccessPoint API values and formats data for display. The
 * relationship helpers map a session type to an API relationship and build group-chat member items
 * for a mobile number, a teacher or a contact. The time helpers store a local daily window as one
 * or two millisecond ranges within a UTC day, using the local offset in effect now, and turn such
 * ranges back into local times. The remaining helpers extract phone-like numbers from text and
 * format byte counts.
 */
using AccessPoint.API.Models;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Bellanex.ChatClient
{
    public static class Helpers
    {
        /// <summary>
        /// Teacher sessions map to Contact without a voucher and to Manager with one. Parent
        /// sessions map to Subscriber without a voucher and to Guardian only when the voucher is a
        /// Student. Any other combination, including a Parent voucher of another type, throws
        /// InvalidOperationException. Each value is cast by number from the model enum to the API
        /// enum.
        /// </summary>
        public static APIRelationshipVia RelationshipFromSessionType(UidType sessionType, long voucher = 0, UidType voucherType = default(UidType))
        {
            switch (sessionType)
            {
                case UidType.Teacher:
                    if (voucher == 0)
                    {
                        return (APIRelationshipVia)global::AccessPoint.Models.RelationshipVia.Contact;
                    }
                    if (voucher != 0)
                    {
                        return (APIRelationshipVia)global::AccessPoint.Models.RelationshipVia.Manager;
                    }
                    break;
                case UidType.Parent:
                    if (voucher == 0)
                    {
                        return (APIRelationshipVia)global::AccessPoint.Models.RelationshipVia.Subscriber;
                    }
                    if (voucher != 0 && voucherType == UidType.Student)
                    {
                        return (APIRelationshipVia)global::AccessPoint.Models.RelationshipVia.Guardian;
                    }
                    break;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// The member is identified only by the mobile string: Uid and UidType are 0 and
        /// RelationshipVia is -1.
        /// </summary>
        public static APICreateGroupChatItem GroupMemberFromMobile(string mobileNumber, bool isAdmin = false)
        {
            return new APICreateGroupChatItem
            {
                Uid = 0L,
                UidType = 0,
                Relationship = (APIRelationshipVia)global::AccessPoint.Models.RelationshipVia.Mobile,
                RelationshipVia = -1L,
                RelationshipViaStr = mobileNumber,
                IsAdmin = isAdmin,
            };
        }

        /// <summary>
        /// Links the teacher through the school id carried in RelationshipVia.
        /// </summary>
        public static APICreateGroupChatItem GroupMemberFromTeacher(long userId, long schoolId, bool isAdmin = false)
        {
            return new APICreateGroupChatItem
            {
                Uid = userId,
                UidType = (int)UidType.Teacher,
                Relationship = (APIRelationshipVia)global::AccessPoint.Models.RelationshipVia.Guardian,
                RelationshipVia = schoolId,
                RelationshipViaStr = string.Empty,
                IsAdmin = isAdmin,
            };
        }

        /// <summary>
        /// Only the contact's Uid is copied; UidType stays 0.
        /// </summary>
        public static APICreateGroupChatItem GroupMemberFromContact(ContactItem contact, bool isAdmin = false)
        {
            return new APICreateGroupChatItem
            {
                Uid = contact.Uid,
                UidType = 0,
                Relationship = (APIRelationshipVia)global::AccessPoint.Models.RelationshipVia.Contact,
                RelationshipVia = -1L,
                RelationshipViaStr = string.Empty,
                IsAdmin = isAdmin,
            };
        }

        /// <summary>
        /// Turns a local time-of-day window into millisecond ranges within a UTC day, none ending
        /// past 86,400,000. Example at UTC+8: local 09:00–17:00 gives the single range
        /// 3,600,000–32,400,000. Local 06:00–10:00 gives 22:00 and 02:00 UTC, so utc1 &gt; utc2 and
        /// the window splits into 79,200,000–86,400,000 and 0–7,200,000.
        /// </summary>
        public static List<Tuple<int, int>> TimeSpanToUtc(TimeSpan start, TimeSpan end)
        {
            int timeaDayMs = (int)TimeSpan.FromDays(1).TotalMilliseconds;
            var localOffset = DateTimeOffset.Now.Offset;
            //相等，或相差整天，则为全部时间
            if (start == end || end - start == TimeSpan.FromDays(1))
            {
                return new List<Tuple<int, int>>()
                {
                    Tuple.Create(0, timeaDayMs),
                };
            }

            // Subtracting the offset can push a value below zero, and the next checks wrap it back
            // into the same day.
            int utc1 = (int)(start - localOffset).TotalMilliseconds;
            int utc2 = (int)(end - localOffset).TotalMilliseconds;
            if (utc1 < 0)
            {
                utc1 += timeaDayMs;
            }
            if (utc2 < 0)
            {
                utc2 += timeaDayMs;
            }
            // West of UTC an evening time falls on the next UTC day.
            if (utc1 >= timeaDayMs)
            {
                utc1 -= timeaDayMs;
            }
            if (utc2 >= timeaDayMs)
            {
                utc2 -= timeaDayMs;
            }
            // A range that crosses UTC midnight is split; when it ends exactly at UTC midnight,
            // the empty 0–0 tail is left out.
            if (utc1 > utc2)
            {
                var ret = new List<Tuple<int, int>>(2)
                {
                    Tuple.Create(utc1 ,timeaDayMs),
                };
                if (utc2 != 0)
                {
                    ret.Add(Tuple.Create(0, utc2));
                }
                return ret;
            }
            else
            {
                return new List<Tuple<int, int>>()
                {
                    Tuple.Create(utc1,utc2),
                };
            }
        }

        /// <summary>
        /// Reverses TimeSpanToUtc for a single range: it adds the current offset and wraps both
        /// values into one day. isNextDay is true when the local window passes local midnight; at
        /// UTC+8, 50,400,000–64,800,000 becomes 22:00–02:00 with isNextDay true.
        /// </summary>
        public static void TimesOfDayFromUtc(int startUtc, int endUtc, out TimeSpan start, out TimeSpan end, out bool isNextDay)
        {
            var localOffset = DateTimeOffset.Now.Offset;
            start = TimeSpan.FromMilliseconds(startUtc) + localOffset;
            end = TimeSpan.FromMilliseconds(endUtc) + localOffset;
            if (start < TimeSpan.Zero)
            {
                start += TimeSpan.FromDays(1);
            }
            if (end < TimeSpan.Zero)
            {
                end += TimeSpan.FromDays(1);
            }
            // Days > 0 means the sum reached a full day or more, as when a positive offset is
            // added late in the UTC day.
            if (start.Days > 0)
            {
                start -= TimeSpan.FromDays(1);
            }
            if (end.Days > 0)
            {
                end -= TimeSpan.FromDays(1);
            }
            isNextDay = start > end;
        }

        /// <summary>
        /// Places the offsets on today's date as UTC times and converts them to local DateTimes;
        /// the date comes from the local clock, not from UtcNow.
        /// </summary>
        public static (DateTime start, DateTime end) LocalTimeFromUtc(int startUtc, int endUtc)
        {
            var dO = DateTime.Now;
            var dOnly = new DateTime(dO.Year, dO.Month, dO.Day, 0, 0, 0, DateTimeKind.Utc);
            var utcStart = dOnly + TimeSpan.FromMilliseconds(startUtc);
            var utcEnd = dOnly + TimeSpan.FromMilliseconds(endUtc);
            return (utcStart.ToLocalTime(), utcEnd.ToLocalTime());
        }

        /// <summary>
        /// Only hour and minute are kept; the dates and seconds of the inputs are dropped.
        /// </summary>
        public static List<Tuple<int, int>> TimeToUTCOffset(DateTime start, DateTime end)
        {
            TimeSpan start1 = new TimeSpan(start.Hour, start.Minute, 0);
            TimeSpan end1 = new TimeSpan(end.Hour, end.Minute, 0);
            return TimeSpanToUtc(start1, end1);
        }

        /// <summary>
        /// Finds whole-word 11-digit numbers starting with 1, allowing one hyphen or whitespace
        /// after the third and seventh digits, so 138-1234 5678 matches. Each match keeps its
        /// separators.
        /// </summary>
        public static List<string> PhoneNumbersFromText(string text)
        {
            var ret = new List<string>();
            foreach (Match m in Regex.Matches(text, @"\b1\d{2}[-\s]?\d{4}[-\s]?\d{4}\b"))
            {
                ret.Add(m.Value);
            }
            return ret;
        }

        /// <summary>
        /// Finds any run of 11 digits starting with 1, with no separators and no word boundaries,
        /// so it can match inside a longer digit string.
        /// </summary>
        public static List<string> PhoneNumbersFromText2(string text)
        {
            var ret = new List<string>();
            foreach (Match m in Regex.Matches(text, @"1\d{10}"))
            {
                ret.Add(m.Value);
            }
            return ret;
        }

        /// <summary>
        /// Scales by 1000 with integer division and strict comparisons, so 1000 stays 1000 B, 1500
        /// shows 1 KB and 2,500,000 shows 2 MB. Beyond 1000 GB it returns an error text.
        /// </summary>
        public static string GetFileDisplaySize(long bytes)
        {
            if (bytes > 1000)
            {
                var KB = bytes / 1000;
                if (KB > 1000)
                {
                    var MB = KB / 1000;
                    if (MB > 1000)
                    {
                        var GB = MB / 1000;
                        if (GB > 1000)
                        {
                            return "错误文件大小";
                        }
                        return $"{GB} GB";
                    }
                    return $"{MB} MB";
                }
                return $"{KB} KB";
            }
            return $"{bytes} B";
        }
    }
}
