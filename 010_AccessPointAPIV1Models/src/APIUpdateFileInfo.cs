/*
 * Holds a byte type code, a path name and a long file size.
 */
using System;

namespace AccessPoint.API.V1.Models
{
    public class APIUpdateFileInfo
    {
        public byte Type { get; set; }
        public string PathName { get; set; }
        public long FileSize { get; set; }
    }
}
