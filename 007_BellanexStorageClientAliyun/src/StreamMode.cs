namespace Bellanex.StorageClient.Aliyun
{
    /// <summary>
    /// Stream modes to be uploaded to OSS. Each method has pros and cons!
    /// </summary>
    public enum StreamMode
    {
        /// <summary>
        /// Automatic mode. Will use PartialFileStream if the file path exists, and SequenceInputStream if the input stream is partial
        /// </summary>
        Auto = 0,
        /// <summary>
        /// PartialFileStream mode uses Seek(), and is suitable for SMALL files. 
        /// If the file is too big, the seek() function will have problem positioning to a big offset.
        /// Also can only process full files. 
        /// Pro: only one open file descriptor, independent of gateway threads
        /// Con: Seek() only supports up to 2.1G without any warning or error
        /// </summary>
        PartialFileStream = 1,
        /// <summary>
        /// SequenceInputStream mode is the safest but it uses up file descriptors.
        /// Only support manual reading of full or partial file. 
        /// Pro: no Seek() is used, supports unlimited size file. 
        /// Con: opens too many file descriptors. Is really trying to emulate Seek() on a stream.
        /// </summary>
        SequenceInputStream = 2
    }
}
