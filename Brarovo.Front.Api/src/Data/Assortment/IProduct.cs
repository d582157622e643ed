/*
 * Read-only view of a product in the assortment: its Guid id, name, whether it is a Dish or a
 * Container, its measuring unit, and its tags, each of which belongs to a named tag group.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Front.Api.Data.Assortment
{
    public interface IProduct
    {
        Guid Id { get; }

        string Name { get; }

        ProductType Type { get; }

        IMeasuringUnit MeasuringUnit { get; }

        IReadOnlyList<IProductTag> ProductTags { get; }
    }

    public enum ProductType
    {
        Dish,
        Container
    }

    public interface IMeasuringUnit
    {
        string Name { get; }
    }

    public interface IProductTag
    {
        IProductTagGroup Group { get; }

        string Value { get; }
    }

    public interface IProductTagGroup
    {
        string Name { get; }
    }
}
