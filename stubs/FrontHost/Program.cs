// Part of the stand-in for the POS front program: its start.
using System;
using System.IO;

namespace FrontHost
{
    internal static class Program
    {
        /// <summary>
        /// Loads the plug-in (the assembly file given, or the one beside this program) and reads
        /// the cashier's commands from standard input. Files go to the working folder: the
        /// plug-in's log (plugin.log), its data (data/) and the printer's paper (PosnetLog.txt).
        /// </summary>
        private static void Main(string[] args)
        {
            var pluginPath = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Brarovo.Front.Api.PosnetFiscalRegister.dll");
            using (var host = new Host(Console.Out, Environment.CurrentDirectory))
            {
                host.LoadPlugin(pluginPath);
                host.Run(Console.In, echo: Console.IsInputRedirected);
            }
        }
    }
}
