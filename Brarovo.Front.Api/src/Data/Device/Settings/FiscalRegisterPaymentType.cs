/*
 * A register's payment type, held as a string id and a name.
 */
namespace Brarovo.Front.Api.Data.Device.Settings
{
    public sealed class FiscalRegisterPaymentType
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
