namespace Brarovo.Front.Api.Data.Device.Tasks
{
    public sealed class BillTask
    {
    }

    public sealed class OpenSessionTask
    {
    }

    public sealed class XReportTask
    {
    }

    public sealed class ZReportTask
    {
    }

    public sealed class GetCashRegisterStatusTask
    {
    }

    public sealed class CheckFfd12MarkingTask
    {
    }

    public sealed class PayInTask
    {
        public decimal Sum { get; set; }
    }

    public sealed class PayOutTask
    {
        public decimal Sum { get; set; }
    }

    public sealed class PrintTextTask
    {
        public Document Document { get; set; }
    }

    public sealed class DirectIoTask
    {
        public string CommandCode { get; set; }
    }

    /// <summary>
    /// Two lines for the customer display, each with a left and a right part.
    /// </summary>
    public sealed class CustomerDisplayTextTask
    {
        public string TopLeft { get; set; }

        public string TopRight { get; set; }

        public string BottomLeft { get; set; }

        public string BottomRight { get; set; }

        /// <summary>
        /// After this time the display shows its idle text.
        /// </summary>
        public int MaxShowTimeMillis { get; set; }
    }
}
