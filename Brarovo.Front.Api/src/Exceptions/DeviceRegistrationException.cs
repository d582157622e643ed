using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents exception that occurs when device registration fails.
    /// </summary>
    [Serializable]
    [PublicAPI]
    public class DeviceRegistrationException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceRegistrationException"/>.
        /// </summary>
        [PublicAPI]
        public DeviceRegistrationException()
        {
        }
        
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceRegistrationException"/>
        /// заданным значением и значениями дополнительных параетров.
        /// </summary>
        /// <param name="messageFormat">Формат описания ошибки.</param>
        /// <param name="args">Объекты для подстановки в формат описания ошибки.</param>
        [PublicAPI]
        [StringFormatMethod("messageFormat")]        
        public DeviceRegistrationException(string messageFormat, params object[] args) : base(string.Format(messageFormat, args))
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceRegistrationException"/>
        /// заданным значением, значениями дополнительных параметров и внутренним исключением.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public DeviceRegistrationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor. The message and inner exception come back through the base
        /// class.
        /// </summary>
        private DeviceRegistrationException(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
