namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Where a user's profile was reached from, passed to UserInfo as the int extra "VoucherType";
    /// it chooses the prefilled text of a contact request. The values follow the UidType of the
    /// voucher that the callers pass: a user's card, a class (group) or a school's push.
    /// </summary>
    public enum RoutingVoucherType
    {
        Invalid = -1,
        Card = 0,
        Lesson = 1,
        Push = 2
    }
}
