/*
 * Pairs a group ID with a flag saying members could not view member info.
 */
using System;

namespace AccessPoint.API.Models
{
    public class APIChatGroupViewMemberInfo
    {
        public long Gid;
        public Boolean CouldNotViewMemberInfo;
    }
}
