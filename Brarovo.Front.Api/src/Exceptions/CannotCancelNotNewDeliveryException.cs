using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>Исключение при попытке удалить доставку, статус которой не <c>Новая</c></summary>
    [Serializable]
    [PublicAPI]
    public sealed class CannotCancelNotNewDeliveryException : EntityUsingException
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="CannotCancelNotNewDeliveryException"/>.
        /// </summary>
        /// <param name="deliveryId">Id объекта доставки, доуступ к которой произведен неверно</param>
        [PublicAPI]
        public CannotCancelNotNewDeliveryException(Guid deliveryId) : base(deliveryId)
        {
        }


        /// <summary>
        /// Инициализирует экземпляр класса <see cref="CannotCancelNotNewDeliveryException"/>.
        /// </summary>
        /// <param name="deliveryId">Id объекта доставки, доуступ к которой произведен неверно</param>
        /// <param name="message">Описание ошибки.</param> 
        [PublicAPI]
        public CannotCancelNotNewDeliveryException(Guid deliveryId, string message) : base(deliveryId, message, innerException: null)
        {
        }


        /// <summary>
        /// Инициализирует экземпляр класса <see cref="CannotCancelNotNewDeliveryException"/>
        /// заданным значением, значениями дополнительных параметров и внутренним исключением.
        /// </summary>
        /// <param name="deliveryId">Id объекта доставки, доуступ к которой произведен неверно</param>
        /// <param name="message">Описание ошибки.</param>        
        /// <param name="innerException">Внутреннее исключение.</param>
        [PublicAPI]
        public CannotCancelNotNewDeliveryException(Guid deliveryId, string message, Exception innerException)
            : base(deliveryId, message, innerException)
        {
        }


        /// <summary>
        /// Restores EntityId through EntityUsingException. This type adds no fields of its own.
        /// </summary>
        private CannotCancelNotNewDeliveryException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) 
            : base(info, context)
        {
        }
    }
}
