using System.Diagnostics.CodeAnalysis;

namespace SellaNia.Services.MapData.FcPolling.RefitInternalGenerated
{
    /// <summary>
    /// Marks a type or member for keeping when a linker strips unused code; AllMembers and
    /// Conditional refine what gets kept. Internal, so it only applies inside this assembly.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [global::System.AttributeUsage (global::System.AttributeTargets.Class | global::System.AttributeTargets.Method | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Event | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Field | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct,AllowMultiple=false)]
    sealed class PreserveAttribute : global::System.Attribute
    {
        //
        // Summary:
        //     Flag to preserve the class/field/method, etc. in question.
        public bool AllMembers;
        //
        // Summary:
        //     Flag to preserve the conditional class/field/method, etc. in question.
        public bool Conditional;
    }
}
