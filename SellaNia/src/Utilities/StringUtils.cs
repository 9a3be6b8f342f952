/*
 * Provides input checks for sign-in and address forms, plus search highlighting.
 * GetFormattedString splits text around a filter and returns Xamarin.Forms spans with each match
 * on a yellow background. The Each helper supplies the running index that tells it which piece is
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace SellaNia.Utilities
{
    public static class StringUtils
    {
        public static bool IsEmpty(this string @string) => string.IsNullOrWhiteSpace(@string);
        public static void Each<T>(this IEnumerable<T> ie, Action<T, int> action)
        {
            var i = 0;
            // The index starts at zero and goes up by one per element.
            foreach (var e in ie) action.Invoke(e, i++);
        }

        public static bool IsEmptyOrWhiteSpace(this string @string)
        {
            // Gives the same result as IsEmpty, because IsNullOrWhiteSpace already covers null and
            // "".
            return string.IsNullOrEmpty(@string) || string.IsNullOrWhiteSpace(@string);
        }

        public static int GetEmailMinLength()
        {
            return 5;
        }

        public static int GetPasswordMinLength()
        {
            return 5;
        }

        public static int GetCodeMinLength()
        {
            return 8;
        }

        public static bool IsEmailValid(string email)
        {
            // Anything shorter than 5 characters fails before the regex is built.
            if (email == null || email.Length < GetEmailMinLength())
            {
                return false;
            }

            Regex r = new Regex(@"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*" +
                @"@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$");
            return r.Match(email).Success;
        }

        public static bool IsZipPostalCodeValid(string zipPostalCode)
        {
            if (zipPostalCode == null)
            {
                return false;
            }
            //zip or postal codes regex
            Regex r = new Regex(@"(^\d{5}(-\d{4})?$)|(^[ABCEGHJKLMNPRSTVXY]{1}\d{1}[A-Z]{1} *\d{1}[A-Z]{1}\d{1}$)");
            // Input is uppercased first, so "k1a 0b1" becomes "K1A 0B1" and matches the
            // letter-digit-letter, digit-letter-digit pattern. "12345-6789" matches the five-digit
            // form with its optional four-digit suffix.
            return r.Match(zipPostalCode.ToUpper()).Success;
        }

        public static bool IsPasswordValid(string password)
        {
            // Whitespace-only input fails. Inner spaces count toward the length, so " ab c" has 5
            // characters and passes.
            if (string.IsNullOrWhiteSpace(password) ||
                password.Length < GetPasswordMinLength())
            {
                return false;
            }
            return true;
        }

        public static FormattedString GetFormattedString(this string stringToFormat, string filter = "")
        {
            if (string.IsNullOrEmpty(filter) || string.IsNullOrEmpty(stringToFormat))
            {
                // An empty filter or text yields one plain span holding the text.
                return GetDefaultFormattedString(stringToFormat);
            }


            string escapedFilter = Regex.Escape(filter);
            FormattedString formattedString = new FormattedString();
            // Example: "Big bag" split by "b" ignoring case gives "", "ig ", "ag".
            var stringsBettwenFilter = Regex.Split(stringToFormat, escapedFilter, RegexOptions.IgnoreCase).ToList();

            filter = Regex.Unescape(escapedFilter);
            var remainString = stringToFormat;
            var filterCase = "";

            stringsBettwenFilter.Each((str, n) =>
            {
                // Finds the next match in the remaining text so the span keeps its original case.
                // For "Big bag" the spans become yellow "B", "ig ", yellow "b", "ag".
                var index = remainString.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase);
                if (index != -1)
                {
                    filterCase = remainString.Substring(index, filter.Length);
                }
                // The last piece follows no match, so it gets no highlight.
                if (stringsBettwenFilter.Count - 1 == n)
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        formattedString.Spans.Add(GetDefaultSpanString(str));
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(str))
                    {
                        formattedString.Spans.Add(GetSpanWithColor(Color.Yellow, filterCase));
                    }
                    else
                    {
                        formattedString.Spans.Add(GetDefaultSpanString(str));
                        formattedString.Spans.Add(GetSpanWithColor(Color.Yellow, filterCase));
                    }
                }
                if (index != -1)
                {
                    // Removing the match moves the next search past it.
                    remainString = remainString.Remove(index, filter.Length);
                }
            });

            return formattedString;
        }

        private static FormattedString GetDefaultFormattedString(string stringToFormat)
        {
            return new FormattedString
            {
                Spans =
                {
                    new Span
                    {
                        Text = stringToFormat
                    }
                }
            };
        }

        private static Span GetDefaultSpanString(string field)
        {
            return new Span
            {
                Text = field
            };
        }

        private static Span GetSpanWithColor(Color color, string field)
        {
            return new Span
            {
                Text = field,
                BackgroundColor = color
            };
        }
    }
}
