/*
 * Describes a change to chat group membership: who requested it, a nullable link owner, the kind
 * of change and the list of affected user IDs.
 */
using Bellanex.Interfaces;
using System;
using System.Collections.Generic;

namespace AccessPoint.API.Models
{
    public class APIChatGroupMemberChangeInfo
    {
        public long RequestBy { get; set; }
        public long? LinkOwner { get; set; }
        public ChatGroupMemberChangeType Type { get; set; }
        public List<long> Users { get; set; }
    }
}
