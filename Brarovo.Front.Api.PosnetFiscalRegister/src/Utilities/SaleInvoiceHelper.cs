/*
 * Reads the leading integer of an invoice document number after removing curly braces, and returns
 * 0 with a warning when there are no leading digits or they do not fit an int.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Utilities
{
    internal static class SaleInvoiceHelper
    {
        public static int TryGetInvoiceDocumentNumber(string invoiceDocumentNumber = null)
        {
            invoiceDocumentNumber = ReplaceBracket(invoiceDocumentNumber);
            int result = 0;
            // Example: "{123}/A" becomes "123/A", so the match is "123" and the result is 123.
            // "A12" has no leading digit, so the result stays 0.
            var match = Regex.Match(invoiceDocumentNumber ?? string.Empty, @"^\d+");
            if (match.Success)
            {
                // A run of digits too large for an int fails to parse and leaves the result at 0.
                if (!int.TryParse(match.Value, out result))
                {
                    PluginContext.Log.Warn(MethodBase.GetCurrentMethod().Name + ": perhaps the documentNumber is null");
                }
            }
            else
            {
                PluginContext.Log.Warn(MethodBase.GetCurrentMethod().Name + ": perhaps the documentNumber is null, match.Value is " + match.Value);
            }
            return result;
        }

        public static string ReplaceBracket(string invoiceDocumentNumber)
        {
            // A null input stays null, and the caller then matches against an empty string.
            return invoiceDocumentNumber?.Replace("{", string.Empty)?.Replace("}", string.Empty);
        }
    }
}
