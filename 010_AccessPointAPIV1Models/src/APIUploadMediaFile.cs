/*
 * Pairs a byte type code with an original file name string.
 */
using System;

namespace AccessPoint.API.V1.Models
{
    public class APIUploadMediaFile
    {
        public byte Type { get; set; }
        public string OriginalFile { get; set; }
    }
}
