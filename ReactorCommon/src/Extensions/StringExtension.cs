/*
 * String helpers that shorten text: TruncateMiddle counts UTF-16 units and inserts an ellipsis,
 * while CharsSubstring counts text elements.
 */
using System.Globalization;

namespace Reactor.Common.Extensions
{
    public static class StringExtension
    {
        public static string TruncateMiddle(this string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            if (text.Length <= maxLength)
                return text;
            // Keeps maxLength / 2 characters from each end: "abcdefghij" with 6 gives "abc...hij",
            // nine characters, so the result can exceed maxLength.
            return text.Substring(0, (maxLength / 2)) + "..." + text.Substring(text.Length - (maxLength / 2), maxLength / 2);
        }

        public static string CharsSubstring(this string text, int length)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            // Text-element starts, so a base letter with a combining accent counts as one
            // character and is never split.
            var textElementStarts = StringInfo.ParseCombiningCharacters(text);

            if (textElementStarts.Length > length)
                text = text.Substring(0, textElementStarts[length]);

            return text;
        }
    }
}
