using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// Параметры, с которыми необходимо инициировать печать счёт-фактуры
    /// </summary>
    [PublicAPI]
    [Serializable]
    public class VatInvoiceParamaters
    {
        /// <summary>
        /// Устанавливаемый выходной порядковый номер инвойса. 
        /// </summary>
        [CanBeNull]
        public string Number { get; set; }
    }
}
