/*
 * Drives the plug-in through HostSession commands against the fiscal printer. Each test checks the
 * commands sent and the answers received on the tape, along with the cash and income figures taken
 * before and after. Each Tape call returns only what was written since the previous call, so the
 * unused calls before an action clear earlier traffic and the later asserts see just that action's
 * exchange. One test also opens a receipt on the printer straight through the native library, so
 * the plug-in meets a document it did not start.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Tests
{
    /// <summary>
    /// The session, cash in and out, the reports, and the printer's answers that the cash paths
    /// rest on.
    /// </summary>
    public class CashTests
    {
        [Fact]
        public void SessionPayInAndPayOutMoveTheDrawerUnderTheCashier()
        {
            using (var session = new HostSession())
            {
                session.Run("device com 3 9600");
                var before = session.Figures();
                session.Tape();

                session.Run("session", "payin 50", "payout 20");

                var tape = session.Tape();
                // Opening the session sends the cashier's name and number to the printer.
                Assert.Contains(">> ftrcfg cc=\"Anna Nowak\" cn=\"1\"", tape);
                Assert.Contains(">> cash kw=\"5000\" wp=\"1\"", tape);
                Assert.Contains(">> cash kw=\"2000\" wp=\"0\"", tape);
                Assert.Equal(30m, session.Figures().cash - before.cash);
            }
        }

        [Fact]
        public void MoneyIsRoundedHalfAwayFromZeroToHundredths()
        {
            using (var session = new HostSession())
            {
                session.Run("device com 3 9600", "payin 10.005");

                // 10.005 lies exactly halfway between 10.00 and 10.01 and goes up to 10.01, sent
                // as kw=1001; rounding half to even would have given 1000.
                Assert.Contains(">> cash kw=\"1001\" wp=\"1\"", session.Tape());
            }
        }

        [Fact]
        public void XReportPrintsTheTotalsAndZReportClosesThemIntoTheNextSession()
        {
            using (var session = new HostSession())
            {
                session.Run("device com 3 9600", "order 41", "line Cola 5.00 1 23", "pay cash 5", "cheque");
                session.Tape();

                Assert.NotEqual(0m, session.Figures().income);
                session.Run("xreport");
                Assert.Contains(">> shiftrep sh=", session.Tape());
                Assert.NotEqual(0m, session.Figures().income);

                session.Run("zreport");
                var tape = session.Tape();
                Assert.Contains($">> dailyrep da=\"{DateTime.Now:yyyy-MM-dd}\"", tape);
                Assert.Contains("Z report", tape);
                Assert.Equal(0m, session.Figures().income);
            }
        }

        [Fact]
        public void DocumentStartedWhileAnotherIsOpenIsCancelledAndRetried()
        {
            using (var session = new HostSession())
            {
                session.Run("device com 3 9600");
                LeaveAReceiptOpen();
                session.Tape();

                session.Run("order 42", "line Cola 5.00 1 23", "pay cash 5", "cheque");

                var tape = session.Tape();
                var refused = tape.IndexOf("<< ERROR trinit 0x0043080E", StringComparison.Ordinal);
                // The tape is passed as the failure message, so a failing run shows the whole
                // exchange.
                Assert.True(refused >= 0, tape);
                // Searching from the refusal's position proves that trcancel came after it, not
                // before.
                Assert.True(tape.IndexOf(">> trcancel", refused, StringComparison.Ordinal) > refused, tape);
                Assert.Contains("<< OK trinit", tape);
                Assert.Contains("<< OK trend", tape);
            }
        }

        /// <summary>
        /// Another program on the same printer opens a receipt and leaves it open.
        /// </summary>
        private static void LeaveAReceiptOpen()
        {
            // Handles are released in the reverse order of their creation. The receipt begun by
            // trinit stays open on the printer after the device is closed, and that open receipt
            // is what the next sale runs into.
            var device = POS_CreateDeviceHandle(1);
            POS_SetDeviceParam(device, 0x00020001, "COM4,9600,8,N,1,H");
            var local = POS_OpenDevice(device);
            var request = POS_CreateRequest(local, "trinit");
            POS_PostRequest(request, 0);
            // This assert makes sure the receipt really was opened, so a missing refusal later
            // cannot pass for the wrong reason.
            Assert.Equal(0u, POS_GetRequestStatus(request));
            POS_DestroyRequest(request);
            POS_CloseDevice(local);
            POS_DestroyDeviceHandle(device);
        }

        /// <summary>
        /// Entry points of the printer's native library, called straight from the test and not
        /// through the plug-in. Their uint results are statuses, and only the request status is
        /// checked.
        /// </summary>
        [DllImport("libposcmbth.dll")]
        private static extern IntPtr POS_CreateDeviceHandle(uint type);

        [DllImport("libposcmbth.dll")]
        private static extern uint POS_SetDeviceParam(IntPtr device, uint code, string value);

        [DllImport("libposcmbth.dll")]
        private static extern IntPtr POS_OpenDevice(IntPtr device);

        [DllImport("libposcmbth.dll")]
        private static extern IntPtr POS_CreateRequest(IntPtr local, string command);

        [DllImport("libposcmbth.dll")]
        private static extern uint POS_PostRequest(IntPtr request, byte mode);

        [DllImport("libposcmbth.dll")]
        private static extern uint POS_GetRequestStatus(IntPtr request);

        [DllImport("libposcmbth.dll")]
        private static extern uint POS_DestroyRequest(IntPtr request);

        [DllImport("libposcmbth.dll")]
        private static extern uint POS_CloseDevice(IntPtr local);

        [DllImport("libposcmbth.dll")]
        private static extern uint POS_DestroyDeviceHandle(IntPtr device);
    }
}
