// Stand-in for Microsoft.AppCenter and Microsoft.AppCenter.Analytics: analytics is an outside
// service, so Start only records that it was asked for and nothing is sent.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
    }
}
