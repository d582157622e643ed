namespace Brarovo.Front.Api.Data.Orders
{
    /// <summary>
    /// A customer organization; Code is its tax number (NIP).
    /// </summary>
    public sealed class OrganizationDetailsInfo
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public string FullAddressIndex { get; set; }

        public string FullAddressCountry { get; set; }

        public string FullAddressCity { get; set; }

        public string FullAddressStreet { get; set; }

        public string FullAddressHouse { get; set; }
    }
}
