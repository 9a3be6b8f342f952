// Stand-in for Mono.Android's Android.Content.FileCreationMode: how OpenFileOutput opens a file.
namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }
}
