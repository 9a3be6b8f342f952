// Stand-in for the Realm package's attributes: [Ignored] keeps a property out of the store,
// [PrimaryKey] marks the property that identifies an object, [Preserve] is a linker hint that
// changes nothing here.
using System;

namespace Realms
{
    /// <summary>The property is not stored; it is neither written nor read back.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IgnoredAttribute : Attribute
    {
    }

    /// <summary>
    /// The property whose value identifies an object of its type: Find looks objects up by it, and
    /// Add with update replaces the stored object that has the same value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
    }

    /// <summary>Asks the linker to keep the member (or, with AllMembers, every member of the type).</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }
}
