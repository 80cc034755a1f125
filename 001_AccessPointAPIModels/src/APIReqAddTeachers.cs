/*
 * Pairs a school ID with a list of 64-bit IDs.
 */
using System;
using System.Collections.Generic;

namespace AccessPoint.API.Models
{
    public class APIReqAddTeachers
    {
        public long SchoolID;
        public List<Int64> Ids;
    }
}
