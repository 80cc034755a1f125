/*
 * Holds the header names, command name and JavaScript call template shared with a web page, and
 * formats a location into that call.
 */
using System;
using WebInterop;

namespace RENVILIN.Shared.WebInterop
{
    public static class Storefront
    {
        public const string HeaderUserId = "RENVILIN-User-ID";
        public const string HeaderSessionKey = "RENVILIN-Session-Key";

        public const string CommandGetGeolocation = "GetGeolocation";

        public const string GeolocationFunctionSignature = "onNewGeoLocation({0})";

        /// <summary>
        /// Serializes the location to JSON with Newtonsoft and puts it in the template's
        /// parentheses, giving onNewGeoLocation followed by the JSON object.
        /// </summary>
        public static string ToJSFunctionCall(this UserLocation location) =>
            String.Format(GeolocationFunctionSignature,
                Newtonsoft.Json.JsonConvert.SerializeObject(location));
    }
}
