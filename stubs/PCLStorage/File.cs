// Stand-in for PCLStorage's IFile (see FileSystem.cs): a file of this machine's file system.
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public interface IFile
    {
        string Path { get; }

        /// <summary>Opens the file at its start; ReadAndWrite writes over it without truncating it.</summary>
        Task<Stream> OpenAsync(FileAccess fileAccess);
    }

    internal sealed class LocalFile : IFile
    {
        public LocalFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess) =>
            Task.FromResult<Stream>(fileAccess == FileAccess.Read
                ? new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite)
                : new FileStream(Path, FileMode.Open, System.IO.FileAccess.ReadWrite, FileShare.ReadWrite));
    }
}
