/*
 * Targets one ID of a given UidType and gives it a remark name string.
 */
using Bellanex.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace AccessPoint.API.Models
{
    public class APIReqSetUserRemarkName
    {
        public long Id;
        public UidType IdType;
        public string Name;
    }
}
