/*
 * Checks the plug-in's life inside the host. It registers its cash register factory on start and
 * unregisters it on dispose. A failed start reports an error and asks for shutdown. The NIP button
 * on the payment screen follows the SendNIPDocumentToKSeF setting and the current order's NIP.
 * Culture commands reach the default thread cultures. Assertions read either session.Output, the
 * host's accumulated log, or the text that Run returns.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Brarovo.Front.Api;
using FrontHost;
using Xunit;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Tests
{
    /// <summary>
    /// The plug-in as the host starts it: its container, the NIP button and the culture.
    /// </summary>
    public class PluginTests
    {
        [Fact]
        public void PluginStartsRegistersTheFactoryAndUnregistersItOnDispose()
        {
            // Not in a using block: the host is disposed first and commands still run against the
            // session before it is disposed by hand.
            var session = new HostSession();
            Assert.Contains("cash register factory registered: Posnet Plugin", session.Output);
            Assert.Contains("[notification] Brarovo.Front.Api.PosnetFiscalRegister: Started the plug-in", session.Output);

            session.Run("device com 3 9600", "set SendNIPDocumentToKSeF true");
            // Disposing the host stops the plug-in; the NIP button turned on just before must be
            // removed along with the factory.
            session.Host.Dispose();

            Assert.Contains("cash register factory unregistered: Posnet Plugin", session.Output);
            Assert.Contains("payment screen button removed: NIP", session.Output);
            // "\r" is dropped so the check holds for either line ending, and the dispose message
            // must be the last thing written.
            Assert.EndsWith("plug-in disposed\n", session.Output.Replace("\r", ""));
            // The stopped plug-in no longer follows the settings: the button does not come back.
            Assert.DoesNotContain("button added", session.Run("set SendNIPDocumentToKSeF false", "set SendNIPDocumentToKSeF true"));
            // Disposes the session by hand because it is not in a using block.
            session.Dispose();
        }

        [Fact]
        public void PluginThatFailsToStartShowsAnErrorAndAsksToBeShutDown()
        {
            using (var session = new HostSession())
            {
                var shutdown = false;
                // A host without its notification service: the plug-in's subscriptions fail.
                PluginContext.Initialize(new FileLog(Path.Combine(session.Folder, "plugin.log")), session.Host.Operations, null,
                    new IntegrationService(session.Folder), () => shutdown = true);
                // The plug-in type is found by its full name among the loaded assemblies. First
                // throws if the assembly is not loaded.
                var pluginType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => assembly.GetTypes())
                    .First(type => type.FullName == "Brarovo.Front.Api.PosnetFiscalRegister.PosnetPlugin");

                // Constructing the plug-in starts it, so the failure and the shutdown request both
                // happen inside this call.
                Activator.CreateInstance(pluginType);

                Assert.Contains("[error] Brarovo.Front.Api.PosnetFiscalRegister: Failed to start the plug-in", session.Output);
                Assert.True(shutdown);
            }
        }

        [Fact]
        public void NipButtonIsShownWhileTheSettingIsOnAndFollowsTheOrdersNip()
        {
            using (var session = new HostSession())
            {
                Assert.Contains("payment screen button added: NIP", session.Run("device com 3 9600", "set SendNIPDocumentToKSeF true"));
                // Opens an order so that the payment screen and the button have an order to work
                // on.
                session.Run("order 31");

                // A new order has no NIP, so the button starts unchecked.
                Assert.Contains("payment screen button unchecked", session.Run("screen"));
                // The second argument answers the NIP dialog the tap opens; a valid 10-digit NIP
                // checks the button.
                Assert.Contains("payment screen button checked", session.Run("nip", "1234567890"));
                Assert.Contains("payment screen button checked", session.Run("screen"));
                // A second tap clears the NIP and unchecks the button; the next tap asks for a NIP again.
                Assert.Contains("payment screen button unchecked", session.Run("nip"));
                Assert.Contains("payment screen button unchecked", session.Run("screen"));
                // After the NIP is cleared, a tap asks for a NIP again instead of clearing it.
                Assert.Contains("payment screen button checked", session.Run("nip", "9876543210"));

                Assert.Contains("payment screen button removed: NIP", session.Run("set SendNIPDocumentToKSeF false"));
            }
        }

        [Fact]
        public void NipButtonRefusesAShortOrNonDigitNipAndACancelledDialog()
        {
            using (var session = new HostSession())
            {
                session.Run("device com 3 9600", "set SendNIPDocumentToKSeF true", "order 32", "screen");

                // Nine digits are one too few for the 10-character minimum.
                Assert.Contains("[popup] Invalid NIP. It must be at least 10 characters long", session.Run("nip", "123456789"));
                // Ten characters pass the length rule but fail the digits-only rule.
                Assert.Contains("[popup] Invalid NIP. It must contain digits only", session.Run("nip", "12345abcde"));
                // An empty answer cancels the dialog, so the button's state is not touched.
                var cancelled = session.Run("nip", "");
                Assert.DoesNotContain("checked", cancelled);
                Assert.Contains("payment screen button unchecked", session.Run("screen"));
            }
        }

        [Fact]
        public void SettingsRaiseTheButtonOnlyWhenSendNipDocumentToKsefFlips()
        {
            using (var session = new HostSession())
            {
                // Setting true twice in a row, and changing other settings, must not add or remove
                // the button; only the false-to-true and true-to-false flips do.
                var shown = session.Run("device com 3 9600", "set SendNIPDocumentToKSeF true", "set PrintCashierName false",
                    "set SendNIPDocumentToKSeF true", "set SendNIPDocumentToKSeF false", "set InvoiceModeEnabled false");

                Assert.Single(Regex.Matches(shown, "button added"));
                Assert.Single(Regex.Matches(shown, "button removed"));
                Assert.True(shown.IndexOf("button added") < shown.IndexOf("button removed"));
            }
        }

        [Fact]
        public void CultureChangesFromTheHostReachThePluginsThreads()
        {
            using (var session = new HostSession())
            {
                // Read before any change so the reset below can be compared against the terminal's
                // own culture.
                var terminalCulture = session.Host.Operations.TerminalSettings.Culture;

                // One culture name sets both the culture and the UI culture.
                Assert.Contains("culture pl-PL, UI culture pl-PL", session.Run("culture pl-PL"));
                Assert.Equal("pl-PL", CultureInfo.DefaultThreadCurrentCulture.Name);
                Assert.Equal("pl-PL", CultureInfo.DefaultThreadCurrentUICulture.Name);

                // Without a culture the plug-in takes the terminal's.
                session.Run("culture");
                // After "culture" with no name, the default thread culture is the terminal's
                // again.
                Assert.Equal(terminalCulture, CultureInfo.DefaultThreadCurrentCulture);
            }
        }
    }
}
