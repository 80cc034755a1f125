namespace AccessPoint.Models
{
    /// <summary>
    /// How a group member is related to the one who adds them; cast to APIRelationshipVia, so the
    /// kinds that have a twin there keep its number (Contact, Mobile = Phone, Manager = School).
    /// </summary>
    public enum RelationshipVia
    {
        Mobile = 3,
        Contact = 4,
        Manager = 5,
        Subscriber = 6,
        Guardian = 7
    }
}
