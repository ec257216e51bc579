/*
 * Stateless checks for form input: email format, phone digits, length bounds, a custom pattern,
 * and character-class tests for password-style rules. None of them accepts null, since each
 * reaches a Regex or string member that throws on it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Essentials;

namespace Reactor.Common.Helpers
{
    public static class Validators
    {
        public static bool ValidateFormatEmail(string email)
        {
            return Regex.IsMatch(email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
        }

        public static bool ValidateFormatPhoneWithoutCode(string phoneWithoutCode)
        {
            // Only these separators are stripped, so "(555)123-4567" passes while "(555) 123-4567"
            // fails on the space; input made only of separators becomes empty and passes, since
            // All is true for an empty sequence.
            var removed = new string[] { "-", ")", "(" };
            foreach (var element in removed)
            {
                phoneWithoutCode = phoneWithoutCode.Replace(element, string.Empty);
            }

            return phoneWithoutCode.All(char.IsDigit);
        }

        public static bool ValidateMaxLength(string phone, int maxLength)
        {
            // Counts UTF-16 chars, and a length equal to the limit passes.
            return phone.Length <= maxLength;
        }

        public static bool ValidateRegex(string text, string regex)
        {
            // Not anchored, so the pattern may match anywhere unless it includes ^ and $ itself.
            return Regex.IsMatch(text, regex);
        }

        public static bool HasUppercase(string text)
        {
            foreach (var d in text)
            {
                // Uses Unicode categories, so accented capitals count too.
                if (char.IsUpper(d))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasLowercase(string text)
        {
            foreach (var d in text)
            {
                if (char.IsLower(d))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasNumber(string text)
        {
            foreach (var d in text)
            {
                if (char.IsDigit(d))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasMinCharacters(string text, int minCharacters)
        {
            if (text.Length >= minCharacters)
            {
                return true;
            }

            return false;
        }
    }
}
