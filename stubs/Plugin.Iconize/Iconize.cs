// Stand-in for Plugin.Iconize's Iconize: the list of icon font modules the app registers.
using System.Collections.Generic;

namespace Plugin.Iconize
{
    public static class Iconize
    {
        /// <summary>The registered modules, in the order they were added.</summary>
        public static IList<IIconModule> Modules { get; } = new List<IIconModule>();

        /// <summary>Registers an icon font module.</summary>
        public static void With(IIconModule module)
        {
            Modules.Add(module);
        }
    }
}
