using System;

namespace Bellanex.Models.Common
{
    /// <summary>
    /// A member's roles in a school, combined as flags (read with HasFlag).
    /// </summary>
    [Flags]
    public enum UserRoleInSchool
    {
        Teacher = 1,
        Administrator = 2
    }
}
