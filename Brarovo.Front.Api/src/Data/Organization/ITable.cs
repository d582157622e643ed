/*
 * A table exposes only its restaurant section, and a section exposes only its name.
 */
namespace Brarovo.Front.Api.Data.Organization
{
    public interface ITable
    {
        IRestaurantSection RestaurantSection { get; }
    }

    public interface IRestaurantSection
    {
        string Name { get; }
    }
}
