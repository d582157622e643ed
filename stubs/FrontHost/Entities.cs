// Part of the stand-in for the POS front program: the plain entities it hands to the plug-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Screens;
using Brarovo.Front.Api.Data.Security;

namespace FrontHost
{
    internal sealed class User : IUser
    {
        public string Name { get; set; }
        public string Code { get; set; }
    }

    internal sealed class Section : IRestaurantSection
    {
        public string Name { get; set; }
    }

    internal sealed class Table : ITable
    {
        public IRestaurantSection RestaurantSection { get; set; }
    }

    internal sealed class MeasuringUnit : IMeasuringUnit
    {
        public string Name { get; set; }
    }

    internal sealed class ProductTagGroup : IProductTagGroup
    {
        public string Name { get; set; }
    }

    internal sealed class ProductTag : IProductTag
    {
        public IProductTagGroup Group { get; set; }
        public string Value { get; set; }
    }

    internal sealed class Product : IProduct
    {
        /// <summary>
        /// Each Product instance gets a fresh id, so every line the host adds makes its own
        /// product, even when two lines share a name.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public ProductType Type { get; set; }
        public IMeasuringUnit MeasuringUnit { get; set; }
        public IReadOnlyList<IProductTag> ProductTags { get; set; } = new List<IProductTag>();
    }

    /// <summary>
    /// A line of an order: the product, its price and amount, its own discount and its VAT rate.
    /// </summary>
    internal sealed class OrderLine
    {
        public Product Product { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
        public decimal Discount { get; set; }
        public decimal Vat { get; set; }
    }

    internal sealed class CardPayment
    {
        public string Name { get; set; }
        public decimal Sum { get; set; }
        public string RegisterId { get; set; }
    }

    internal sealed class Order : IOrder
    {
        public Guid Id { get; } = Guid.NewGuid();
        public int Number { get; set; }
        public IUser Cashier { get; set; }
        public IReadOnlyList<ITable> Tables { get; set; }
        public int TableNumber { get; set; }
        public List<OrderLine> Lines { get; } = new List<OrderLine>();
        public decimal Cash { get; set; }
        public List<CardPayment> Cards { get; } = new List<CardPayment>();
        public decimal Discount { get; set; }
        public OrganizationDetailsInfo Customer { get; set; }
        /// <summary>
        /// The id of the sale operation, kept while it is repeated.
        /// </summary>
        public Guid ChequeId { get; } = Guid.NewGuid();
    }

    internal sealed class OrderEditScreen : IOrderEditScreen
    {
        public IOrder Order { get; set; }
    }

    internal sealed class Restaurant : IRestaurant
    {
        public string LegalName { get; set; }
        public string TaxId { get; set; }
    }

    internal sealed class CashRegisterInfo : ICashRegisterInfo
    {
        public int Number { get; set; }
        public string Name { get; set; }
    }

    internal sealed class TerminalSettings : IHostTerminalSettings
    {
        public CultureInfo Culture { get; set; }
        public CultureInfo UICulture { get; set; }
    }

    internal sealed class PaymentType : IPaymentType
    {
        public string Name { get; set; }
    }

    internal sealed class Credentials : ICredentials
    {
    }

    internal sealed class CafeSession : ICafeSession
    {
    }
}
