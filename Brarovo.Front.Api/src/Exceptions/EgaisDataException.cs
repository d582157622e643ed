using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>Исключение в данных о марках акциза</summary>
    [Serializable]
    [PublicAPI]
    public sealed class EgaisDataException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EgaisDataException"/>.
        /// </summary>
        [PublicAPI]
        public EgaisDataException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EgaisDataException"/>
        /// заданным значением
        /// </summary>
        /// <param name="message">A message about the exception.</param>
        /// <param name="exciseStamps">Исключительно марки</param>
        /// <param name="exciseStampsAlcCodes">Марки с неверными кодами</param>
        /// <param name="exciseStampsEmptyVolumes">Марки с пустым объемом</param>
        /// <param name="exciseStampsUnequalFsrarIds">Марки с разными ФСРАР-идентификаторами. item1 - оригинальная марка, item2 - марка с проблемой</param>
        /// <param name="fsRarId">Идентификатор объекта с неверными марками</param>
        [PublicAPI]
        public EgaisDataException(string message, IEnumerable<string> exciseStamps=null, IEnumerable<string> exciseStampsAlcCodes=null, IEnumerable<string> exciseStampsEmptyVolumes=null, IEnumerable<(string item1, string item2)> exciseStampsUnequalFsrarIds=null, string fsRarId = null)
            : base(message)
        {
            // Assignment order does not matter, because each list is independent. Any of them may
            // be null when not supplied.
            ExciseStampsAlcCodes = exciseStampsAlcCodes;
            // A null list means no stamp of that kind was reported, which a handler should treat
            // like an empty list.
            ExciseStamps = exciseStamps;
            ExciseStampsEmptyVolumes = exciseStampsEmptyVolumes;
            ExciseStampsUnequalFsrarIds = exciseStampsUnequalFsrarIds;
            // Optional; null when the caller did not pass an object id.
            FsRarId = fsRarId;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EgaisDataException"/> с сообщением об ошибке,
        /// определяющим внутреннее исключение с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="message">A message about the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public EgaisDataException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Reads all five keys written by GetObjectData. A missing key would throw
        /// SerializationException.
        /// </summary>
        private EgaisDataException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // The cast back to IEnumerable works only if the serialized object was a serializable
            // concrete collection.
            ExciseStamps = (IEnumerable<string>)info.GetValue("ExciseStamps", typeof(IEnumerable<string>));
            ExciseStampsAlcCodes = (IEnumerable<string>)info.GetValue("ExciseStampsAlcCodes", typeof(IEnumerable<string>));
            ExciseStampsEmptyVolumes = (IEnumerable<string>)info.GetValue("ExciseStampsEmptyVolumes", typeof(IEnumerable<string>));
            // Tuple field names item1 and item2 exist only at compile time. After the round-trip
            // the values keep their positions: the first is the original stamp, the second is the
            // stamp with the problem.
            ExciseStampsUnequalFsrarIds = (IEnumerable<(string item1, string item2)>)info.GetValue("ExciseStampsUnequalFsrarIds", typeof(IEnumerable<(string item1, string item2)>));
            FsRarId = (string)info.GetValue("FsRarId", typeof(string));
        }

        /// <inheritdoc/>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Base data first, then the five stamp entries.
            base.GetObjectData(info, context);

            // The sequences are stored as given and are not materialized, so a lazy query would be
            // serialized as is.
            info.AddValue("ExciseStamps", ExciseStamps);
            info.AddValue("ExciseStampsAlcCodes", ExciseStampsAlcCodes);
            info.AddValue("ExciseStampsEmptyVolumes", ExciseStampsEmptyVolumes);
            info.AddValue("ExciseStampsUnequalFsrarIds", ExciseStampsUnequalFsrarIds);
            info.AddValue("FsRarId", FsRarId);
        }

        /// <summary>
        /// Исключительно марки
        /// </summary>
        [PublicAPI]
        public IEnumerable<string> ExciseStamps { get; }


        /// <summary>
        /// Марки с неверными кодами
        /// </summary>
        [PublicAPI]
        public IEnumerable<string> ExciseStampsAlcCodes { get; }


        /// <summary>
        /// Марки с пустым объемом
        /// </summary>
        [PublicAPI]
        public IEnumerable<string> ExciseStampsEmptyVolumes { get; }


        /// <summary>
        /// Марки с разными ФСРАР-идентификаторами. item1 - оригинальная марка, item2 - марка с проблемой
        /// </summary>
        [PublicAPI]
        public IEnumerable<(string item1, string item2)> ExciseStampsUnequalFsrarIds { get; }

        /// <summary>
        /// Идентификатор объекта с неверными марками
        /// </summary>
        [PublicAPI]
        public string FsRarId { get; }
    }
}
