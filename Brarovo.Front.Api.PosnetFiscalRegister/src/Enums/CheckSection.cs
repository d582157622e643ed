/*
 * Numbers the three parts of a check in order: header, data, footer.
 */
namespace Brarovo.Front.Api.PosnetFiscalRegister.Enums
{
    internal enum CheckSection
    {
        Header = 0,
        Data = 1,
        Footer = 2,
    }
}
