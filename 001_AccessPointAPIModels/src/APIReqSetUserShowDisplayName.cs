/*
 * Targets one ID of a given UidType with a byte show-display-name flag.
 */
using Bellanex.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace AccessPoint.API.Models
{
    public class APIReqSetUserShowDisplayName
    {
        public long Id;
        public UidType IdType;
        public byte ShowDisplayName;
    }
}
