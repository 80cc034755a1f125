using System;
using System.IO;
using System.Threading;
using Aliyun.OSS;

namespace Bellanex.StorageClient.Aliyun
{
    public static class MultipartUploadUtility
    {
        /// <summary>
        /// Uploads the stream to bucket/key in parts of partSize bytes, in order, and reports the
        /// bytes sent of the whole stream. PartialFileStream mode reopens the file of a FileStream
        /// for each part; SequenceInputStream mode (and any stream that is not a file) reads the
        /// parts one after another without seeking. Blocks until the last part is sent.
        /// </summary>
        public static void UploadMultipart(OssClient client, string bucketName, string key, Stream stream, int partSize, StreamMode mode, EventHandler<StreamTransferProgressArgs> streamTransferProgress, CancellationToken cancellationToken)
        {
            var fileSize = stream.Length;
            var partCount = (int)Math.Max(1, (fileSize + partSize - 1) / partSize);
            var fileStream = stream as FileStream;
            var usePartialFileStream = fileStream != null && mode != StreamMode.SequenceInputStream && File.Exists(fileStream.Name);
            var buffer = usePartialFileStream ? null : new byte[partSize];
            long uploaded = 0;

            for (var i = 0; i < partCount; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var skipBytes = (long)partSize * i;
                var size = (int)Math.Min(partSize, fileSize - skipBytes);
                Stream part;
                if (usePartialFileStream)
                {
                    part = new PartialFileStream(fileStream.Name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, skipBytes, size);
                }
                else
                {
                    var read = 0;
                    while (read < size)
                    {
                        var n = stream.Read(buffer, read, size - read);
                        if (n == 0)
                        {
                            break;
                        }
                        read += n;
                    }
                    size = read;
                    part = new MemoryStream(buffer, 0, size, false);
                }

                using (part)
                {
                    var done = uploaded;
                    client.UploadPart(new UploadPartRequest(bucketName, key) {
                        PartNumber = i + 1,
                        InputStream = part,
                        PartSize = size,
                        StreamTransferProgress = (s, e) => streamTransferProgress?.Invoke(s, new StreamTransferProgressArgs(done + e.TransferredBytes, fileSize))
                    });
                }
                uploaded += size;
            }
        }
    }
}
