/*
 * Declares an internal sealed marker attribute that can be placed on types, constructors, fields,
 * methods, properties and events; it carries two public boolean flags and contains no logic.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SellaNia.UI.RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage (AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
