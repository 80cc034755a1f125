/*
 * Checks Helpers.TimeSpanToUtc under a fixed UTC-5 zone. It sets TZ, clears TimeZoneInfo's cache
 * so the local zone is read again, and restores both in finally.
 */
using System;
using Bellanex.ChatClient;
using Xunit;

namespace Bellanex.Tests.ChatClient
{
    /// <summary>Changes the process's time zone, so it runs with no other test beside it.</summary>
    [CollectionDefinition("TimeZone", DisableParallelization = true)]
    public class TimeZoneCollection { }

    [Collection("TimeZone")]
    public class QuietHoursTests
    {
        [Fact]
        public void An_evening_window_west_of_UTC_is_wrapped_into_the_UTC_day_and_split_at_midnight()
        {
            var saved = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT+5");
            TimeZoneInfo.ClearCachedData();
            try
            {
                // 18:00 to 23:00 at UTC-5 is 23:00 to 04:00 UTC.
                var ranges = Helpers.TimeSpanToUtc(TimeSpan.FromHours(18), TimeSpan.FromHours(23));
                // 23:00 is 23 × 3,600,000 = 82,800,000 ms and the UTC day ends at 86,400,000. The
                // window crosses midnight, so it is split, with the second part running from 0 to
                // 4 × 3,600,000 = 14,400,000.
                Assert.Equal(new[] { Tuple.Create(82800000, 86400000), Tuple.Create(0, 14400000) }, ranges);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", saved);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
