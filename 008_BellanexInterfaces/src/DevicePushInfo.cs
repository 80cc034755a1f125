/*
 * Identifies one device for push delivery by its platform, provider and token, with value equality
 * over all three so instances can be compared or used as keys.
 */
using System;
using System.Collections.Generic;

namespace Bellanex.Interfaces
{
    public class DevicePushInfo:IEquatable<DevicePushInfo>
    {
        private string _provider;

        public Platform Platform { get; set; }
        /// <summary>
        /// Null is stored as an empty string, so Provider never returns null, and a null provider
        /// equals an empty one.
        /// </summary>
        public string Provider { get { return _provider;} set {_provider = value != null ? value : ""; } }
        public string DeviceToken { get; set; }

        public override bool Equals(object obj)
        {
            // Any object that is not a DevicePushInfo, including null, yields false.
            return Equals(obj as DevicePushInfo);
        }

        public bool Equals(DevicePushInfo other)
        {
            if (other != null)
            {
                // All three fields must match; string.Compare returns 0 for two null tokens, so
                // two entries without a token match if platform and provider agree.
                if (Platform == other.Platform &&
                    string.Compare(Provider, other.Provider) == 0 &&
                    string.Compare(DeviceToken, other.DeviceToken) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            var hashCode = 1052656350;
            // Each step multiplies the running value by a fixed constant, then adds the next
            // field's hash.
            hashCode = hashCode * -1521134295 + Platform.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Provider);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DeviceToken);
            return hashCode;
        }
    }
}
