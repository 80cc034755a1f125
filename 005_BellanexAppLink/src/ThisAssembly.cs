/*
 * Constants describing the source-control state this assembly was built from, such as branch,
 * commit and tag, and its version split into major, minor and patch parts. All are strings except
 * IsDirty, which has a string twin in IsDirtyString.
 */
using System;

internal class ThisAssembly
{
    public class Git
    {
        public const bool IsDirty = false;
        public const String IsDirtyString = "false";
        public const String Branch = "master";
        public const String Commit = "3486d67";
        public const String Sha = "3486d67c07635a8e1cc3f1924f877737f9045195";
        public const String Commits = "0";
        public const String Tag = "0.7.0";
        public const String BaseTag = "0.7.0";
        public class BaseVersion
        {
            public const String Major = "0";
            public const String Minor = "7";
            public const String Patch = "0";
        }
        /// <summary>
        /// SemVer adds a label and its source to the same three parts.
        /// </summary>
        public class SemVer
        {
            public const String Major = "0";
            public const String Minor = "7";
            public const String Patch = "0";
            public const String Label = "";
            public const String DashLabel = "";
            public const String Source = "Tag";
        }
    }
}
