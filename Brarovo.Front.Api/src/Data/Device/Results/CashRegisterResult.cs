using System;

namespace Brarovo.Front.Api.Data.Device.Results
{
    /// <summary>
    /// The register's figures after an operation.
    /// </summary>
    public sealed class CashRegisterResult
    {
        /// <summary>
        /// The fiscal storage figures after documentNumber are for registers that keep them; the host
        /// shows them when given.
        /// </summary>
        public CashRegisterResult(decimal? cashSum, decimal? totalIncomeSum, int? session, string serialNumber,
            string documentNumber, string fiscalDocumentNumber, string fiscalSign, DateTime? documentTime,
            string registrationNumber, string fiscalStorageNumber, bool isFiscalStorageFull)
        {
            CashSum = cashSum;
            TotalIncomeSum = totalIncomeSum;
            Session = session;
            SerialNumber = serialNumber;
            DocumentNumber = documentNumber;
        }

        public decimal? CashSum { get; }

        public decimal? TotalIncomeSum { get; }

        public int? Session { get; }

        public string SerialNumber { get; }

        public string DocumentNumber { get; set; }
    }
}
