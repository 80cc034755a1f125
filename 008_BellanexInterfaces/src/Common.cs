/*
 * Numbered enumerations naming a device platform and four store visibility settings.
 */
namespace Bellanex.Interfaces
{
    public enum Platform
    {
        Windows = 0,
        IOS = 1,
        Android = 2,
    }

    public enum StoreVisibility
    {
        Default = 0,
        Disabled = 1,
        Prompt = 2,
        Enabled = 3,
    }
}
