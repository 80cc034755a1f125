/*
 * Numbers two media file kinds, Image as 1 and Cover_Image as 2, with no member for 0.
 */
namespace AccessPoint.API.V1.Models
{
    public enum MediaFileTypes : int
    {
        Image = 1,
        Cover_Image = 2
    }
}
