/*
 * Checks how the host's markup, passed to the text command, becomes non-fiscal form traffic. Font
 * tags, barcode, logo and page cut each map to a form command, and QR codes produce a warning. A
 * missing logo lets the form go on, but any other error ends it. Each test starts the device,
 * discards the start traffic with Tape, and then matches lines sent (">>") and replies ("<<").
 */
using Xunit;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Tests
{
    /// <summary>
    /// Non-fiscal text from the host's markup.
    /// </summary>
    public class PrintTextTests
    {
        [Fact]
        public void TextPrintsFontsBarcodeLogoAndPageCutAndWarnsOfQrCodes()
        {
            using (var session = new HostSession())
            {
                session.Run("device com 3 9600");
                session.Tape();

                var shown = session.Run("text <f0>Hello</f0><f1>Big</f1><f2>Huge</f2><barcode>5901234123457</barcode><logo>1</logo>" +
                                        "<qrcode>x</qrcode><pagecut/><f0>Next</f0>");

                // A QR code is reported as a warning, not an error, so the rest of the text is
                // still printed.
                Assert.Contains("[warning] Posnet fiscal printer: The fiscal printer cannot print QR codes", shown);
                var tape = session.Tape().Replace("\r", "");
                Assert.Contains(">> formstart fn=\"200\" fh=\"0\"", tape);
                Assert.Contains(">> formformattedline fn=\"200\" s1=\"Hello\"", tape);
                // Font f0 sends the text bare, f1 prefixes "&b" and f2 prefixes "&b&h".
                Assert.Contains(">> formformattedline fn=\"200\" s1=\"&bBig\"", tape);
                Assert.Contains(">> formformattedline fn=\"200\" s1=\"&b&hHuge\"", tape);
                Assert.Contains(">> formbarcode fn=\"200\" bt=\"1\" bc=\"5901234123457\"", tape);
                // The "\n" after no="1" (tape lines have "\r" removed) pins the logo number to 1
                // instead of any number starting with 1.
                Assert.Contains(">> formimage fn=\"200\" no=\"1\"\n", tape);
                // The page cut ends the form; the next line starts a new one.
                var cut = tape.IndexOf(">> formend");
                // The page cut ends the first form; after it, a new form starts and "Next" is
                // printed in it.
                Assert.True(cut > 0 && tape.IndexOf(">> formstart", cut) > cut && tape.IndexOf("s1=\"Next\"", cut) > cut, tape);
                // Splitting on the reply gives one piece more than there are replies, so two
                // acknowledged form ends are expected: one at the page cut and one at the end of
                // the text.
                Assert.Equal(2, tape.Split(new[] { "<< OK formend" }, System.StringSplitOptions.None).Length - 1);

                // A logo as the first element opens the form too.
                Assert.DoesNotContain("error", session.Run("text <logo>1</logo><f0>Logo</f0>"));
                tape = session.Tape();
                // A logo first in the text must not reach the device before the form is opened.
                Assert.True(tape.IndexOf(">> formstart") >= 0 && tape.IndexOf(">> formstart") < tape.IndexOf(">> formimage"), tape);
            }
        }

        [Fact]
        public void MissingLogoIsSkippedButAnyOtherErrorEndsTheForm()
        {
            using (var session = new HostSession())
            {
                session.Run("device com 3 9600");
                session.Tape();

                // Logo 9 does not exist: the device replies with an error, but printing goes on
                // with "B" and no error reaches the host.
                Assert.DoesNotContain("error", session.Run("text <f0>A</f0><logo>9</logo><f0>B</f0>"));
                var tape = session.Tape();
                Assert.Contains("<< ERROR formimage 0x00430CB3", tape);
                Assert.Contains("s1=\"B\"", tape);

                // An empty barcode fails with a parameter error, which is passed to the host.
                Assert.Contains("error: DeviceException: Parameter error", session.Run("text <f0>A</f0><barcode></barcode><f0>B</f0>"));
                tape = session.Tape();
                // The form is still ended after the error, and "B" after the failing barcode is
                // never sent.
                Assert.Contains("<< OK formend", tape);
                Assert.DoesNotContain("s1=\"B\"", tape);
            }
        }
    }
}
