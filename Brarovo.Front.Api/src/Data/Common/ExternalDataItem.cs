namespace Brarovo.Front.Api.Data.Common
{
    /// <summary>
    /// A value a plug-in keeps on an order; a public one is shown with the order.
    /// </summary>
    public sealed class ExternalDataItem
    {
        public ExternalDataItem(string value, bool isPublic)
        {
            Value = value;
            IsPublic = isPublic;
        }

        public string Value { get; }

        public bool IsPublic { get; }

        public override string ToString() => Value;
    }
}
