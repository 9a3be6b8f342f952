// Stand-in for Mono.Android's Android.App.Activity: a screen of the app, a Context of its own.
namespace Android.App
{
    public class Activity : Android.Content.Context
    {
    }
}
