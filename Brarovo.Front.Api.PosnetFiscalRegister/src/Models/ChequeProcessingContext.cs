/*
 * Holds the mutable flags and running sums tracked while one cheque task is processed, plus a
 * factory that builds the starting state from that task.
 */
#nullable enable
using Brarovo.Front.Api.Data.Device.Tasks;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Models;

public sealed record ChequeProcessingContext
{
    public bool FooterExists { get; set; }
    
    public bool IsReadyToClose { get; set; }
    
    public bool IsDocumentClosed { get; set; }
    
    public bool IsTransactionClosed { get; set; }
    
    public decimal TotalPayments { get; set; }
    
    public decimal SaleSum { get; set; }
    
    public decimal ContainersSaleSum { get; set; }
    
    public decimal ContainersReturnSum { get; set; }

    public decimal ChangeSum { get; set; }

    /// <summary>
    /// FooterExists is true when the markup of either the text before or after the cheque has a
    /// first node, and a null markup counts as empty. Every other flag starts false and every sum
    /// starts at zero.
    /// </summary>
    public static ChequeProcessingContext GetDefaultChequeProcessing(ChequeTask chequeTask)
    {
        return new ChequeProcessingContext
        {
            FooterExists = chequeTask.TextBeforeCheque.Markup?.FirstNode is not null ||
                chequeTask.TextAfterCheque.Markup?.FirstNode is not null,
            IsReadyToClose = false,
            IsDocumentClosed = false,
            IsTransactionClosed = false,
            TotalPayments = 0.0m,
            ContainersSaleSum = 0.0m,
            ContainersReturnSum = 0.0m,
            ChangeSum = 0.0m
        };
    }
}
