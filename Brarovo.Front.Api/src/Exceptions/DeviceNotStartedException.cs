using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>Тип исключения когда устройство не было запущено.</summary>
    [Serializable]
    [PublicAPI]
    public sealed class DeviceNotStartedException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceNotStartedException"/>.
        /// </summary>
        [PublicAPI]
        public DeviceNotStartedException()
        {
        }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceNotStartedException"/>
        /// заданным значением и значениями дополнительных параетров.
        /// </summary>
        /// <param name="messageFormat">Формат описания ошибки.</param>
        /// <param name="args">Объекты для подстановки в формат описания ошибки.</param>
        [PublicAPI]
        [StringFormatMethod("messageFormat")]
        public DeviceNotStartedException(string messageFormat, params object[] args) : base(string.Format(messageFormat, args))
        {
        }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceNotStartedException"/>
        /// заданным значением, значениями дополнительных параметров и внутренним исключением.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public DeviceNotStartedException(string message, Exception innerException) : base(message, innerException)
        {
        }


        /// <summary>
        /// Only base exception data is restored. The type carries no extra state.
        /// </summary>
        private DeviceNotStartedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
