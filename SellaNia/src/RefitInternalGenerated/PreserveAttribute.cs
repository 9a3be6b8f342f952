/*
 * Declares an internal marker attribute with no behaviour that can go on classes, members,
 * delegates, enums, interfaces and structs, carrying two public flags, AllMembers and Conditional.
 */
using System.Diagnostics.CodeAnalysis;
using System;

namespace SellaNia.RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(
      AttributeTargets.Class |
      AttributeTargets.Constructor |
      AttributeTargets.Delegate |
      AttributeTargets.Enum |
      AttributeTargets.Event |
      AttributeTargets.Field |
      AttributeTargets.Interface |
      AttributeTargets.Method |
      AttributeTargets.Property |
      AttributeTargets.Struct
    )]
    internal sealed class PreserveAttribute : System.Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
