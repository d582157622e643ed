namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// The fiscal document the cashier asked for.
    /// </summary>
    public enum EInvoiceType
    {
        /// <summary>
        /// A plain receipt.
        /// </summary>
        None = 0,

        /// <summary>
        /// A receipt that carries the buyer's NIP.
        /// </summary>
        WithNip = 1,

        Invoice = 2
    }
}
