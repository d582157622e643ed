using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>Represents an exception that is thrown when device returns an error.</summary>
    [Serializable]
    [PublicAPI]
    public class DeviceException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceException"/>.
        /// </summary>
        [PublicAPI]
        public DeviceException()
        {
        }
        
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceException"/>
        /// заданным значением и значениями дополнительных параетров.
        /// </summary>
        /// <param name="messageFormat">Формат описания ошибки.</param>
        /// <param name="args">Объекты для подстановки в формат описания ошибки.</param>
        [PublicAPI]
        [StringFormatMethod("messageFormat")]
        public DeviceException(string messageFormat, params object[] args) : base(string.Format(messageFormat, args))
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceException"/>
        /// заданным значением, значениями дополнительных параметров и внутренним исключением.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public DeviceException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceException"/>
        /// заданным значением, значениями дополнительных параметров и внутренним исключением.
        /// </summary>
        /// <param name="deviceErrorCode">Code of the error that device has thrown.</param>
        /// <param name="message">A message about the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public DeviceException(int deviceErrorCode, string message, Exception innerException) 
            : base($"Device has thrown an error code {deviceErrorCode}: {message}", innerException)
        {
            // The code is also embedded in the message. For example, 42 with "paper out" gives
            // "Device has thrown an error code 42: paper out".
            InternalErrorCode = deviceErrorCode;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeviceException"/>
        /// заданным значением, значениями дополнительных параетров.
        /// </summary>
        /// <param name="deviceErrorCode">Code of the error that device has thrown.</param>
        /// <param name="messageFormat">Формат описания ошибки.</param>
        /// <param name="args">Объекты для подстановки в формат описания ошибки.</param>
        [PublicAPI]
        public DeviceException(int deviceErrorCode, string messageFormat, params object[] args) 
            : base(string.Format(messageFormat, args))
        {
            // Unlike the overload with an inner exception, the message here is the formatted text
            // alone, with no "error code" prefix.
            InternalErrorCode = deviceErrorCode;
        }

        /// <summary>
        /// Overloads that take no device code leave InternalErrorCode at 0, and 0 is what
        /// round-trips for them.
        /// </summary>
        private DeviceException(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // GetInt64 matches the long written in GetObjectData. The int passed by the
            // constructors widens to long.
            InternalErrorCode = info.GetInt64("InternalErrorCode");
        }

        /// <inheritdoc/>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context)
        {
            // Base data is written before the device code.
            base.GetObjectData(info, context);

            // Key "InternalErrorCode" must stay in step with the GetInt64 call in the
            // deserialization constructor.
            info.AddValue("InternalErrorCode", InternalErrorCode);
        }

        /// <summary>
        /// Code of the error that device has thrown.
        /// </summary>
        [PublicAPI]
        public long InternalErrorCode { get; }
    }
}
