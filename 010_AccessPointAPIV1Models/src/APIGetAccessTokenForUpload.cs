/*
 * Holds a single file name string.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIGetAccessTokenForUpload
    {
        public string Filename { get; set; }
    }
}
