// Stands in for the Aliyun OSS SDK (Aliyun.OSS), which is not served: only the members this
// project calls. Each part is sent over HTTP as PUT {endpoint}/{bucket}/{key}?partNumber=N
// (part 1 starts the object, later parts are appended in order), carrying the key id and the
// security token in the headers x-oss-access-key-id and x-oss-security-token; the server
// replacement stores the object there.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Aliyun.OSS.Common;
using Aliyun.OSS.Common.Authentication;

namespace Aliyun.OSS.Common
{
    public class ClientException : Exception
    {
        public ClientException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}

namespace Aliyun.OSS.Common.Authentication
{
    public interface ICredentials
    {
        string AccessKeyId { get; }
        string AccessKeySecret { get; }
        string SecurityToken { get; }
    }

    public class DefaultCredentials : ICredentials
    {
        public DefaultCredentials(string accessKeyId, string accessKeySecret, string securityToken)
        {
            AccessKeyId = accessKeyId;
            AccessKeySecret = accessKeySecret;
            SecurityToken = securityToken;
        }

        public string AccessKeyId { get; private set; }
        public string AccessKeySecret { get; private set; }
        public string SecurityToken { get; private set; }
    }

    public interface ICredentialsProvider
    {
        ICredentials GetCredentials();
    }

    public class DefaultCredentialsProvider : ICredentialsProvider
    {
        private readonly ICredentials _Credentials;

        public DefaultCredentialsProvider(ICredentials credentials)
        {
            _Credentials = credentials;
        }

        public ICredentials GetCredentials()
        {
            return _Credentials;
        }
    }
}

namespace Aliyun.OSS
{
    public class StreamTransferProgressArgs : EventArgs
    {
        public StreamTransferProgressArgs(long transferredBytes, long totalBytes)
        {
            TransferredBytes = transferredBytes;
            TotalBytes = totalBytes;
        }

        public long TransferredBytes { get; private set; }
        public long TotalBytes { get; private set; }
    }

    public class UploadPartRequest
    {
        /// <summary>
        /// The Aliyun SDK's part request also takes the multipart upload id that
        /// InitiateMultipartUpload returns. This stub has no such id, so a part is placed by
        /// bucket, key and part number alone.
        /// </summary>
        public UploadPartRequest(string bucketName, string key)
        {
            BucketName = bucketName;
            Key = key;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public int PartNumber { get; set; }
        public Stream InputStream { get; set; }
        public long PartSize { get; set; }
        public EventHandler<StreamTransferProgressArgs> StreamTransferProgress { get; set; }
    }

    public class OssClient
    {
        private static readonly HttpClient _Client = new HttpClient();
        private readonly Uri _Endpoint;
        private readonly ICredentialsProvider _CredentialsProvider;

        public OssClient(string endpoint, ICredentialsProvider credsProvider)
        {
            _Endpoint = new Uri(endpoint.Contains("://") ? endpoint : "http://" + endpoint);
            _CredentialsProvider = credsProvider;
        }

        /// <summary>
        /// Sends PartSize bytes of InputStream as part PartNumber and blocks until the server has
        /// taken it; a reply other than success raises ClientException.
        /// </summary>
        public void UploadPart(UploadPartRequest request)
        {
            // The Aliyun SDK signs each request with AccessKeySecret in an Authorization header
            // and returns an UploadPartResult carrying the part's ETag. This stub sends no
            // signature, never reads the secret and returns nothing.
            var uri = $"{_Endpoint.ToString().TrimEnd('/')}/{request.BucketName}/{request.Key}?partNumber={request.PartNumber}";
            var credentials = _CredentialsProvider.GetCredentials();
            using (var message = new HttpRequestMessage(HttpMethod.Put, uri))
            {
                message.Content = new ProgressContent(request.InputStream, request.PartSize, request.StreamTransferProgress, this);
                message.Headers.TryAddWithoutValidation("x-oss-access-key-id", credentials.AccessKeyId);
                message.Headers.TryAddWithoutValidation("x-oss-security-token", credentials.SecurityToken);
                HttpResponseMessage reply;
                try
                {
                    reply = _Client.SendAsync(message).GetAwaiter().GetResult();
                }
                catch (HttpRequestException e)
                {
                    throw new ClientException("Upload of part " + request.PartNumber + " failed: " + e.Message, e);
                }
                using (reply)
                {
                    // An error reply raises ClientException here, whereas the Aliyun SDK raises
                    // OssException for errors the server returns.
                    if (!reply.IsSuccessStatusCode)
                    {
                        throw new ClientException($"Upload of part {request.PartNumber} failed: {(int)reply.StatusCode} {reply.ReasonPhrase}");
                    }
                }
            }
        }

        /// <summary>
        /// Copies the part to the wire in blocks and reports the bytes sent after each block.
        /// </summary>
        private class ProgressContent : HttpContent
        {
            private readonly Stream _Source;
            private readonly long _Length;
            private readonly EventHandler<StreamTransferProgressArgs> _Progress;
            private readonly object _Sender;

            public ProgressContent(Stream source, long length, EventHandler<StreamTransferProgressArgs> progress, object sender)
            {
                _Source = source;
                _Length = length;
                _Progress = progress;
                _Sender = sender;
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                var buffer = new byte[64 * 1024];
                long sent = 0;
                while (sent < _Length)
                {
                    var n = await _Source.ReadAsync(buffer, 0, (int)Math.Min(buffer.Length, _Length - sent)).ConfigureAwait(false);
                    if (n == 0)
                    {
                        break;
                    }
                    await stream.WriteAsync(buffer, 0, n).ConfigureAwait(false);
                    sent += n;
                    _Progress?.Invoke(_Sender, new StreamTransferProgressArgs(sent, _Length));
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                length = _Length;
                return true;
            }
        }
    }
}
