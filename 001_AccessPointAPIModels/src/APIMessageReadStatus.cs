namespace AccessPoint.API.Models
{
    /// <summary>
    /// A message's read status, stored in its Status byte.
    /// </summary>
    public enum APIMessageReadStatus : byte
    {
        Arrived = 1
    }
}
