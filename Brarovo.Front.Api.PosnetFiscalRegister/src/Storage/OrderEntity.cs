/*
 * LINQ to SQL mapping of the Orders table. It holds one row per order, keyed by order id, with
 * document, session and order numbers, order date, section, cashier, restaurant and tax id.
 */
using System;
using System.Data.Linq.Mapping;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Storage
{
    [Table(Name = "Orders")]
    public sealed class OrderEntity
    {
        [Column(IsPrimaryKey = true, CanBeNull = false)]
        public Guid OrderId { get; set; }

        [Column(CanBeNull = false)]
        public int DocumentNumber { get; set; }

        /// <summary>
        /// Mapped as a public field rather than a property. The column attribute works on either.
        /// </summary>
        [Column(CanBeNull = false)]
        public DateTime OrderDate;

        [Column]
        public string SectionName { get; set; }
        
        [Column]
        public int SessionNumber { get; set; }

        [Column]
        public int OrderNumber { get; set; }
        [Column]
        
        public string CashierName { get; set; }

        [Column]
        public string RestaurantName { get; set; }
        
        [Column]
        public string TaxId { get; set; }

    }
}
