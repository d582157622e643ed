using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Orders;

namespace Brarovo.Front.Api.Data.Device.Tasks
{
    /// <summary>
    /// A receipt to print for an order: its lines, payments and texts.
    /// </summary>
    public sealed class ChequeTask
    {
        public Guid Id { get; set; }

        public Guid OrderId { get; set; }

        public int OrderNumber { get; set; }

        public int TableNumber { get; set; }

        public DateTime OperationTime { get; set; }

        public Guid CashierId { get; set; }

        public string CashierName { get; set; }

        public bool IsRefund { get; set; }

        /// <summary>
        /// Only the payment type of an already printed receipt changes.
        /// </summary>
        public bool IsPaymentTypeFastReplacement { get; set; }

        public EInvoiceType EInvoiceType { get; set; }

        public string EInvoiceNumber { get; set; }

        public OrganizationDetailsInfo CustomerDetailsInfo { get; set; }

        public List<ChequeSale> Sales { get; set; } = new List<ChequeSale>();

        public List<ChequePayment> CardPayments { get; set; } = new List<ChequePayment>();

        public List<ChequePayment> CashPayments { get; set; } = new List<ChequePayment>();

        /// <summary>
        /// The cash paid in, change included.
        /// </summary>
        public decimal CashPayment { get; set; }

        public decimal ResultSum { get; set; }

        public decimal? DiscountSum { get; set; }

        public decimal? IncreaseSum { get; set; }

        public Document TextBeforeCheque { get; set; }

        public Document TextAfterCheque { get; set; }
    }
}
