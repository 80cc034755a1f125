/*
 * Describes a file by a byte type, a path, a size and an optional expiry time.
 */
using System;

namespace AccessPoint.API.Models
{
    public class APIFileInfo
    {
        public byte Type;
        public string Path;
        public long FileSize;
        public long? ExpireTime;
    }
}
