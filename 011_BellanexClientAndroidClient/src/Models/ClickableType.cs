namespace Bellanex.Client.AndroidClient.Models
{
    /// <summary>
    /// Kind of a tappable element in a message, as the spans of Spannables/ tell them apart.
    /// </summary>
    public enum ClickableType
    {
        User,
        DateTime,
        Link
    }
}
