/*
 * Module-level attribute, applied at most once and not inherited, that records a ref safety rules
 * version as an int.
 */
using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int a)
        {
            this.Version = a;
        }
    }
}
