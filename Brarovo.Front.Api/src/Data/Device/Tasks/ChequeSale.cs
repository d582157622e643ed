/*
 * One sale line of a cheque: the product's id and name, then nullable price, amount, sums and VAT
 * rate plus a string tax id, so any of these may be left absent.
 */
using System;

namespace Brarovo.Front.Api.Data.Device.Tasks
{
    public sealed class ChequeSale
    {
        public Guid ProductId { get; set; }

        public string Name { get; set; }

        public decimal? Price { get; set; }

        public decimal? Amount { get; set; }

        /// <summary>
        /// The line's sum after its own discount and increase.
        /// </summary>
        public decimal? Sum { get; set; }

        public decimal? DiscountSum { get; set; }

        public decimal? IncreaseSum { get; set; }

        public string TaxId { get; set; }

        public decimal? Vat { get; set; }
    }
}
