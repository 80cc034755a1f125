namespace Bellanex.StorageClient.Aliyun
{
    /// <summary>
    /// The temporary upload credentials the server hands out: where to put the object and the key
    /// pair with its security token.
    /// </summary>
    public class AccessToken_Aliyun
    {
        public string EndpointName { get; set; }
        public string AccessKeyId { get; set; }
        public string AccessKeySecret { get; set; }
        public string SecurityToken { get; set; }
        public string BucketName { get; set; }
    }
}
