/*
 * Read-only contract that pairs an entity's Guid id with an integer revision.
 */
using System;

namespace Brarovo.Front.Api.Data.Common
{
    public interface IVersionedEntity
    {
        Guid Id { get; }

        int Revision { get; }
    }
}
