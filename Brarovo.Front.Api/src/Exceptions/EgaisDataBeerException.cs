using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>Исключение в маркировке пива</summary>
    [Serializable]
    [PublicAPI]
    public sealed class EgaisDataBeerException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EgaisDataBeerException"/>.
        /// </summary>
        [PublicAPI]
        public EgaisDataBeerException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EgaisDataBeerException"/>
        /// заданным значением
        /// </summary>
        /// <param name="message">A message about the exception.</param>
        /// <param name="productsData">Список данных о продуктах с проблемами</param>
        /// <param name="fsRarId">Идентификатор заведения</param>
        [PublicAPI]
        public EgaisDataBeerException(string message, IReadOnlyCollection<(Guid productId, decimal? fraction)> productsData = null, string fsRarId = null)
            : base(message)
        {
            // Both values are optional. Handlers must expect null when the caller gave no product
            // list or establishment id.
            ProductsData = productsData;
            // The id is stored as passed. An empty string is not turned into null.
            FsRarId = fsRarId;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EgaisDataBeerException"/> с сообщением об ошибке,
        /// определяющим внутреннее исключение с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="message">A message about the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public EgaisDataBeerException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Both entries are always written by GetObjectData, even when null, so GetValue finds them
        /// on read.
        /// </summary>
        private EgaisDataBeerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // The stored collection's runtime type has to be serializable for this round-trip to
            // succeed. The cast restores the tuple element names for the caller.
            ProductsData = (IReadOnlyCollection<(Guid productId, decimal? fraction)>)info.GetValue("ProductsData", typeof(IReadOnlyCollection<(Guid productId, decimal? fraction)>));
            FsRarId = (string)info.GetValue("FsRarId", typeof(string));
        }

        /// <inheritdoc/>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Base data first, then the beer-specific entries.
            base.GetObjectData(info, context);

            // The collection is stored as the same reference the constructor received. It is not
            // copied.
            info.AddValue("ProductsData", ProductsData);
            info.AddValue("FsRarId", FsRarId);
        }

        /// <summary>
        /// Список данных о продуктах с проблемами
        /// </summary>
        [PublicAPI]
        public IReadOnlyCollection<(Guid productId, decimal? fraction)> ProductsData { get; }


        /// <summary>
        /// Идентификатор заведения
        /// </summary>
        [PublicAPI]
        public string FsRarId { get; }
    }
}
