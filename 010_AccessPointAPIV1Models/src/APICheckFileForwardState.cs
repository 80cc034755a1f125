/*
 * Pairs a byte type code with a path name string.
 */
using System;

namespace AccessPoint.API.V1.Models
{
    public class APICheckFileForwardState
    {
        public byte Type { get; set; }
        public string PathName { get; set; }
    }
}
