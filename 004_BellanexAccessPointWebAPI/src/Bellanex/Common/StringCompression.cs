using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Bellanex.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// Reads text the server sent compressed: Base64 of the GZip of the UTF-8 bytes.
        /// </summary>
        public static string Decompress(this string compressedText)
        {
            var bytes = Convert.FromBase64String(compressedText);
            using (var input = new MemoryStream(bytes))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
