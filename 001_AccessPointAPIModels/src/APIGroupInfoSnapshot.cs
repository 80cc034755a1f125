/*
 * Records a group's version, initial ID, display name, avatar URI, type, shared settings object
 * and member ID list.
 */
using System;
using System.Collections.Generic;

namespace AccessPoint.API.Models
{
    public class APIGroupInfoSnapshot
    {
        public int Version;    //0: Initial Version.
        public long InitialID;
        public string DisplayName; 
        public string AvatarUri;   
        /// <summary>
        /// Stored as a byte here, whereas APIGroupChatInfo uses the ChatGroupType enum.
        /// </summary>
        public byte ChatGroupType;
        public APIGroupChatSettings Settings;
        public List<long> Members;
    }
}
