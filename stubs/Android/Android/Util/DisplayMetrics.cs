// Stand-in for Mono.Android's Android.Util.DisplayMetrics: the phone screen of the headless
// platform (three pixels a dp, font scale 1).
namespace Android.Util
{
    public class DisplayMetrics
    {
        public float ScaledDensity { get; } = 3;
    }
}
