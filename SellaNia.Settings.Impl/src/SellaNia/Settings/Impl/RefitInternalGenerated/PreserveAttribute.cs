/*
 * Defines a marker attribute for classes, constructors, delegates, enums, events, fields,
 * interfaces, methods, properties and structs, carrying two flags and no behavior of its own.
 */
using System;

namespace SellaNia.Settings.Impl.RefitInternalGenerated
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(
        global::System.AttributeTargets.Class
      | global::System.AttributeTargets.Constructor
      | global::System.AttributeTargets.Delegate
      | global::System.AttributeTargets.Enum
      | global::System.AttributeTargets.Event
      | global::System.AttributeTargets.Field
      | global::System.AttributeTargets.Interface
      | global::System.AttributeTargets.Method
      | global::System.AttributeTargets.Property
      | global::System.AttributeTargets.Struct)]
    sealed class PreserveAttribute : global::System.Attribute
    {
        /// <summary>
        /// Both flags are public fields, set by named arguments where the attribute is applied, and
        /// default to false.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
