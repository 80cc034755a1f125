/*
 * Asks for messages of one ID and its UidType between two times, with a maxmsgnum limit.
 */
using Bellanex.Interfaces;

namespace AccessPoint.API.Models
{
    public class APIGetMessages
    {
        public long id;
        public UidType uidtype;
        public long sinceTime; //起始时间（包含）
        public long toTime;    //终止时间（包含）
        public int maxmsgnum;
    }
}
