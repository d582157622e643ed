using Brarovo.Front.Api.Data.Orders;

namespace Brarovo.Front.Api.Data.Screens
{
    /// <summary>
    /// A screen the host shows.
    /// </summary>
    public interface IScreen
    {
    }

    public interface IOrderEditScreen : IScreen
    {
        IOrder Order { get; }
    }
}
