namespace Bellanex.AppLink
{
    /// <summary>
    /// These values are written into the JSON as Type discriminators. Renaming a constant changes
    /// the wire format.
    /// </summary>
    public static class AppLinkTypes
    {
        /// <summary>
        /// V1
        /// </summary>
        public const string UserInfo_V1 = nameof(UserInfo_V1);
        /// <summary>
        /// V1
        /// </summary>
        public const string ChatGroupInfo_V1 = nameof(ChatGroupInfo_V1);

        /// <summary>
        /// V2
        /// </summary>
        public const string UserInfo_V2 = nameof(UserInfo_V2);
        /// <summary>
        /// V2
        /// </summary>
        public const string ChatGroupInfo_V2 = nameof(ChatGroupInfo_V2);


        /// <summary>
        /// V1
        /// </summary>
        public const string SchoolInfo_V1 = nameof(SchoolInfo_V1);
    }
}
