using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>Исключение при ошибке с кассовой сессией</summary>
    [Serializable]
    [PublicAPI]
    public class CafeSessionException : FrontApiException
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="CafeSessionException"/>.
        /// </summary>
        /// <param name="message">Описание ошибки.</param>
        [PublicAPI]
        public CafeSessionException(string message) : base(message)
        {
        }


        /// <summary>
        /// Инициализирует экземпляр класса <see cref="CafeSessionException"/> заданным значением
        /// и значениями дополнительных параетров.
        /// </summary>
        /// <param name="messageFormat">Формат описания ошибки.</param>
        /// <param name="args">Объекты для подстановки в формат описания ошибки.</param>
        [PublicAPI]
        [StringFormatMethod("messageFormat")]
        public CafeSessionException(string messageFormat, params object[] args) : base(messageFormat, args)
        {
        }


        /// <summary>
        /// Инициализирует экземпляр класса <see cref="CafeSessionException"/> заданным значением,
        /// значениями дополнительных параметров и внутренним исключением.
        /// </summary>
        /// <param name="message">Описание ошибки.</param>
        /// <param name="innerException">Вложенное исключение.</param>
        [PublicAPI]
        public CafeSessionException(string message, Exception innerException) : base(message, innerException)
        {
        }


        /// <summary>
        /// Protected rather than private because the class is not sealed. Subclasses chain to it
        /// from their own deserialization constructors.
        /// </summary>
        protected CafeSessionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
