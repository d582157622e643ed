/*
 * Checks the register's factory settings, its start, stop, reconfigure and remove cycle, the
 * figures it reports, and the drawer, customer display and direct I/O paths, all through a
 * HostSession. Each test sends text commands with Run, which returns what the host shows. It reads
 * the device traffic with Tape. The tests read Tape right before the step under check so that
 * earlier traffic cannot match, and read it again after the step to see what that step sent. Most
 * tests first start the device with "device com 3 9600", because the cashier's operations fail on
 * a stopped device.
 */
using System;
using System.Threading;
using Xunit;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Tests
{
    /// <summary>
    /// The cash register device: its settings, life cycle, figures and the parts beside printing.
    /// </summary>
    public class DeviceTests
    {
        [Fact]
        public void FactoryOffersEverySettingThePaymentTypesAndTheTaxTable()
        {
            using (var session = new HostSession())
            {
                var shown = session.Run("settings");

                foreach (var name in new[] { "ConnectionInterface", "PortNumber", "BaudRate", "HostAddress", "HostPort", "PrintCashierName",
                             "InvoiceModeEnabled", "ShowContainerMessage", "SendNIPDocumentToKSeF", "CustomerDisplayIsEnabled",
                             "PrintingTheCashMethodField", "CustomerDisplayChars", "CustomerDisplayRows", "CustomerDisplayIdleText",
                             "InvoiceCopiesCount", "PrintTimeoutSeconds", "IsInvoiceOfficeSetting", "InvoicePaymentDueDate" })
                {
                    // The two leading spaces and the opening bracket match each setting as a
                    // listed entry followed by its caption, so a name that only appears inside
                    // another entry's text does not count.
                    Assert.Contains($"  {name} (", shown);
                }
                // The due-date payment types are the host's.
                Assert.Contains("PaymentTypeWithDueDateSetting (Payment types with a due date) = Cash|Card|Transfer", shown);
                // The factory's default width for font 0; the info test later sees the same 40 in
                // "fonts 40/20/20".
                Assert.Contains("Font0Width = 40", shown);
                // The ids are shown as the factory numbers them, so the list jumps from 0 to 2 and
                // has no entry 1.
                Assert.Contains("payment types: 0 Cash, 2 Cards, 3 Check, 4 GiftVoucher, 5 Credit, 6 Other, 7 Voucher, 8 ClientsAccount", shown);
                // The factory's own tax table prints whole percentages, while the table read from
                // a started device shows two decimals, as the info test checks.
                Assert.Contains("taxes: 0 A - 23%, 1 B - 8%, 2 C - 5%, 3 D - 0%, 4 E - extempted", shown);
            }
        }

        [Fact]
        public void DeviceStartsStopsIsSetUpAgainAndRemoved()
        {
            using (var session = new HostSession())
            {
                // Starting over ethernet must open a connection to exactly the host and port given
                // on the command line.
                Assert.Contains("device Started: Started", session.Run("device ethernet 127.0.0.1 6666"));
                Assert.Contains("open 127.0.0.1:6666", session.Tape());

                // Stopping closes the connection, and the next start opens it again.
                Assert.Contains("device Stopped: Device stopped", session.Run("stop"));
                Assert.Contains("close", session.Tape());
                Assert.Contains("device Started: Started", session.Run("start"));
                // Discards the start's traffic so the next tape holds only what the
                // reconfiguration sent.
                session.Tape();
                // Setting up again stops the device and, with Autorun, starts it anew.
                Assert.Contains("device Started: Started", session.Run("set PrintTimeoutSeconds 15"));
                var tape = session.Tape();
                // The close must come before the open: a restart, not a second open on a live
                // connection.
                Assert.True(tape.IndexOf("close") < tape.IndexOf("open 127.0.0.1:6666"), tape);

                // Removing a running device also closes its connection.
                Assert.Contains("device removed", session.Run("remove"));
                Assert.Contains("close", session.Tape());
            }
        }

        [Fact]
        public void StartOnBadSettingsLeavesTheDeviceStoppedWithTheError()
        {
            using (var session = new HostSession())
            {
                // 12345 is refused as a baud rate, so the start fails, the device stays stopped
                // and the device's error is passed on to the host.
                var com = session.Run("device com 3 12345");
                Assert.Contains("device Stopped: The device failed to start", com);
                Assert.Contains("error: DeviceException: Błędne parametry portu - baudrate", com);

                // The quotes pass an empty host address, which the ethernet start rejects in the
                // same way.
                var ethernet = session.Run("device ethernet \"\" 6666");
                Assert.Contains("device Stopped: The device failed to start", ethernet);
                Assert.Contains("error: DeviceException: Błąd sieciowy - wymagany adres docelowy", ethernet);

                // A stopped device has no driver handle for the cashier's operations.
                Assert.Contains("error: DeviceException: Błędny uchwyt", session.Run("session"));
            }
        }

        [Fact]
        public void InfoGivesTheRegistersTaxesPaymentTypesCommandsAndParameters()
        {
            using (var session = new HostSession())
            {
                // Run takes several commands in order and returns their output together; info and
                // data both need the device started first.
                var shown = session.Run("device com 3 9600", "info", "data");

                // These rates are read from the device, hence the two decimals where the factory's
                // table has none.
                Assert.Contains("taxes: 0 A - 23.00%, 1 B - 8.00%, 2 C - 5.00%, 3 D - 0.00%, 4 E - extempted", shown);
                Assert.Contains("payment types: 0 Cash, 2 Cards,", shown);
                Assert.Contains("commands: EndNonFiscal (End a non-fiscal document)", shown);
                Assert.Contains("fonts 40/20/20, text True, barcode True, bills False, duplicate check True", shown);
                Assert.Contains("status: CashRegisterStatus", shown);
                Assert.Contains("serial PSN00000001", shown);
            }
        }

        [Fact]
        public void DrawerOpensAndIsReportedClosed()
        {
            using (var session = new HostSession())
            {
                // Opens the drawer, then asks for its state.
                var shown = session.Run("device com 3 9600", "opendrawer", "drawer");

                // The drawer command must reach the device as opdrwr's spelled form, ">>
                // opendrwr".
                Assert.Contains(">> opendrwr", session.Tape());
                Assert.Contains("drawer closed", shown);
            }
        }

        [Fact]
        public void CustomerDisplayShowsTheLinesThenTheIdleText()
        {
            using (var session = new HostSession())
            {
                // With CustomerDisplayIsEnabled still off, the display command fails with the
                // device's not-supported error instead of sending anything.
                Assert.Contains("error: DeviceException: This function is not supported by the fiscal printer",
                    session.Run("device com 3 9600", "display Cola 5.00 Total 12.50"));

                session.Run("set CustomerDisplayIsEnabled true");
                // Discards the traffic of the settings change so that only the display lines
                // remain on the tape.
                session.Tape();
                session.Run("display Cola 5.00 Total 12.50 50");
                var tape = session.Tape();
                // Each row is 40 characters, with the amount pushed to the right: "Cola" (4) + 32
                // spaces + "5.00" (4) = 40, and "Total" (5) + 30 spaces + "12.50" (5) = 40.
                Assert.Contains("dsptxtline id=\"0\" no=\"1\" ln=\"Cola                                5.00\"", tape);
                Assert.Contains("dsptxtline id=\"0\" no=\"2\" ln=\"Total                              12.50\"", tape);
                // Row 4 is blanked with a full row of 40 spaces.
                Assert.Contains($"dsptxtline id=\"0\" no=\"4\" ln=\"{new string(' ', 40)}\"", tape);

                var idle = "";
                // The idle text is written later rather than during the display command, so the
                // loop polls up to 50 times every 100 ms (about 5 s) and keeps all tape read
                // meanwhile.
                for (var wait = 0; wait < 50 && !idle.Contains("Welcome"); wait++)
                {
                    Thread.Sleep(100);
                    idle += session.Tape();
                }
                // "Welcome" (7) padded with 33 spaces fills the 40-character row.
                Assert.Contains($"dsptxtline id=\"0\" no=\"1\" ln=\"Welcome{new string(' ', 33)}\"", idle);
                session.Run("stop");
            }
        }

        [Fact]
        public void CustomerDisplayCutsTheLeftTextAndKeepsTheEndOfAnOverlongRightText()
        {
            using (var session = new HostSession())
            {
                // Narrows the display to 12 characters so that both lines overflow.
                session.Run("device com 3 9600", "set CustomerDisplayIsEnabled true", "set CustomerDisplayChars 12");
                session.Tape();
                session.Run("display Lemonade 5.00 Pizza 1234567890.50 -1");

                var tape = session.Tape();
                // "Lemonade" (8) + "5.00" (4) already takes 12 characters, leaving no room for a
                // gap. The left text is cut to 7 characters and "~" marks the cut: 7 + 1 + 4 = 12.
                Assert.Contains("no=\"1\" ln=\"Lemonad~5.00\"", tape);
                // "1234567890.50" is 13 characters, more than the row holds. The left text "Pizza"
                // is dropped and only the last 12 characters of the amount are kept.
                Assert.Contains("no=\"2\" ln=\"234567890.50\"", tape);
                session.Run("stop");
            }
        }

        [Fact]
        public void DirectIoEndsTheNonFiscalDocument()
        {
            using (var session = new HostSession())
            {
                // The direct I/O command name is the one that info lists under commands.
                Assert.Contains("done", session.Run("device com 3 9600", "directio EndNonFiscal"));
                // Ends the form with number 200, the same form number that text printing opens.
                Assert.Contains(">> formend fn=\"200\"", session.Tape());
            }
        }

        [Fact]
        public void Ffd12MarkingCheckIsNotSupported()
        {
            using (var session = new HostSession())
            {
                // Unlike the device's own refusals, this check fails with an
                // InvalidOperationException rather than a DeviceException.
                Assert.Contains("error: InvalidOperationException", session.Run("device com 3 9600", "marking"));
            }
        }
    }
}
