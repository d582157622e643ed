/*
 * Plain settable flags and three font widths that a register hands back from
 * GetCashRegisterDriverParameters; every flag starts false and every width starts zero until
 * whoever builds the object sets them.
 */
namespace Brarovo.Front.Api.Data.Device.Settings
{
    /// <summary>
    /// What the register can do, so that the host offers only that.
    /// </summary>
    public sealed class CashRegisterDriverParameters
    {
        public bool CanPrintText { get; set; }
        public bool CanPrintBarcode { get; set; }
        public bool CanPrintLogo { get; set; }
        public bool CanPrintQRCode { get; set; }
        public bool CanUseFontSizes { get; set; }
        public bool IsCancellationSupported { get; set; }
        public bool IsBillTaskSupported { get; set; }
        public bool ZeroCashOnClose { get; set; }
        public bool PrintDetailedChequeWithPrepay { get; set; }
        public bool IsCustomDuplicateCheckSupported { get; set; }
        public bool IsBuyChequeSupported { get; set; }
        /// <summary>
        /// A width of zero means it was never set, since int properties start at zero.
        /// </summary>
        public int Font0Width { get; set; }
        public int Font1Width { get; set; }
        public int Font2Width { get; set; }
    }
}
