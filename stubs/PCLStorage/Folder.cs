// Stand-in for PCLStorage's IFolder (see FileSystem.cs): a folder of this machine's file system.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public interface IFolder
    {
        string Path { get; }

        /// <summary>Whether name is a file or a folder in this folder, or neither.</summary>
        Task<ExistenceCheckResult> CheckExistsAsync(string name);

        /// <summary>Creates the subfolder, or opens it when it exists (OpenIfExists).</summary>
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);

        /// <summary>Creates an empty file, or opens it when it exists (OpenIfExists).</summary>
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);

        /// <summary>Deletes the folder with everything in it.</summary>
        Task DeleteAsync();
    }

    internal sealed class LocalFolder : IFolder
    {
        public LocalFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name)
        {
            var path = System.IO.Path.Combine(Path, name);
            return Task.FromResult(File.Exists(path) ? ExistenceCheckResult.FileExists
                : Directory.Exists(path) ? ExistenceCheckResult.FolderExists
                : ExistenceCheckResult.NotFound);
        }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            Directory.CreateDirectory(Path);
            new FileStream(path, FileMode.OpenOrCreate, System.IO.FileAccess.Write, FileShare.ReadWrite).Dispose();
            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task DeleteAsync()
        {
            Directory.Delete(Path, true);
            return Task.CompletedTask;
        }
    }
}
