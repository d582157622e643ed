using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.Front.Api.Data.Organization;
using System.Text;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;
using Brarovo.Front.Api.PosnetFiscalRegister.Service.Project;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Utilities
{
    public static class Helpers
    {
        /// <summary>
        /// Appends one zero byte. For example, "AB" in windows-1250 gives 0x41 0x42 0x00.
        /// </summary>
        internal static byte[] ToNullTerminatedByteArray(this string source, Encoding encoding)
            => encoding.GetBytes(source).Concat(new byte[1]).ToArray();

        /// <summary>
        /// Any int that parses is cast, even one with no named member in T. A missing or unparsable
        /// param yields default(T) and false.
        /// </summary>
        internal static bool TryGetEnumValue<T>(List<PosnetCommandParam> commandParams, string key,
            out T value) where T : Enum
        {
            if (!TryGetStringValue(commandParams, key, out var text))
            {
                value = default;
                return false;
            }

            // NumberStyles.Number allows a sign, spaces and thousands separators but no exponent.
            // For example, "1,000" parses to 1000.
            if (!int.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var intValue))
            {
                value = default;
                return false;
            }

            value = (T)Enum.ToObject(typeof(T), intValue);
            return true;
        }

        internal static bool TryGetStringValue(List<PosnetCommandParam> commandParams, string key,
            out string value)
        {
            // Takes the first match only, so duplicate names keep the earliest. If
            // PosnetCommandParam is a struct, a missing name gives a default with a null Value and
            // the method returns false. A null list also returns false.
            value = commandParams?.FirstOrDefault(p => p.Name == key).Value;
            return value != null;
        }

        internal static bool TryGetDecimalValue(List<PosnetCommandParam> commandParams, string key,
            out decimal value)
        {
            if (!TryGetStringValue(commandParams, key, out var text))
            {
                value = default;
                return false;
            }

            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// The raw value is taken in hundredths. For example, "1250" becomes 12.50.
        /// </summary>
        internal static bool TryGetMoneyValue(List<PosnetCommandParam> commandParams, string key,
                        out decimal value)
        {
            var result = TryGetDecimalValue(commandParams, key, out value);
            if (result)
            {
                // Posnet escrow converts decimals to integers by multiplying by 100, after that passes to device 
                // in format with decimal dots. If device has more decimals in a number that it is expecting it returns an error
                // We need to divide forwardly by 100 to avoid such errors
                value = value / 100.0m;
            }
            return result;
        }

        internal static bool TryGetIntValue(List<PosnetCommandParam> commandParams, string key, out int value)
        {
            if (!TryGetStringValue(commandParams, key, out var text))
            {
                value = default;
                return false;
            }

            return int.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Right-aligns rightText in maxLineLength and pads strLeft. If strLeft does not fit, it is cut and
        /// ends with "~". For example, with ("Cola","5.00",10) the result is "Cola  5.00".
        /// </summary>
        internal static string FormatLineOnCustomerDisplay(string strLeft, string rightText, int maxLineLength)
        {
            var strLeftLen = strLeft.Length;
            var rightTextLen = rightText.Length;
            var spaceNum = maxLineLength - rightTextLen;
            string formattedStr;

            if (spaceNum > 0)
            {
                if (spaceNum > strLeftLen)
                {
                    formattedStr = strLeft;
                    formattedStr += new string(' ', (spaceNum - strLeftLen));
                }
                else
                {
                    // Reached when spaceNum is at or below strLeftLen. The left text keeps
                    // spaceNum-1 characters so the "~" fills the last slot before rightText.
                    formattedStr = strLeft.Substring(0, (spaceNum - 1));
                    formattedStr += "~";
                }

                formattedStr += rightText;
            }
            else
            {
                // rightText fills or overflows the line on its own, so the left text is dropped.
                // For example, rightText "12.00" with maxLineLength 5 gives spaceNum 0 and returns "12.00".
                formattedStr = rightText.Substring(-spaceNum, maxLineLength);
            }

            return formattedStr;
        }

        /// <summary>
        /// Joins left and right with at least one space, padding the gap up to maxLineWidth. When they
        /// overflow, the whole joined string is cut at maxLineWidth, so right loses its tail first.
        /// </summary>
        internal static string FormatLineOnCheque(string left, string right, int maxLineWidth)
        {
            var neededWidth = left.Length + right.Length + 1;
            if (neededWidth > maxLineWidth)
            {
                return (left + " " + right).Substring(0, maxLineWidth);
            }
            if (neededWidth == maxLineWidth)
            {
                return left + " " + right;
            }

            // neededWidth < maxLineWidth here, so fillingLen is at least 2. For example, ("A","B",5)
            // gives "A   B".
            var fillingLen = maxLineWidth - left.Length - right.Length;
            return left + new string(' ', fillingLen) + right;
        }
    }
}
