using System;
using System.Runtime.Serialization;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Assortment;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when some source tries to add product to order, but product 
    /// is inactive.
    /// </summary>
    [Serializable]
    public sealed class CannotAddInactiveProductException : ConstraintViolationException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CannotAddInactiveProductException"/>.
        /// </summary>
        public CannotAddInactiveProductException([NotNull]IProduct product)
            : base(ConstraintViolationExceptionReason.ProductExludedFromMenu, "Product “{0}” ({1}) is inactive. Only active products can be added to order.", 
                product.Name, product.Id)
        {
            // The product stays on the exception so handlers can see which item was refused. Name
            // and Id are already formatted into the message; dereferencing them here means a null
            // product throws before this line runs.
            Product = product;
        }

        /// <summary>
        /// The product is restored from the "Product" entry, so the IProduct instance has to be
        /// serializable itself.
        /// </summary>
        private CannotAddInactiveProductException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key must match the name written in GetObjectData.
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
        }

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data, including Reason and the formatted message, goes first and the product is
            // appended after it.
            base.GetObjectData(info, context);

            // Written under "Product"; the deserialization constructor reads the same key.
            info.AddValue("Product", Product);
        }

        /// <summary>
        /// Inactive product which was attempted to be added to order.
        /// </summary>
        [NotNull, PublicAPI]
        public IProduct Product { get; }
    }
}
