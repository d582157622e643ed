using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using FrontHost;
using Xunit;

// The plug-in reaches the host through the static PluginContext, and the printer stand-in keeps one
// printer for the process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brarovo.Front.Api.PosnetFiscalRegister.Tests
{
    /// <summary>
    /// The stand-in host with the plug-in loaded, working in a folder of its own: the cashier's
    /// commands go in, and what the host showed and the printer printed come out.
    /// </summary>
    internal sealed class HostSession : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
        private readonly CultureInfo previousUiCulture = Thread.CurrentThread.CurrentUICulture;
        private long tapeRead;

        public HostSession()
        {
            Folder = Path.Combine(Path.GetTempPath(), "posnet-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // The driver opens its debug file in the working folder.
            Environment.CurrentDirectory = Folder;
            // Numbers reach the printer as the culture writes them; the tests expect the invariant one.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Host = new Host(output, Folder);
            Host.LoadPlugin(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Brarovo.Front.Api.PosnetFiscalRegister.dll"));
        }

        public string Folder { get; }

        public Host Host { get; }

        /// <summary>
        /// Everything the host has shown so far.
        /// </summary>
        public string Output => output.ToString();

        /// <summary>
        /// Runs the commands, one a line, and returns what the host showed for them.
        /// </summary>
        public string Run(params string[] lines)
        {
            var start = output.ToString().Length;
            Host.Run(new StringReader(string.Join("\n", lines)), echo: true);
            return output.ToString().Substring(start);
        }

        /// <summary>
        /// The cash in the drawer and the total income that the register reports now.
        /// </summary>
        public (decimal cash, decimal income) Figures()
        {
            var result = Regex.Match(Run("data"), @"result: cash (\S+), total income (\S+),");
            Assert.True(result.Success, Output);
            return (decimal.Parse(result.Groups[1].Value, CultureInfo.InvariantCulture), decimal.Parse(result.Groups[2].Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// What the printer was asked and answered since the last call.
        /// </summary>
        public string Tape()
        {
            var path = Path.Combine(Folder, "PosnetLog.txt");
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(tapeRead, SeekOrigin.Begin);
                var text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                tapeRead = stream.Length;
                return text;
            }
        }

        public void Dispose()
        {
            Host.Dispose();
            Environment.CurrentDirectory = previousDirectory;
            CultureInfo.DefaultThreadCurrentCulture = null;
            CultureInfo.DefaultThreadCurrentUICulture = null;
            Thread.CurrentThread.CurrentCulture = previousCulture;
            Thread.CurrentThread.CurrentUICulture = previousUiCulture;
        }
    }
}
