using System;
using System.Linq;
using Microsoft.Extensions.Caching.Memory;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Utilities
{
    /// <summary>
    /// Keeps each order's NIP in the memory cache, keyed by order id. Nothing is written to the
    /// database here, so a NIP lives only as long as its cache entry.
    /// </summary>
    internal class NipManager : INipManager, IDisposable
    {
        #region Поля

        /// <summary>
        /// Хранилище данных в памяти
        /// </summary>
        private readonly IMemoryCache _memoryCache;

        /// <summary>
        /// <see cref="ILog"/>
        /// </summary>
        private readonly ILog _log;

        /// <summary>
        /// Минимальная длина NIP кода.
        /// </summary>
        private readonly int _minLengthNip;

        #endregion Поля

        #region Конструкторы

        /// <summary>
        /// From here on this class owns the cache, and Dispose disposes it.
        /// </summary>
        public NipManager(IMemoryCache memoryCache)
        {
            this._memoryCache = memoryCache;
            this._log = PluginContext.Log;
            // IsNipValid rejects anything shorter than 10 characters, and longer strings pass the
            // length check.
            _minLengthNip = 10;
        }

        #endregion Конструкторы

        #region Методы интерфейса INipManager.

        /// <summary>
        /// Проверяет NIP на валидность
        /// </summary>
        /// <param name="error">Возвращает строку с ошибкой валидации</param>
        /// <param name="nip">Проверяемый NIP</param>
        /// <returns></returns>
        public bool IsNipValid(string nip, out string error)
        {
            this._log.StartMethod("nip is" + nip);
            error = string.Empty;
            // nip must not be null, because nip.Length is read before any other check.
            if (nip.Length < _minLengthNip)
            {
                error = string.Format(PosnetResources.InvalidNIPLength, _minLengthNip);
                this._log.FinishMethod($"false: The length should be at least {_minLengthNip} characters");
                return false;
            }

            // All returns true on an empty string, but an empty string has already failed the
            // length check. char.IsDigit also accepts non-ASCII Unicode digits.
            if (!nip.All(char.IsDigit))
            {
                error = PosnetResources.InvalidNIPDigits;
                this._log.FinishMethod($"false: Invalid NIP. It must contain digits only");
                return false;
            }

            this._log.FinishMethod("True");
            return true;
        }

        /// <summary>
        /// Задает NIP в объекте заказа
        /// </summary>
        public void SetNip(Guid orderId, string nip)
        {
            this._log.StartMethod($"orderId {orderId}, nip {nip}");
            // Validation runs before caching, so an invalid value never replaces a stored NIP. The
            // caller gets the localized message inside the ArgumentException.
            if (!IsNipValid(nip, out string messageError))
            {
                this._log.DebugError("Invalid NIP");
                throw new ArgumentException(messageError);
            }

            SetNipToMemoryCache(orderId, nip);
            this._log.FinishMethod();
        }

        /// <summary>
        /// Возвращает NIP из заказа
        /// </summary>
        public string GetNip(Guid orderId)
        {
            this._log.StartMethod($"orderId {orderId}");
            string result = GetNipFromMemoryCache(orderId);
            this._log.FinishMethod("nip " + result);
            return result;
        }

        /// <summary>
        /// Проверяет есть ли NIP в заказе
        /// </summary>
        public bool HaveNip(Guid orderId)
        {
            this._log.StartMethod($"orderId {orderId}");
            var result = HasNip(orderId);
            this._log.FinishMethod($"haveNip {result}");
            return result;
        }

        /// <summary>
        /// Очищает NIP в заказе
        /// </summary>
        /// <param name="orderId">Заказ</param>
        public void CleanNip(Guid orderId)
        {
            this._log.StartMethod($"orderId {orderId}");
            // Removing a key that is not present does nothing, so cleaning the same order twice is
            // harmless.
            _memoryCache.Remove(orderId);
            this._log.FinishMethod();
        }

        #endregion Методы интерфейса INipManager.

        #region Вспомогательные методы

        /// <summary>
        /// Сохранить NIP в памяти.
        /// </summary>
        private void SetNipToMemoryCache(Guid orderId, string nip)
        {
            _log.StartMethod($"orderId {orderId}, nip {nip}");
            // Set without options keeps the entry until it is removed, overwritten or evicted by
            // the cache. Setting the same order again replaces the previous value.
            _memoryCache.Set(orderId, nip);
            _log.FinishMethod();
        }

        /// <summary>
        /// Получить NIP из памяти.
        /// </summary>
        private string GetNipFromMemoryCache(Guid orderId)
        {
            _log.StartMethod($"orderId {orderId}");
            if (_memoryCache.TryGetValue(orderId, out string nip))
            {
                this._log.FinishMethod("nip " + nip);
                // Callers always get a non-null string, and empty means the order has no NIP.
                return nip ?? string.Empty;
            }

            this._log.FinishMethod("nip not found");
            return string.Empty;
        }

        /// <summary>
        /// Проверка наличия NIP в памяти.
        /// </summary>
        private bool HasNip(Guid orderId)
        {
            this._log.StartMethod($"orderId {orderId}");
            // An entry holding null or an empty string counts as absent, which matches GetNip
            // returning an empty string.
            var hasNip = _memoryCache.TryGetValue(orderId, out string nip)
                         && !string.IsNullOrEmpty(nip);
            this._log.FinishMethod($"hasNip {hasNip}");
            return hasNip;
        }

        /// <summary>
        /// Освобождает хранилище данных в памяти.
        /// </summary>
        public void Dispose()
        {
            // Disposal errors are logged and swallowed so that shutdown can continue.
            try
            {
                _memoryCache.Dispose();
            }
            catch (Exception ex)
            {
                this._log.DebugError("Error disposing memory cache", ex);
            }
        }

        #endregion Вспомогательные методы    

    }
}
