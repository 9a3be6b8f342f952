// Stand-in for Mono.Android's Android.Content.Context: the app's private data folder is
// $SELLANIA_DATA_DIR when set, else SellaNia under the user's local application data; the
// app-private files Android keeps there are plain files in that folder. Activities start through
// the activity stack; the app's assets are read from the Assets folder beside the program.
using System;
using System.IO;

namespace Android.Content
{
    public abstract class Context
    {
        public Java.IO.File FilesDir
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("SELLANIA_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SellaNia");
                Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }

        /// <summary>Opens the app-private file <paramref name="name"/> for writing, replacing its content.</summary>
        public Stream OpenFileOutput(string name, FileCreationMode mode)
        {
            return new FileStream(PrivateFilePath(name), FileMode.Create, FileAccess.Write);
        }

        /// <summary>Opens the app-private file <paramref name="name"/> for reading; a missing file throws.</summary>
        public Stream OpenFileInput(string name) => new FileStream(PrivateFilePath(name), FileMode.Open, FileAccess.Read);

        /// <summary>The files the app ships as its assets.</summary>
        public Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        /// <summary>Starts the activity the intent names, once the main thread gets to it.</summary>
        public virtual void StartActivity(Intent intent) => Android.App.ActivityStack.Start(intent);

        string PrivateFilePath(string name)
        {
            // As on Android, a private file name is a plain name, never a path.
            if (name.IndexOfAny(new[] { '/', '\\' }) >= 0)
                throw new ArgumentException("File " + name + " contains a path separator");
            return Path.Combine(FilesDir.AbsolutePath, name);
        }
    }
}
