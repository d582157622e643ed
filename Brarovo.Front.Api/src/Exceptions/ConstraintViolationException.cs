using System;
using System.Runtime.Serialization;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when someone try to do something, that is forbidden by some
    /// business rule.
    /// </summary>
    [Serializable]
    [PublicAPI]
    public class ConstraintViolationException : FrontApiException
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ConstraintViolationException"/>.
        /// </summary>
        /// <param name="message">Описание ошибки.</param>
        [PublicAPI]
        public ConstraintViolationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ConstraintViolationException"/>
        /// заданным значением и значениями дополнительных параетров.
        /// </summary>
        /// <param name="reason">Reason причина нарушения ограничения</param>
        /// <param name="message">Описание ошибки</param>
        [PublicAPI]
        public ConstraintViolationException(ConstraintViolationExceptionReason reason, string message) : base(message)
        {
            // Only the constructors that take a reason set it. Every other overload leaves Reason
            // null, meaning no specific reason was given.
            Reason = reason;
        }


        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ConstraintViolationException"/>
        /// заданным значением и значениями дополнительных параетров.
        /// </summary>
        /// <param name="messageFormat">Формат описания ошибки.</param>
        /// <param name="args">Объекты для подстановки в формат описания ошибки.</param>
        [PublicAPI]
        [StringFormatMethod("messageFormat")]
        public ConstraintViolationException(string messageFormat, params object[] args) : base(messageFormat, args)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ConstraintViolationException"/>
        /// заданным значением и значениями дополнительных параетров.
        /// </summary>
        /// <param name="reason">Reason причина нарушения ограничения</param>
        /// <param name="messageFormat">Формат описания ошибки.</param>
        /// <param name="args">Объекты для подстановки в формат описания ошибки.</param>
        [PublicAPI]
        [StringFormatMethod("messageFormat")]
        public ConstraintViolationException(ConstraintViolationExceptionReason reason, string messageFormat, params object[] args) : base(messageFormat, args)
        {
            // The reason is set after the base has already formatted the message. For example,
            // ("{0} is locked", "Table 5") gives "Table 5 is locked".
            Reason = reason;
        }


        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ConstraintViolationException"/>
        /// заданным значением, значениями дополнительных параметров и внутренним исключением.
        /// </summary>
        /// <param name="message">Описание ошибки.</param>
        /// <param name="innerException">Внутреннее исключение.</param>
        [PublicAPI]
        public ConstraintViolationException(string message, Exception innerException) : base(message, innerException)
        {
        }


        /// <summary>
        /// Сериализация
        /// </summary>
        protected ConstraintViolationException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Read as a nullable enum, so an exception serialized without a reason comes back with
            // Reason null rather than the enum default.
            Reason = (ConstraintViolationExceptionReason?)info.GetValue("Reason", typeof(ConstraintViolationExceptionReason?));
        }


        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first. Derived types such as CannotAddInactiveProductException
            // add their own entries after this call.
            base.GetObjectData(info, context);

            // A null Reason is stored as null under "Reason" and round-trips as null.
            info.AddValue("Reason", Reason);
        }

        /// <summary>
        /// Reason причина нарушения ограничения
        /// </summary>
        [PublicAPI]
        public ConstraintViolationExceptionReason? Reason { get; }
    }
}
