/*
 * Holds plugin-wide constants: a 30-second message timeout, a seven-day trial span, the plugin's
 * full and short display names, and an attribute name kept as a string.
 */
using System;
using System.Reflection;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Service.Project
{
    internal class GlobalConst
    {
        internal static readonly TimeSpan TimeOutMessage = new TimeSpan(0, 0, 30);

        internal static readonly string NamePlugin = Assembly.GetExecutingAssembly().GetName().Name;
        internal static readonly string ShortNamePlugin = "Posnet Plugin";

        internal static readonly TimeSpan TrialPeriod = TimeSpan.FromDays(7);

        internal const string ConfigAttribute = "NullableAttribute";
    }
}
