/*
 * Builds an STS policy document that allows only object upload and multipart-upload abort on one
 * bucket and object path. It inserts the stored names into a JSON template.
 */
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
            // Bucket and object names are JSON-escaped before insertion.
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
.Replace("BUCKET_NAME", JsonEscapeName(_BucketName))
.Replace("OBJECT_NAME", JsonEscapeName(_ObjectName))
            ;
        }

        private static string JsonEscapeName(string value)
        {
            if (value == null)
                return "";
            var sb = new System.Text.StringBuilder();
            foreach (char c in value)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < 0x20)
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
