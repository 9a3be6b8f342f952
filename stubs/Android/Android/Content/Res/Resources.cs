// Stand-in for Mono.Android's Android.Content.Res: the system's resources (the screen's metrics),
// the app's assets (files under Assets/ beside the program, where the app's build puts them), and
// colour state lists.
using System;
using System.IO;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources
    {
        public static Resources System { get; } = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }

    public class AssetManager
    {
        /// <summary>Opens the asset at the path (relative to the assets folder); a missing one throws.</summary>
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }

    /// <summary>Colours by view state: the first state set a view matches gives its colour.</summary>
    public class ColorStateList
    {
        public ColorStateList(int[][] states, int[] colors)
        {
        }
    }
}
