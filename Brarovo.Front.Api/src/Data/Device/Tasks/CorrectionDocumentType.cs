/*
 * Numbered kinds of correction document: sale, purchase and their refunds.
 */
namespace Brarovo.Front.Api.Data.Device.Tasks
{
    [System.Serializable]
    public enum CorrectionDocumentType : int
    {
        /// <summary>
        /// Values start at 1, so the default 0 matches no member.
        /// </summary>
        Sale = 1,
        SaleRefund = 2,
        Buy = 3,
        BuyRefund = 4
    }
}
