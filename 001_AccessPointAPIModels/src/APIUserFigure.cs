/*
 * Per-ID view with its UidType, a display name, and byte flags for muted and show-name.
 */
using Bellanex.Interfaces;

namespace AccessPoint.API.Models
{
    public class APIUserFigure
    {
        public long Id;
        public UidType IdType;
        public string DisplayName;
        public byte Muted;
        public byte ShowName;   
    }
}
