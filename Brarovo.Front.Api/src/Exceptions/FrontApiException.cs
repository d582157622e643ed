using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>Represents a generic error that occurs in Front.Api during execution.</summary>
    [Serializable]
    public abstract class FrontApiException : Exception
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="FrontApiException"/>.
        /// </summary>
        protected FrontApiException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="FrontApiException"/>.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        protected FrontApiException(String message)
            : base(message)
        { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="FrontApiException"/>
        /// заданным значением и значениями дополнительных параетров.
        /// </summary>
        /// <param name="messageFormat">Формат описания ошибки.</param>
        /// <param name="args">Объекты для подстановки в формат описания ошибки.</param>
        [StringFormatMethod("messageFormat")]
        protected FrontApiException(String messageFormat, params Object[] args)
            : base(String.Format(messageFormat, args))
        { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="FrontApiException"/> с сообщением об ошибке,
        /// определяющим внутреннее исключение с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        protected FrontApiException(String message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Root serialization constructor. Every derived deserialization constructor ends up here
        /// to restore the message, inner exception and Data.
        /// </summary>
        protected FrontApiException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
