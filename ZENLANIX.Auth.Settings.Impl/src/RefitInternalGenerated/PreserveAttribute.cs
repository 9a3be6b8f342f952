namespace ZENLANIX.Auth.Settings.Impl.RefitInternalGenerated
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>Attribute informing at compile time whether a class, struct, or enum should be preserved</summary>
    [ExcludeFromCodeCoverage]
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Enum
        | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Method
        | AttributeTargets.Struct | AttributeTargets.Field
        | AttributeTargets.Property | AttributeTargets.Constructor
    )]
    internal sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// When true, every member of the marked type is kept, not just the type itself.
        /// </summary>
        public bool AllMembers;
        /// <summary>
        /// When true, the member is kept only if its containing type is kept.
        /// </summary>
        public bool Conditional;
    }
}
