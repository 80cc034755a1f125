namespace Bellanex.StorageClient.Aliyun
{
    public class AliyunUploadPolicy : IAliyunPolicyProvider
    {
        string _BucketName;
        string _ObjectName;

        public AliyunUploadPolicy(string bucketName, string objectName)
        {
            _BucketName = bucketName;
            _ObjectName = objectName;
        }

        public string GetPolicy()
        {
            // Bucket and object names are inserted as given, with no JSON escaping, so a quote or
            // backslash in a name changes the policy text.
            return 
@"{
  ""Statement"": [
    {
      ""Action"": [
        ""oss:PutObject"",
        ""oss:AbortMultipartUpload""
      ],
      ""Effect"": ""Allow"",
      ""Resource"": [""acs:oss:*:*:BUCKET_NAME/OBJECT_NAME""]
    }
  ],
  ""Version"": ""1""
}"
.Replace("BUCKET_NAME", _BucketName)
.Replace("OBJECT_NAME", _ObjectName)
            ;
        }
    }
}
