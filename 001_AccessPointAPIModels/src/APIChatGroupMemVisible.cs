/*
 * Pairs a group ID with a flag for whether its members are invisible.
 */
using System;

namespace AccessPoint.API.Models
{
    public class APIChatGroupMemVisible
    {
        public long Gid;
        public Boolean MemberInvisible;
    }
}
