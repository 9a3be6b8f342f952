/*
 * Declares a Preserve attribute, which the Xamarin.Android linker recognises by name, so types and
 * members marked with it are kept instead of being stripped as unused.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SellaNia.Droid.RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    internal sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
