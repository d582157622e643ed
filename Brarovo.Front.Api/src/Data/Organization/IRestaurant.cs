/*
 * Read-only legal name and tax id of a restaurant.
 */
namespace Brarovo.Front.Api.Data.Organization
{
    public interface IRestaurant
    {
        string LegalName { get; }

        string TaxId { get; }
    }
}
