/*
 * Targets one ID of a given UidType and sets its muted byte.
 */
using Bellanex.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace AccessPoint.API.Models
{
    public class APIReqSetUserMute
    {
        public long Id;
        public UidType IdType;
        public byte Muted;
    }
}
