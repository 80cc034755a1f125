/*
 * Per-user status for one notification. The outer type holds the notification and group IDs plus
 * an array of user items. Each user item holds a byte status, an optional update time and a list
 * of delivery records, each with a method, an optional time and status text.
 */
using Bellanex.Interfaces;
using System;
using System.Collections.Generic;

namespace AccessPoint.API.Models
{
    public class APINotificationStatusInfo
    {
        public long ID { get; set; }
        public long ChatGroup_ID { get; set; }  
        public APINotificationStatusInfoItem[] UserStatus { get; set; }
      
    }
    public class APINotificationStatusInfoItem
    {
        public long User_ID { get; set; } 
        public byte Status { get; set; }
        public List<APIZhiHuiDeliveryRecord> Records { get; set; }
        public long? UpdateTime { get; set; }  
    }
    public class APIZhiHuiDeliveryRecord
    {
        public string Method { get; set; }
        public long? DateTime { get; set; }  //using class time span
        public string Status { get; set; }  
    }
}
