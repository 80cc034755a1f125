namespace Bellanex.Client.AndroidClient.Notifications
{
    /// <summary>
    /// The push service in use, as each push receiver stores it under the "PushProvider" setting
    /// (-1: none registered yet).
    /// </summary>
    public enum PushProvider
    {
        JiGuang = 0,
        GalvoRio = 1,
        XiaoMi = 2,
        Lanbetec = 3,
        Selvabex = 4
    }
}
