/*
 * Declares an attribute that can be placed on classes, members, delegates, enums, interfaces and
 * structs. It carries two boolean flags, AllMembers and Conditional. It has no behavior of its
 * own; its meaning comes from whatever reads it.
 */
namespace SellaNia.Repositories.RefitInternalGenerated
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage (global::System.AttributeTargets.Class | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Event | global::System.AttributeTargets.Field | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct)]
    sealed class PreserveAttribute : global::System.Attribute
    {
        // Fields
        public bool AllMembers;

        public bool Conditional;
    }
}
