using System;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Security;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when someone tries to use an entity that is used by another processes.
    /// </summary>
    [Serializable]
    public sealed class EntityAlreadyInUseException : FrontApiException
    {
        /// <summary>
        /// Keys into Exception.Data. Keeping the lock details there lets them travel with the base
        /// Data serialization, so no custom GetObjectData is needed.
        /// </summary>
        private const string LockedTerminalNameKey = "lockedTerminalName";
        private const string LockedUserKey = "lockedUser";

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityAlreadyInUseException"/>.
        /// </summary>
        public EntityAlreadyInUseException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityAlreadyInUseException"/>.
        /// </summary>
        /// <param name="message">A message about the exception.</param>
        public EntityAlreadyInUseException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityAlreadyInUseException"/> с дополнительными параметрами
        /// </summary>
        /// <param name="message">A message about the exception.</param>
        /// <param name="terminal">Terminal that locks an entity.</param>
        /// <param name="user">User that locks an entity.</param>
        public EntityAlreadyInUseException(String message, String terminal, IUser user)
            : base(message)
        {
            // Data.Add throws on a duplicate key, but each key is added only once in this
            // constructor. Null values are allowed.
            this.Data.Add(LockedTerminalNameKey, terminal);
            // The user object goes into Data, so it has to be serializable for the exception to
            // round-trip.
            this.Data.Add(LockedUserKey, user);
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityAlreadyInUseException"/>.
        /// </summary>
        /// <param name="message">A message about the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public EntityAlreadyInUseException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// No extra fields are restored here, because the lock details live in Data and the base
        /// class restores Data.
        /// </summary>
        private EntityAlreadyInUseException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Имя терминала, на котором залочен объект
        /// </summary>
        [PublicAPI]
        public string LockedTerminalName
        {
            // Returns null when the exception was built without lock details, because only the
            // three-argument constructor fills Data.
            get
            {
                // Contains is checked before the lookup so that overloads without lock details
                // give null rather than a failed cast.
                return this.Data.Contains(LockedTerminalNameKey) ? (string)this.Data[LockedTerminalNameKey] : null;
            }
        }

        /// <summary>
        /// Пользователь, залочивший объект
        /// </summary>
        [PublicAPI]
        public IUser LockedUser
        {
            // Same rule as LockedTerminalName: null unless the locking overload was used.
            get
            {
                return this.Data.Contains(LockedUserKey) ? (IUser)this.Data[LockedUserKey] : null;
            }
        }
    }
}
