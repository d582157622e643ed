using System;
using System.Collections.Generic;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Результат проверки маркировки
    /// </summary>
    [Serializable]
    public class MarkingVerificationResult
    {
        /// <summary>
        /// Explicit backing fields rather than auto-properties: with [Serializable], binary and
        /// SOAP serializers store fields by name, so these names form the serialized shape and
        /// renaming one breaks data written earlier.
        /// </summary>
        private bool success;
        /// <summary>
        /// Nothing initializes this, so a new instance has a null dictionary; callers must assign
        /// one before adding parameters.
        /// </summary>
        private Dictionary<string, string> parameters;
        private string infoMessage;
        private string warningMessage;
        private string errorMessage;

        /// <summary>
        /// Результат проверки кодов
        /// </summary>
        public bool Success
        {
            // Defaults to false, so a result never filled in reads as a failed check.
            get => success;
            set => success = value;
        }

        /// <summary>
        /// Параметры проверки
        /// </summary>
        public Dictionary<string, string> Parameters
        {
            get => parameters;
            set => parameters = value;
        }

        /// <summary>
        /// Сообщение об успешности проверки
        /// </summary>
        public string InfoMessage
        {
            get => infoMessage;
            set => infoMessage = value;
        }

        /// <summary>
        /// Предупреждение о проблемах с проверкой кодов
        /// </summary>
        public string WarningMessage
        {
            get => warningMessage;
            set => warningMessage = value;
        }

        /// <summary>
        /// Сообщение об ошибке при проверке кодов
        /// </summary>
        public string ErrorMessage
        {
            get => errorMessage;
            set => errorMessage = value;
        }
    }
}
