namespace Bellanex.Interfaces
{
    /// <summary>
    /// Values start at 1; a default 0 names no group kind.
    /// </summary>
    public enum ChatGroupType
    {
        ChatGroup_Public = 1,

        ChatGroup_School = 2,
        ChatGroup_SchoolClass = 3,
        ChatGroup_ZhiHui_Group=4,
        // A group whose subscribers only read.
        Channel = 5

    }
}
