/*
 * Holds a byte type code plus media file and original file strings.
 */
using System;

namespace AccessPoint.API.V1.Models
{
    public class APIProcessUploadedMediaFile
    {
        public byte Type { get; set; }
        public string MediaFile { get; set; }
        public string OriginalFile { get; set; }
    }
}
