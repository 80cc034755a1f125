/*
 * School link registered only at level 3, with the "o" prefix; its ID is fixed at construction and
 * comes from JSON through the marked constructor.
 */
using System;

namespace Bellanex.AppLink
{
    public class AppLink_SchoolInfo_V1 : IAppLink
    {
        public string Type => AppLinkTypes.SchoolInfo_V1;

        public string Prefix => "o";

        public long School_ID { get; }
        public string Name { get; set; }
        public string Avatar { get; set; }

        [Newtonsoft.Json.JsonConstructor]
        public AppLink_SchoolInfo_V1(long school_id, string name, string avatar)
        {
            School_ID = school_id;
            Name = name;
            Avatar = avatar;
        }
    }
}
