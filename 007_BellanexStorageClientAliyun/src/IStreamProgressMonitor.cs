/*
 * Declares an event that reports stream transfer progress with OSS progress arguments.
 */
using System;
using Aliyun.OSS;

namespace Bellanex.StorageClient.Aliyun
{
    public interface IStreamProgressMonitor
    {
        event EventHandler<StreamTransferProgressArgs> StreamTransferProgress;
    }
}
