// Stand-in for TinyPinyin (Chinese characters to pinyin). No served package does the conversion and a
// full character table would outgrow its callers: text is given back as it is, so text without
// Chinese characters reads the same as with the real library.
namespace TinyPinyin
{
    public static class PinyinConverter
    {
        /// <summary>The text with its characters joined by nothing more than they already are.</summary>
        public static string ToStandardPinyin(string text, string separator = " ") => text ?? string.Empty;
    }
}
