/*
 * Static helpers that turn raw backend text and numbers into display text: email checks, stop
 * indicator choice, line and service names, distances, plurals, currency, and walking-direction
 * classification. Most methods stand alone. LocalityIndicatorOrBearing builds on
 * GetStopFirstOrSecond, ServiceDescriptions uses ConvertServiceDescription, and the nullable
 * PriceToGBP hands off to the decimal overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dralenix.App.Services.Helpers
{
    public static class StringHelper
    {
        public static bool IsEmailValid(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            // The domain must be dot-separated labels of 1 to 63 characters that neither start nor
            // end with a hyphen, with no top-level dot required, so "a@b" passes; the 250 ms
            // timeout makes a slow match throw RegexMatchTimeoutException instead of hanging.
            return System.Text.RegularExpressions.Regex.IsMatch(input,
                   @"^[a-zA-Z0-9.!#$%&'*+\/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)*$",
                   RegexOptions.None, TimeSpan.FromMilliseconds(250));
        }

        /// <summary>
        /// The lazy pattern ends each match at the first closing bracket, so
        /// "&lt;b&gt;Hi&lt;/b&gt;" becomes "Hi"; one instance is built once and shared by every
        /// StripHtml call.
        /// </summary>
        static Regex _htmlRegex = new System.Text.RegularExpressions.Regex("<.*?>");
        
        public static string GetStopFirstOrSecond(string value1, string value2)
        {
            // Placeholders are rejected by exact comparison, so "Opp" or " opp " still pass; only
            // "stop" is compared case-insensitively, and any text containing "->" is rejected.
            if (!string.IsNullOrEmpty(value1) 
                && value1 != "o/s" 
                && value1 != "adj" 
                && value1 != "opp" 
                && value1 != "---"
                && value1 != "--" 
                && value1 != "on" 
                && value1 != "nr"
                && value1 != "-"
                && value1 != " - "
                && value1 != " -- "
                && value1 != " --- "
                && !value1.Contains("->")
                && value1.ToLower() != "stop")
            {
                return value1;
            }

            if (!string.IsNullOrEmpty(value2) 
                && value2 != "o/s" 
                && value2 != "adj" 
                && value2 != "opp"
                && value2 != "---"
                && value2 != "--" 
                && value2 != "on" 
                && value2 != "nr"
                && value2 != "-"
                && value2 != " - "
                && value2 != " -- "
                && value2 != " --- "
                && !value2.Contains("->")
                && value2.ToLower() != "stop")
            {
                return value2;
            }

            return string.Empty;
        }

        public static string LocalityIndicatorOrBearing(string locality, string indicator, string bearing)
        {
            // Example: locality "Market", indicator "opp" and bearing "N" give "Market (N)"; with
            // no locality only the bare text is returned, and with no usable text the locality is
            // followed by a trailing space.
            var text = GetStopFirstOrSecond(indicator, bearing);
            var indicatorText = string.IsNullOrEmpty(text) ? string.Empty : $"({text})";
            
            return string.IsNullOrEmpty(locality) ? text : $"{locality} {indicatorText}";
        }

        public static string FriendlyLineName(string LineName)
        {
            if (string.IsNullOrEmpty(LineName))
            {
                return string.Empty;
            }

            // Keeps the text before the first pipe, e.g. "X1 | Express" becomes "X1"; a value with
            // no pipe is only trimmed.
            var FriendlyName = LineName.Split('|').FirstOrDefault();

            return FriendlyName.Trim();
        }

        public static string Name(string FirstName, string LastName)
        {
            // A null part becomes empty text, so a missing last name leaves a trailing space.
            return $"{FirstName} {LastName}";
        }

        public enum Direction
        {
            DepartStart,
            Roundabout,
            RoadNameChange,
            BearRight,
            TurnRight,
            BearLeft,
            TurnLeft,
            ArriveFinish,
            KeepStraight,
            // The arrows the walking directions screen draws for each of the above.
            Top = DepartStart,
            /// <summary>
            /// Each alias shares its value with a member above, so Direction.Bottom equals
            /// Direction.ArriveFinish, and ToString on such a value may print either name.
            /// </summary>
            Bottom = ArriveFinish,
            TopLeft = BearLeft,
            Left = TurnLeft,
            BottomLeft = Roundabout,
            BottomRight = RoadNameChange,
            Straight = KeepStraight,
            Right = TurnRight,
            TopRight = BearRight
        }

        public static string TrimWithEllipse(string input, int charCount)
        {
            // A string of exactly charCount characters is still cut, so "abcde" with 5 gives
            // "abcde...".
            if (input.Length < charCount)
            {
                return input;
            }

            return input.Substring(0, charCount) + "...";
        }

        public static string RemoveWhiteSpace(string input)
        {
            return System.Text.RegularExpressions.Regex.Replace(input, @"\s+", "");
        }

        public static string ErrorMessage(this List<string> messages)
        {
            if (messages == null || !messages.Any())
            {
                return "There has been an error (1)";
            }


            // Only the first message is used; Join over a one-element array returns it unchanged,
            // so any later messages are left out.
            var message = string.Join(",", new string[] { messages.FirstOrDefault() });

            return message;
        }

        public static string DistanceToShortString(decimal travelDistance, string distanceInUnits)
        {
            // Any unit containing "km" in any case means kilometres, and anything else means
            // miles; apart from exactly 1, values are rounded up, e.g. 2.1 gives "3 kilometres
            // away".
            if(distanceInUnits.ToLower().Contains("km"))
            {
                return travelDistance == 1
                    ? "1 kilometre away"
                    : $"{Math.Ceiling(travelDistance)} kilometres away";
            }
            else
            {
                return travelDistance == 1
                       ? "1 mile away"
                       : $"{Math.Ceiling(travelDistance)} miles away";
            }
        }

        public static string ToPlural(this string input, float? count)
        {
            // A null count is not equal to 1, so it gets the plural "s".
            return count == 1 ? input: $"{input}s";
        }
        
        public static List<string> ServiceDescriptions(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            var results = new List<string>();

            var serviceSplit = ConvertServiceDescription(input);

            results.AddRange(serviceSplit.ToList());

            return results;
        }

        private static string[] ConvertServiceDescription(string input)
        {
            // Trim runs before the split, so "(Town - City)" gives "Town " and " City" with the
            // inner spaces kept.
            return input.Replace("(", "").Replace(")", "").Trim().Split('-');
        }

        public static string StripHtml(string source)
        {
            return _htmlRegex.Replace(source, string.Empty);
        }

        public static Direction GetDirection(string instruction)
        {
            // Tests run in this order and the first match wins, so "bear right" is caught before
            // the plain right test and "start" wins over everything else; text with none of the
            // keywords counts as KeepStraight.
            instruction = instruction.ToLower();

            if (instruction.Contains("start"))
            {
                return Direction.DepartStart;
            }

            if (instruction.Contains("roundabout"))
            {
                return Direction.Roundabout;
            }

            if (instruction.Contains("change name"))
            {
                return Direction.RoadNameChange;
            }

            if (instruction.Contains("slight right") || instruction.Contains("bear right"))
            {
                return Direction.BearRight;
            }

            if (instruction.Contains("right"))
            {
                return Direction.TurnRight;
            }

            if (instruction.Contains("slight left") || instruction.Contains("bear left"))
            {
                return Direction.BearLeft;
            }

            if (instruction.Contains("left"))
            {
                return Direction.TurnLeft;
            }

            if (instruction.Contains("finish"))
            {
                return Direction.ArriveFinish;
            }

            return Direction.KeepStraight;
        }

        public static string ToCurrency(decimal? input)
        {
            if(!input.HasValue)
            {
                decimal d = new decimal();
                input = d;
            }

            // A missing value prints as £0.00; the N format adds group separators and two decimals
            // in the current culture, e.g. 1234.5 gives £1,234.50 under a UK culture.
            return $"£{$"{input:N}"}";
        }

        public static string PriceToGBP(this decimal? input)
        {
            if (!input.HasValue)
            {
                decimal d = new decimal();
                input = d;
            }

            return PriceToGBP(input.Value);
        }

        public static string PriceToGBP(this decimal input)
        {
            // Always two decimals and no group separator, e.g. 1234.5 gives £1234.50.
            return $"£{input:0.00}";
        }
    }
}
