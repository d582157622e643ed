namespace Brarovo.Front.Api.Data.Device.Results
{
    /// <summary>
    /// A VAT rate of the register; Id is what a sale line names as its TaxId.
    /// </summary>
    public sealed class FiscalRegisterTaxItem
    {
        public FiscalRegisterTaxItem(string id, bool isActive, bool isDefault, decimal rate, string name)
        {
            Id = id;
            IsActive = isActive;
            IsDefault = isDefault;
            Rate = rate;
            Name = name;
        }

        public string Id { get; }

        public bool IsActive { get; }

        public bool IsDefault { get; }

        public decimal Rate { get; }

        public string Name { get; }
    }
}
