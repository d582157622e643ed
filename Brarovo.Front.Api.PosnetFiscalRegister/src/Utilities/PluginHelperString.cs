namespace Brarovo.Front.Api.PosnetFiscalRegister.Utilities
{
    internal static class PluginHelperString
    {
        /// <summary>
        /// Cuts the text to at most maxLength characters. A null text stays null.
        /// </summary>
        internal static string SubStr(string text, int maxLength)
        {
            return text == null || text.Length <= maxLength ? text : text.Substring(0, maxLength);
        }
    }
}
