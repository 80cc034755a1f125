/*
 * A file stream opened at a start offset that reports end of data once a set end position is
 * reached. One region of a file can then be read as if it were a whole stream.
 */
using System.IO;

namespace Bellanex.StorageClient.Aliyun
{
    internal class PartialFileStream : FileStream
    {
        public PartialFileStream(string path, FileMode mode, FileAccess access, FileShare share, long startPosition, long length) : base(path, mode, access, share)
        {
            this.Seek(startPosition, SeekOrigin.Begin); // position start at startPosition
            ReadTillPosition = startPosition + length;  // read till ReadTillPosition
        }

        /// <summary>
        /// The end position is settable, so the readable region can be moved after construction.
        /// </summary>
        public long ReadTillPosition { get; set; }      // modify ending position

        public override int Read(byte[] array, int offset, int count)
        {
            if (Position >= ReadTillPosition)
            {
                return 0;
            }

            if (Position + count > ReadTillPosition)
            {
                // For example, with end 100, position 90 and count 64, count becomes 10. The cast
                // stays in range because the gap is smaller than count.
                count = (int)(ReadTillPosition - Position);
            }

            return base.Read(array, offset, count);
        }
    }
}
