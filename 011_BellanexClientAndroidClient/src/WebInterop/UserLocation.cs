namespace WebInterop
{
    /// <summary>
    /// Serialized by Storefront.ToJSFunctionCall, so property names here become the JSON keys the
    /// page receives.
    /// </summary>
    public class UserLocation
    {
        // See docs: https://developer.mozilla.org/en-US/docs/Web/API/Geolocation

        public long Timestamp { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }

        /// <summary>
        /// Accuracy in meters.
        /// </summary>
        public double AccuracyXY { get; set; }

        /// <summary>
        /// Accuracy in meters.
        /// </summary>
        public double AccuracyZ { get; set; }
    }
}
