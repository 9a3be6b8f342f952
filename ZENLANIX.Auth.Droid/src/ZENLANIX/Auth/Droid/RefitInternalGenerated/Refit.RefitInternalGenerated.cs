using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;

#pragma warning disable
namespace ZENLANIX.Auth.Droid.RefitInternalGenerated
{
    /// <summary>
    /// The linker keeps members marked with this attribute even when nothing references them
    /// directly; it is matched by name, so the type need not come from a platform library.
    /// </summary>
    [ExcludeFromCodeCoverageAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    internal sealed class PreserveAttribute:Attribute
    {
        /// <summary>
        /// When set, every member of the marked type is kept.
        /// </summary>
        public bool AllMembers;

        /// <summary>
        /// When set, the member is kept only if its declaring type survives linking.
        /// </summary>
        public bool Conditional;
        
        /// <summary>
        /// Prevents the class from being trimmed/stripped by Xamarin.iOS/Android when the
        /// family/method is not directly referenced from code
        /// </summary>
        public PreserveAttribute ()
        {
        }
    }
}
#pragma warning restore
