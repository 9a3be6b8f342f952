// Stand-in for PCLStorage's enums (see FileSystem.cs).
namespace PCLStorage
{
    /// <summary>What CheckExistsAsync found under a name.</summary>
    public enum ExistenceCheckResult
    {
        NotFound,
        FileExists,
        FolderExists,
    }

    /// <summary>What creating a file or folder does when the name is taken.</summary>
    public enum CreationCollisionOption
    {
        /// <summary>Opens the existing item.</summary>
        OpenIfExists,
    }

    /// <summary>How a file is opened.</summary>
    public enum FileAccess
    {
        Read,
        ReadAndWrite,
    }
}
