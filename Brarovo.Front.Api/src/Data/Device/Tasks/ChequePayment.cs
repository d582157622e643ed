namespace Brarovo.Front.Api.Data.Device.Tasks
{
    public sealed class ChequePayment
    {
        public decimal Sum { get; set; }

        public string Name { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// The register's own payment type id for this payment.
        /// </summary>
        public string PaymentRegisterId { get; set; }

        public bool IsDefaultNonCash { get; set; }
    }
}
