/*
 * Attribute with no behaviour. It can be placed on most targets except assemblies, modules,
 * parameters, return values and generic parameters, and its two public flags only record settings.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SellaNia.Repositories.Impl.RefitInternalGenerated
{
    [AttributeUsage(AttributeTargets.All & ~AttributeTargets.Assembly & ~AttributeTargets.Module & ~AttributeTargets.Parameter & ~AttributeTargets.ReturnValue & ~AttributeTargets.GenericParameter)]
    [ExcludeFromCodeCoverage]
    sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
