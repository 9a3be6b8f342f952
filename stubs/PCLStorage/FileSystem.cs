// Stand-in for the PCLStorage package (not served here): FileSystem.Current.LocalStorage is the
// app's data folder (Android.App.Application.Context.FilesDir), worked on through System.IO.
namespace PCLStorage
{
    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new LocalFileSystem();
    }

    public interface IFileSystem
    {
        /// <summary>The app's local storage folder.</summary>
        IFolder LocalStorage { get; }
    }

    internal sealed class LocalFileSystem : IFileSystem
    {
        public IFolder LocalStorage => new LocalFolder(Android.App.Application.Context.FilesDir.AbsolutePath);
    }
}
