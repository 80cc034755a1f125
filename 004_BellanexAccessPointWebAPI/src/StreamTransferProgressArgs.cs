/*
 * Event arguments reporting a stream transfer's bytes so far and its total, both set only by the
 * constructor.
 */
using System;

namespace Bellanex.AccessPoint.WebAPI
{
    public class StreamTransferProgressArgs : EventArgs
    {
        public StreamTransferProgressArgs(long transferred, long total)
        {
            TransferredBytes = transferred;
            TotalBytes = total;
        }
        public long TransferredBytes { get; private set; }
        public long TotalBytes { get; private set; }
    }
}
