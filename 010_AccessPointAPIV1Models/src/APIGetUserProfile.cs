namespace AccessPoint.API.V1.Models
{
    /// <summary>
    /// Asks for the profile of one user.
    /// </summary>
    public class APIGetUserProfile
    {
        public long Uid { get; set; }
    }
}
