/*
 * Template-driven text messages. A message carries a template id plus named parameter values. A
 * resolver turns that id into a template. A V1 template maps combinations of MatchConditions flags
 * to ordered arrays of TextPart, where each part is either literal text or the name of a parameter
 * to fill in. GetTextParts picks the array for an exact flag combination and falls back to the
 * Default entry. MessageTemplateResolver exposes one shared resolver instance.
 */
using System;
using System.Collections.Generic;

namespace Bellanex.MessageTypes
{
    /// <summary>
    /// The resolver compares these ids with string ==, which is an exact, case-sensitive value
    /// comparison.
    /// </summary>
    public static class MessageTemplateIds
    {
        public static class MultiPartTextMessage
        {
            public const String SchoolMemberJoined = "SchoolMemberJoined";
        }
    }

    /// <summary>
    /// Version is get-only on the interface, so implementations may fix it, as
    /// MultiPartTextMessage_V1 does, or make it settable, as MultiPartTextMessage does.
    /// </summary>
    public interface IMultiPartTextMessage
    {
        int Version { get; }
        String Template { get; set; }
        String Text { get; set; }
    }

    public class MultiPartTextMessage : IMultiPartTextMessage
    {
        public enum Versions
        {
            Version_1 = 1,

            /// <summary>
            /// Min_Version and Max_Version are both Version_1, so the supported range is just
            /// version 1.
            /// </summary>
            Min_Version = Version_1,
            Max_Version = Version_1
        }

        /// <summary>
        /// Settable, unlike the fixed value on MultiPartTextMessage_V1, so any version number can
        /// be stored here.
        /// </summary>
        public int Version { get; set; }
        public String Template { get; set; }
        public String Text { get; set; }
    }

    public class MultiPartTextMessage_V1 : IMultiPartTextMessage
    {
        public String Template { get; set; }
        /// <summary>
        /// Keys are parameter names such as those in MultiPartTextMessageConstants.ParameterNames,
        /// which TextPart.Parameter refers to. GetParameterWithExpectedType reads values from this
        /// dictionary and also checks each value's type code.
        /// </summary>
        public Dictionary<String, TextPartParameter_V1> Parameters { get; set; }

        public String Text { get; set; }
        /// <summary>
        /// Initialised to 1 and get-only, so nothing can assign a different version through this
        /// property.
        /// </summary>
        public int Version { get; } = 1;
    }

    public interface IMultiPartTextMessageTemplate
    {
        int Version { get; }
    }

    public class MultiPartTextMessageTemplate : IMultiPartTextMessageTemplate
    {
        public enum Versions
        {
            Version_1 = 1,

            Min_Version = Version_1,
            Max_Version = Version_1
        }

        public int Version { get; set; }
    }

    public static class MultiPartTextMessageConstants
    {
        public static class ParameterNames
        {
            /// <summary>
            /// These are static readonly rather than const, so they cannot appear as switch case
            /// labels or attribute arguments.
            /// </summary>
            public static readonly String Initial_User = "Initial_User";
            public static readonly String Target_User = "Target_User";
            public static readonly String School = "School";
        }
    }

    public class MultiPartTextMessageTemplate_V1 : IMultiPartTextMessageTemplate
    {
        /// <summary>
        /// Bits 0 and 1 describe the initial user and bits 2 and 3 the target user, giving
        /// Not_Matched = 1, Matched = 2, TargetUser_Not_Matched = 4 and TargetUser_Matched = 8.
        /// Default (0) is the fallback key in GetTextParts, not a combination of bits.
        /// </summary>
        [Flags]
        public enum MatchConditions
        {
            Default = 0,

            InitialUser_Not_Matched = 1 << 0,
            InitialUser_Matched = 1 << 1,
            /// <summary>
            /// Both initial-user bits set: 1 | 2 = 3.
            /// </summary>
            InitialUser_Unknown = InitialUser_Not_Matched | InitialUser_Matched,

            TargetUser_Not_Matched = 1 << 2,
            TargetUser_Matched = 1 << 3
        }

        /// <summary>
        /// Keys are looked up as whole values and never by subset. A template keyed 2 | 4 = 6 does
        /// not answer a request for 2 alone.
        /// </summary>
        public Dictionary<MatchConditions, TextPart[]> TextParts { get; set; }
        public int Version { get; } = 1;

        /// <summary>
        /// Looks up the exact flag value first, then the Default entry. Returns null when TextParts
        /// is null or neither key exists. For example, with the SchoolMemberJoined template, 1 | 4
        /// = 5 hits its own entry, while 2 | 8 = 10 has none and falls back to Default. The array
        /// returned is the one stored in the dictionary.
        /// </summary>
        public TextPart[] GetTextParts(MatchConditions matchConditions)
        {
            if (TextParts != null)
            {
                if (TextParts.ContainsKey(matchConditions))
                {
                    return TextParts[matchConditions];
                }
                else if (TextParts.ContainsKey(MatchConditions.Default))
                {
                    return TextParts[MatchConditions.Default];
                }
            }

            return null;
        }

        /// <summary>
        /// A part is either literal Text or the name of a Parameter to substitute. Every part in
        /// the SchoolMemberJoined template sets exactly one of the two.
        /// </summary>
        public class TextPart
        {
            public String Text { get; set; }
            public String Parameter { get; set; }
        }
    }

    public interface IMultiPartTextMessageTemplateResolver
    {
        IMultiPartTextMessageTemplate GetMessageTemplate(String messageTemplate, MultiPartTextMessageTemplate.Versions maxVersion);
    }

    public class MultiPartTextMessageTemplateResolver : IMultiPartTextMessageTemplateResolver
    {
        /// <summary>
        /// The version argument is discarded. A new template object is built on every call. Any id
        /// other than SchoolMemberJoined, null included, gets null.
        /// </summary>
        public IMultiPartTextMessageTemplate GetMessageTemplate(String messageTemplate, MultiPartTextMessageTemplate.Versions _)
        {
            if (messageTemplate == MessageTemplateIds.MultiPartTextMessage.SchoolMemberJoined)
            {
                // Five entries are built, keyed 0 (Default), 2|4 = 6, 1|8 = 9, 1|4 = 5 and 1|2|8 =
                // 11. Each entry alternates literal parts with parameter parts and ends with a
                // literal.
                var result = new MultiPartTextMessageTemplate_V1
                {
                    TextParts = new Dictionary<MultiPartTextMessageTemplate_V1.MatchConditions, MultiPartTextMessageTemplate_V1.TextPart[]>
                    {
                        // [系统通知] "{Target_User}" 加入了 "{School}" 学校
                        {
                            MultiPartTextMessageTemplate_V1.MatchConditions.Default,
                            new MultiPartTextMessageTemplate_V1.TextPart[]
                            {
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    // The Default array has five parts, using the Target_User and
                                    // School parameters but not Initial_User.
                                    Text = "[系统通知] \""
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Parameter = MultiPartTextMessageConstants.ParameterNames.Target_User
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Text = "\" 加入了 \""
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Parameter = MultiPartTextMessageConstants.ParameterNames.School
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Text = "\" 学校"
                                }
                            }
                        },

                        // [系统通知] 您把 "{Target_User}" 加入了 "{School}" 学校
                        {
                            MultiPartTextMessageTemplate_V1.MatchConditions.InitialUser_Matched | MultiPartTextMessageTemplate_V1.MatchConditions.TargetUser_Not_Matched,
                            new MultiPartTextMessageTemplate_V1.TextPart[]
                            {
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    // Key 6 (InitialUser_Matched with TargetUser_Not_Matched) uses
                                    // Target_User and School.
                                    Text = "[系统通知] 您把 \""
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Parameter = MultiPartTextMessageConstants.ParameterNames.Target_User
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Text = "\" 加入了 \""
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Parameter = MultiPartTextMessageConstants.ParameterNames.School
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Text = "\" 学校"
                                }
                            }
                        },

                        // [新学校] "{Initial_User}" 把您加入了 "{School}" 学校
                        {
                            MultiPartTextMessageTemplate_V1.MatchConditions.InitialUser_Not_Matched | MultiPartTextMessageTemplate_V1.MatchConditions.TargetUser_Matched,
                            new MultiPartTextMessageTemplate_V1.TextPart[]
                            {
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    // Key 9 (InitialUser_Not_Matched with TargetUser_Matched) uses
                                    // Initial_User and School.
                                    Text = "[新学校] \""
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Parameter = MultiPartTextMessageConstants.ParameterNames.Initial_User
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Text = "\" 把您加入了 \""
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Parameter = MultiPartTextMessageConstants.ParameterNames.School
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Text = "\" 学校"
                                }
                            }
                        },

                        // [系统通知] "{Initial_User}" 把 "{Target_User}" 加入了 "{School}" 学校
                        {
                            MultiPartTextMessageTemplate_V1.MatchConditions.InitialUser_Not_Matched | MultiPartTextMessageTemplate_V1.MatchConditions.TargetUser_Not_Matched,
                            new MultiPartTextMessageTemplate_V1.TextPart[]
                            {
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    // Key 5, with both users not matched, is the only entry that
                                    // uses all three parameters, giving seven parts.
                                    Text = "[系统通知] \""
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Parameter = MultiPartTextMessageConstants.ParameterNames.Initial_User
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Text = "\" 把 \""
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Parameter = MultiPartTextMessageConstants.ParameterNames.Target_User
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Text = "\" 加入了 \""
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Parameter = MultiPartTextMessageConstants.ParameterNames.School
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Text = "\" 学校"
                                }
                            }
                        },

                        // [新学校] 您已加入了 "{School}" 学校
                        {
                            MultiPartTextMessageTemplate_V1.MatchConditions.InitialUser_Not_Matched | MultiPartTextMessageTemplate_V1.MatchConditions.InitialUser_Matched | MultiPartTextMessageTemplate_V1.MatchConditions.TargetUser_Matched,
                            new MultiPartTextMessageTemplate_V1.TextPart[]
                            {
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    // Key 11 is InitialUser_Unknown with TargetUser_Matched and
                                    // uses only School. A caller must pass exactly 11 to reach it.
                                    Text = "[新学校] 您已加入了 \""
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Parameter = MultiPartTextMessageConstants.ParameterNames.School
                                },
                                new MultiPartTextMessageTemplate_V1.TextPart
                                {
                                    Text = "\" 学校"
                                }
                            }
                        }
                    }
                };
                return result;
            }

            // Callers must handle null for ids this resolver does not build.
            return null;
        }
    }

    public static class MessageTemplateResolver
    {
        /// <summary>
        /// A public static field, not readonly, so it can be reassigned. The resolver has no
        /// fields, so each GetMessageTemplate call is independent of earlier ones.
        /// </summary>
        public static MultiPartTextMessageTemplateResolver MultiPartTextMessage = new MultiPartTextMessageTemplateResolver();
    }
}
