/*
 * Declares an internal marker attribute with no logic, allowed on classes, structs, interfaces,
 * enums, delegates and every member kind.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZENLANIX.Auth.Core.RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Struct | AttributeTargets.Interface)]
    sealed class PreserveAttribute : System.Attribute
    {
        /// <summary>
        /// Public fields, so callers can set them as named arguments, e.g. [Preserve(AllMembers =
        /// true)].
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
