/*
 * Runs sales, invoices, refunds and container documents through HostSession. Each test checks the
 * printer commands on the tape, the messages shown to the cashier and the drawer figures. Started
 * opens the device and a session and drains the tape, so each test sees only its own exchange, and
 * the caller disposes the session. Amounts on the tape are in hundredths and quantities carry
 * three decimals, so the totals can be worked by hand. Asserts that no trinit or other opening
 * command appears show that a check failed before anything reached the printer.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Tests
{
    /// <summary>
    /// Receipts, invoices, refunds, containers and the other cheque tasks.
    /// </summary>
    public class ChequeTests
    {
        private static HostSession Started()
        {
            var session = new HostSession();
            session.Run("device com 3 9600", "session");
            session.Tape();
            return session;
        }

        [Fact]
        public void ReceiptPrintsLinesDiscountsPaymentsChangeAndFooter()
        {
            using (var session = Started())
            {
                var before = session.Figures();
                session.Run("order 21 3 Hall", "line Cola 5.00 2 23", "line Pizza 30.00 1 8 discount=3", "discount 2",
                    "pay card 20 Visa", "pay cash 20", "cheque");

                var tape = session.Tape();
                Assert.Contains(">> trinit bm=\"0\"", tape);
                Assert.Contains(">> trline na=\"Cola\" vt=\"0\" pr=\"500\" wa=\"1000\" il=\"2.000\" jm=\"szt\"", tape);
                Assert.Contains(">> trline na=\"Pizza\" vt=\"1\" pr=\"3000\" wa=\"3000\" il=\"1.000\" jm=\"szt\" rw=\"300\" rd=\"1\"", tape);
                Assert.Contains(">> trdiscntsubtot rw=\"200\" rd=\"1\"", tape);
                Assert.Contains(">> trpayment ty=\"2\" wa=\"2000\" na=\"Visa\"", tape);
                Assert.Contains(">> trpayment ty=\"0\" wa=\"2000\" re=\"0\"", tape);
                // The change is sent as a cash payment line of its own, marked re=1.
                Assert.Contains(">> trpayment ty=\"0\" wa=\"500\" re=\"1\"", tape);
                // Ending the expected text with a newline checks that trend carries no attribute
                // after fe. Carriage returns are removed first, so the match does not depend on
                // the line ending.
                Assert.Contains(">> trend to=\"3500\" op=\"0\" om=\"0\" fp=\"4000\" re=\"500\" fe=\"0\"\n", tape.Replace("\r", ""));
                Assert.Contains("<< OK trend", tape);
                // The order number is printed as a footer line of the receipt.
                Assert.Contains(">> trftrln id=\"25\" na=\"Order 21\"", tape);
                Assert.Contains(">> trftrend", tape);
                var after = session.Figures();
                Assert.Equal(35m, after.income - before.income);
                Assert.Equal(15m, after.cash - before.cash);
            }
        }

        [Fact]
        public void ContainerDepositAndChangeAreTakenOutOfTheReceiptTotal()
        {
            using (var session = Started())
            {
                // A product for 50 and a container deposit for 2; card 20 plus cash 40 leave a change of 8.
                session.Run("order 22", "line Pizza 50.00 1 8", "line Bottle 2.00 1 0 container", "pay card 20 Visa", "pay cash 40", "cheque");

                var tape = session.Tape();
                // The deposit goes to trpack and to op=200, not into the total, so to stays 5000.
                // fp=6000 is everything tendered, and re=800 is 6000 - 5000 - 200.
                Assert.Contains(">> trpack na=\"1\" ne=\"0\" st=\"0\" pr=\"200\" il=\"1.000\" wa=\"200\" de=\"Bottle\"", tape);
                Assert.Contains(">> trpayment ty=\"0\" wa=\"800\" re=\"1\"", tape);
                Assert.Contains(">> trend to=\"5000\" op=\"200\" om=\"0\" fp=\"6000\" re=\"800\"", tape);
                Assert.Contains("<< OK trend", tape);

                // A container brought back with the purchase is a returned one, taken off what is paid.
                session.Run("order 36", "line Pizza 50.00 1 8", "line Bottle -2.00 1 0 container", "pay cash 48", "cheque");
                tape = session.Tape();
                // A negative container price marks the container as returned (ne=1) and moves it
                // to om=200. The 48 paid is then fp=4800 = 5000 - 200, with no change.
                Assert.Contains(">> trpack na=\"1\" ne=\"1\" st=\"0\" pr=\"200\"", tape);
                Assert.Contains(">> trend to=\"5000\" op=\"0\" om=\"200\" fp=\"4800\"", tape);
                Assert.Contains("<< OK trend", tape);
            }
        }

        [Fact]
        public void RepeatedChequeIsPrintedAgainOnlyWhenTheFirstAttemptDidNotReachThePrinter()
        {
            using (var session = Started())
            {
                // Cash that does not cover the receipt: the printer refuses to close it.
                var refused = session.Run("order 23", "line Soup 12.00 1 8", "pay cash 10", "cheque");
                Assert.Contains("error: PaymentActionFailedException: Payment form not covering to paid or change amount", refused);
                Assert.Contains(">> trcancel", session.Tape());

                // The second payment adds to the first, so 10 + 2 covers the 12.00 soup and the
                // receipt closes.
                session.Run("pay cash 2", "cheque");
                Assert.Contains("<< OK trend", session.Tape());

                // The same sale again: the totals show it was printed, so nothing is printed twice.
                Assert.Contains("result: cash", session.Run("cheque"));
                // The tape was drained after the successful print, so an absent trinit means the
                // repeated cheque sent no receipt at all.
                Assert.DoesNotContain("trinit", session.Tape());
            }
        }

        [Fact]
        public void TaxesAndPaymentTypesAreCheckedBeforeAnythingIsPrinted()
        {
            using (var session = Started())
            {
                var untaxed = session.Run("order 24", "line Cola 5.00 1 7", "pay cash 5", "cheque");
                // Carriage returns are removed so that the two-line message matches on any
                // platform.
                Assert.Contains("error: PaymentActionFailedException: VAT rate 7 is not supported by the fiscal printer\nDish: Cola", untaxed.Replace("\r", ""));

                var unknownPayment = session.Run("order 25", "line Cola 5.00 1 23", "pay card 5 Bon 9", "cheque");
                Assert.Contains("error: DeviceException: The payment type is not set up in the fiscal printer", unknownPayment);

                Assert.DoesNotContain("trinit", session.Tape());
            }
        }

        [Fact]
        public void ReceiptWithTheCustomersNipCarriesItAndKeepsItOnTheOrder()
        {
            using (var session = Started())
            {
                var shown = session.Run("order 26", "line Soup 12.00 1 8", "customer 5260250995 \"Firma ABC\" Warszawa", "pay cash 12", "cheque nip");

                Assert.Contains(">> trnipset ni=\"5260250995\"", session.Tape());
                Assert.Contains("order 26 external data NIP = 5260250995", shown);
                Assert.Contains("order 26 external data Report = {\"NIP\":\"5260250995\",\"TypeDocument\":\"Receipt with NIP\"}", shown);
            }
        }

        [Fact]
        public void InvoicePrintsBuyerNumberPaymentsDueDateDepositAndCashAdjustment()
        {
            using (var session = Started())
            {
                var shown = session.Run("set PaymentTypeWithDueDateSetting Transfer", "order 27", "line Soup 12.00 2 8", "line Bottle 0.50 2 0 container",
                    "customer 5260250995 \"Firma ABC\" Warszawa", "pay card 20 Transfer", "pay cash 10", "cheque invoice {77}");

                var tape = session.Tape();
                Assert.Contains(">> trfvinit bm=\"0\" cc=\"0\"", tape);
                Assert.Contains(">> trfvbuyer na=\"Firma ABC\" ni=\"5260250995\" sc=\"2\" ad=\"Warszawa\"", tape);
                // The number inside the braces of {77} reaches the printer as nb=77 and is echoed
                // in the result as document {77}.
                Assert.Contains(">> trfvnumber nb=\"77\" sc=\"0\"", tape);
                Assert.Contains(">> trline na=\"Soup\" vt=\"1\" pr=\"1200\" wa=\"2400\"", tape);
                Assert.Contains("tx=\"Forma płatności: \" sc=\"2\"", tape);
                Assert.Contains("tx=\"Gotówka : 10  PLN\" sc=\"2\"", tape);
                Assert.Contains("tx=\"Reszta Gotówka: 5.00  PLN\" sc=\"2\"", tape);
                Assert.Contains("tx=\"Transfer : 20  PLN\" sc=\"2\"", tape);
                // Transfer is set as the payment type with a due date, so the invoice carries a
                // pay-by date 14 days after today.
                Assert.Contains($"tx=\"Pay by: {DateTime.Now.AddDays(14):yyyy-MM-dd}", tape);
                Assert.Contains(">> trend to=\"2400\" fe=\"0\"", tape);
                // The deposit goes on its own document, and the cash left after change and deposit is paid in.
                Assert.Contains(">> trpack na=\"1\" ne=\"0\" st=\"0\" pr=\"50\" il=\"2.000\" wa=\"100\" de=\"Bottle\"", tape);
                Assert.Contains(">> trend fe=\"1\" op=\"100\"", tape);
                Assert.Contains(">> cash kw=\"400\" wp=\"1\"", tape);
                Assert.Contains("order 27 external data Report = {\"NIP\":\"5260250995\",\"TypeDocument\":\"Invoice\"}", shown);
                Assert.Contains("document {77}", shown);
            }
        }

        [Fact]
        public void InvoiceNeedsANumberFromTheOfficeOrTakesTheOrderNumber()
        {
            using (var session = Started())
            {
                Assert.Contains("error: PaymentActionFailedException: The invoice number is not specified",
                    session.Run("order 28", "line Soup 12.00 1 8", "pay card 12 Visa", "cheque invoice"));
                Assert.DoesNotContain("trfvinit", session.Tape());

                session.Run("set IsInvoiceOfficeSetting false", "cheque invoice");
                Assert.Contains(">> trfvnumber nb=\"28\" sc=\"0\"", session.Tape());
            }
        }

        [Fact]
        public void NipFromTheButtonAndFromTheCustomerIsRefused()
        {
            using (var session = Started())
            {
                var shown = session.Run("set SendNIPDocumentToKSeF true", "order 29", "line Soup 12.00 1 8", "screen", "nip", "1234567890",
                    "customer 5260250995 \"Firma ABC\"", "pay card 12 Visa", "cheque invoice 5");

                Assert.Contains("error: PaymentActionFailedException: Select one NIP", shown);
                Assert.DoesNotContain("trfvinit", session.Tape());
            }
        }

        [Fact]
        public void RefundPrintsANonFiscalSlipFromTheStoredOrder()
        {
            using (var session = Started())
            {
                var cheque = session.Run("order 30 4 Garden", "line Cola 5.00 2 23", "line \"Lemonade with mint and a very long name\" 8.00 1 23",
                    "pay cash 18", "cheque");
                // The session and document numbers are read back from the earlier cheque's result
                // line, so the slip is checked against what was really printed.
                var result = Regex.Match(cheque, @"session (\d+), serial \S+, document (\d+)");
                var sessionNumber = result.Groups[1].Value;
                var document = result.Groups[2].Value;
                session.Tape();
                var before = session.Figures();

                session.Run("refund");

                var tape = session.Tape();
                Assert.Contains(">> formstart fn=\"200\"", tape);
                Assert.Contains("s1=\"Bistro Pod Lipami Sp. z o.o.\"", tape);
                Assert.Contains("s1=\"REFUND\"", tape);
                Assert.Contains($"s1=\"{"Receipt:".PadRight(40 - $"No.: {document}".Length)}No.: {document}\"", tape);
                Assert.Contains($"s1=\"Session{sessionNumber.PadLeft(33)}\"", tape);
                Assert.Contains("s1=\"Section: Garden Table: 4\"", tape);
                Assert.Contains($"s1=\"Cola{new string(' ', 30)}2 5.00\"", tape);
                // The 39-character name takes a line of its own, filled to 40 with one space.
                Assert.Contains("s1=\"Lemonade with mint and a very long name \"", tape);
                Assert.Contains($"s1=\"Funds{new string(' ', 29)}-18.00\"", tape);
                Assert.Contains(">> formend fn=\"200\"", tape);
                Assert.DoesNotContain("trinit", tape);
                Assert.Equal(before, session.Figures());
            }
        }

        [Fact]
        public void RefundOfAnOrderNeverPrintedFails()
        {
            using (var session = Started())
            {
                // Order 31 never went through cheque, so no stored sale exists for it and the
                // refund fails before formstart.
                Assert.Contains("error: DeviceException: Error getting order", session.Run("order 31", "line Cola 5.00 1 23", "refund"));
                Assert.DoesNotContain("formstart", session.Tape());
            }
        }

        [Fact]
        public void ContainerReturnIsConfirmedPrintedAndPaidOut()
        {
            using (var session = Started())
            {
                // Paying in 5 first puts cash in the drawer for the deposit to be paid out from.
                session.Run("payin 5", "set ShowContainerMessage true");
                session.Tape();
                var before = session.Figures();

                // The ok line answers the confirmation dialog, since any non-empty answer
                // confirms. Two bottles at -0.50 then give om=100 and a payout of kw=100, so the
                // drawer falls by 1.
                var shown = session.Run("order 32", "line Bottle -0.50 2 0 container", "cheque", "ok");

                Assert.Contains("[dialog] Container: Pay out the container deposit?", shown);
                var tape = session.Tape();
                Assert.Contains(">> trpackinit", tape);
                Assert.Contains(">> trpack na=\"1\" ne=\"1\" st=\"0\" pr=\"50\" il=\"2.000\" wa=\"100\" de=\"Bottle\"", tape);
                Assert.Contains(">> trend fe=\"1\" om=\"100\"", tape);
                Assert.Contains(">> cash kw=\"100\" wp=\"0\"", tape);
                Assert.Equal(-1m, session.Figures().cash - before.cash);

                // Every line of a return is printed as a returned container, so om is their whole sum.
                session.Run("set ShowContainerMessage false", "order 35", "line Bottle -0.50 4 0 container", "line Crate 1.00 1 0 container", "cheque");
                tape = session.Tape();
                // 4 × 0.50 + 1.00 = 3.00 gives om=300 even though the crate's price is positive.
                // With the message turned off, no dialog needs an answer.
                Assert.Contains(">> trend fe=\"1\" om=\"300\"", tape);
                Assert.Contains("<< OK trend", tape);
            }
        }

        [Fact]
        public void ContainerReturnThatIsCancelledPrintsNothing()
        {
            using (var session = Started())
            {
                // The empty last input line is the Cancel answer to the container dialog, so the
                // return stops and trpackinit is never sent.
                var shown = session.Run("set ShowContainerMessage true", "order 33", "line Bottle -0.50 2 0 container", "cheque", "");

                Assert.Contains("error: PaymentActionFailedException: Cancelled by the user", shown);
                Assert.DoesNotContain("trpackinit", session.Tape());
            }
        }

        [Fact]
        public void FastPaymentTypeReplacementOnlyPaysCashInOrOut()
        {
            using (var session = Started())
            {
                // Replacing the payment type of order 34 only moves its 10.00: replace pays it in
                // (wp=1) and replace refund pays it out (wp=0). No receipt is opened.
                session.Run("order 34", "line Cola 5.00 2 23", "pay cash 10", "replace", "replace refund");

                var tape = session.Tape();
                Assert.Contains(">> cash kw=\"1000\" wp=\"1\"", tape);
                Assert.Contains(">> cash kw=\"1000\" wp=\"0\"", tape);
                Assert.DoesNotContain("trinit", tape);
            }
        }

        [Fact]
        public void BillChequeIsNotSupported()
        {
            using (var session = Started())
            {
                // A bill is refused with a DeviceException and is not printed.
                Assert.Contains("error: DeviceException: This function is not supported by the fiscal printer", session.Run("bill"));
            }
        }
    }
}
