namespace AccessPoint.API.Models
{
    /// <summary>
    /// The kind of media file uploaded; Cover has the value of MediaFileTypes.Cover_Image.
    /// </summary>
    public enum APIUploadMediaFileTypes : byte
    {
        Cover = 2
    }
}
