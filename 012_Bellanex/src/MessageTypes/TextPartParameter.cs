/*
 * Parameter values for multi-part text messages. Each pairs a numeric type code and an id with
 * display text. The factories set type 2 for a school and 0 for a user, the same numbers UidType
 * gives School and User. The extension returns a named parameter only when its type code matches
 * the one expected.
 */
using System.Collections.Generic;

namespace Bellanex.MessageTypes
{
    public interface ITextPartParameter
    {
        string Text { get; set; }
    }

    public class TextPartParameter_V1 : ITextPartParameter
    {
        public long Type { get; set; }
        public long Value { get; set; }
        public string Text { get; set; }

        public static TextPartParameter_V1 School(long school_id, string text)
        {
            return new TextPartParameter_V1
            {
                Type = 2,
                Value = school_id,
                Text = text
            };
        }

        public static TextPartParameter_V1 User(long user_id, string text)
        {
            return new TextPartParameter_V1
            {
                Type = 0,
                Value = user_id,
                Text = text
            };
        }
    }

    public static class TextPartParameter_V1_Extensions
    {
        /// <summary>
        /// Returns null when the name is missing or the stored type differs. For example, a value
        /// built by School(7, "x") and requested with expectedType 0 yields null. A null dictionary
        /// or null name throws.
        /// </summary>
        public static TextPartParameter_V1 GetParameterWithExpectedType(this Dictionary<string, TextPartParameter_V1> parameters, string name, long expectedType)
        {
            if (parameters.ContainsKey(name))
            {
                var result = parameters[name];
                if (result.Type == expectedType)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
