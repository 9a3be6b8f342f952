/*
 * Declares an internal, sealed attribute that is excluded from code coverage and can be placed on
 * classes, constructors, delegates, enums, events, fields, interfaces, methods, properties and
 * structs; it carries only two public boolean fields and has no behavior of its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZENLANIX.Auth.ViewModels.RefitInternalGenerated {
    
    [ExcludeFromCodeCoverage]
    [AttributeUsage (AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : System.Attribute {
        
        // Fields
        public bool AllMembers;
        
        public bool Conditional;
    }
}
