/*
 * Empty sealed attribute in the Microsoft.CodeAnalysis namespace, with no usage restrictions.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    sealed class EmbeddedAttribute : Attribute
    {
    }
}
