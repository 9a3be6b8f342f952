/*
 * Stores images as files in per-folder subdirectories of the app's local storage. It also keeps
 * two in-memory caches, one of file paths for ImageSource lookups and one of raw bytes, each keyed
 * by folder name and then by image name. Every public method first replaces "/" in the name with
 * "-", so a name always maps to a single file directly inside its folder. Construction starts a
 * background deletion of the three known folders, so files from earlier runs are not served.
 * Errors are logged and swallowed, and the getters then return a fallback instead of throwing.
 */
using Plugin.DeviceInfo;
using SellaNia.Utils;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using FileAccess = PCLStorage.FileAccess;

namespace SellaNia.Services.Impl
{
    public class ImageCacheServiceImpl : IImageCacheService
    {
        #region Fields
        /// <summary>
        /// These three folders are cleared at startup by ClearAllSavedImages; other folder names
        /// passed by callers are not cleared.
        /// </summary>
        public const string FOLDER_ICON_BREADCRUMB_MAP = "BreadcrumbMapIcons";
        public const string FOLDER_ICON_MAP = "SellaNiaMapImages";
        public const string FOLDER_ICON_ASSET = "SellaNiaAssetImages";

        public const string PREFIX_ICON = "Image32?icon=";
        public const string PREFIX_CLUSTER = "Image?icon=bigcluster.png&text=";

        /// <summary>
        /// Maps a folder name to a dictionary of sanitized image name to file path; GetImageSource
        /// fills it lazily and nothing here removes entries.
        /// </summary>
        private readonly Dictionary<string, IDictionary<string, string>> pathImageCache;
        /// <summary>
        /// Maps a folder name to a dictionary of sanitized image name to file bytes; GetImageData
        /// fills it only when a read returns data.
        /// </summary>
        private readonly Dictionary<string, IDictionary<string, byte[]>> byteImageCache;

        #endregion

        #region Constructors

        public ImageCacheServiceImpl()
        {
            pathImageCache = new Dictionary<string, IDictionary<string, string>>();
            byteImageCache = new Dictionary<string, IDictionary<string, byte[]>>();

            // This call is not awaited, so the constructor returns before deletion finishes, and
            // each folder's failure is logged inside ClearSavedImagesFor rather than surfacing
            // here.
            _ = Task.Run(() => ClearAllSavedImages());
        }

        #endregion

        #region Public Methods

        public async Task SaveImage(string imageName, byte[] imageData, string folderName)
        {
            try
            {
                // A null name or null data makes the call a no-op, but an empty array still
                // creates an empty file.
                if (imageName == null || imageData == default(byte[]))
                {
                    return;
                }

                imageName = GetSupportedImageName(imageName);

                // The folder and file are created if missing; neither in-memory cache is touched
                // by a save.
                var file = await GetImageFile(imageName, folderName);
                using (var stream = await file.OpenAsync(FileAccess.ReadAndWrite))
                {
                    stream.Write(imageData, 0, imageData.Count());
                }
            }
            catch (Exception ex)
            {
                var props = new Dictionary<string, string>();
                props.Add("Method", "ImageCacheServiceImpl: SaveImage");
                props.Add("Info", "Something went wrong when trying to save an image to the local storage");
                props.Add("ImageName", imageName);
                props.Add("FolderName", folderName);
                ex.LogException(props);
            }
        }

        public async Task<ImageSource> GetImageSource(string imageName, string folderName)
        {
            try
            {
                imageName = GetSupportedImageName(imageName);
                var cacheDict = GetPathImageCacheDict(folderName);

                if (cacheDict.ContainsKey(imageName))
                {
                    return ImageSource.FromFile(cacheDict[imageName]);
                }

                // GetImageFile creates an empty file when none exists, so a name that was never
                // saved still yields a path, and that path is cached.
                var imageFile = await GetImageFile(imageName, folderName);
                cacheDict[imageName] = imageFile?.Path;

                return ImageSource.FromFile(imageFile?.Path);
            }
            catch (Exception ex)
            {
                var props = new Dictionary<string, string>();
                props.Add("Method", "GetImageSource");
                props.Add("Info", "Something went wrong when trying to get a local image");
                ex.LogException(props);
                return ImageSource.FromFile("");
            }
        }

        public async Task<byte[]> GetImageData(string imageName, string folderName)
        {
            try
            {
                imageName = GetSupportedImageName(imageName);
                var cacheDict = GetByteImageCacheDict(folderName);

                // Cached bytes are returned as the stored array itself, so a caller that mutates
                // the array changes the cached copy.
                if (cacheDict.ContainsKey(imageName))
                {
                    return cacheDict[imageName];
                }

                var imageFile = await GetImageFile(imageName, folderName);
                byte[] imageData = default(byte[]);
                using (var streamReader = new StreamReader(await imageFile.OpenAsync(FileAccess.Read)))
                using (var memoryStream = new MemoryStream())
                {
                    // The StreamReader is used only for its BaseStream, so the bytes are copied
                    // raw with no text decoding.
                    streamReader.BaseStream.CopyTo(memoryStream);
                    imageData = memoryStream.ToArray();
                }

                // Empty results, such as a file just created by GetImageFile, are returned but not
                // cached, so the next call reads storage again.
                if (imageData != default(byte[]) && imageData.Count() != 0)
                {
                    cacheDict[imageName] = imageData;
                }
                return imageData;
            }
            catch (Exception ex)
            {
                var props = new Dictionary<string, string>();
                props.Add("Method", "GetImageData");
                props.Add("Info", "Something went wrong when trying to get a local image");
                ex.LogException(props);
                // Callers get null on any failure, including a null image name.
                return null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Deletes each fixed folder in turn; a failure in one folder is logged and the next folder
        /// is still tried.
        /// </summary>
        private async Task ClearAllSavedImages()
        {
            await ClearSavedImagesFor(FOLDER_ICON_BREADCRUMB_MAP);
            await ClearSavedImagesFor(FOLDER_ICON_MAP);
            await ClearSavedImagesFor(FOLDER_ICON_ASSET);
        }

        private async Task ClearSavedImagesFor(string folderName)
        {
            try
            {
                var rootFolder = FileSystem.Current.LocalStorage;

                // CreateFolderAsync with OpenIfExists is used here only to get a handle to the
                // folder that already exists, so it can be deleted.
                if (await rootFolder.CheckExistsAsync(folderName) == ExistenceCheckResult.FolderExists)
                {
                    var folder = await rootFolder.CreateFolderAsync(folderName, CreationCollisionOption.OpenIfExists);
                    await folder.DeleteAsync();
                }
            }
            catch (Exception ex)
            {
                var props = new Dictionary<string, string>();
                props.Add("Method", "ClearSavedImagesFor");
                props.Add("Info", "Clear cached images");
                ex.LogException(props);
            }
        }

        /// <summary>
        /// Creates the folder if it is absent, then reports true only when a file with this exact
        /// name exists in it.
        /// </summary>
        private async Task<bool> IsImageSaved(string imageName, string folderName)
        {
            return (await (await FileSystem.Current.LocalStorage.CreateFolderAsync(folderName, CreationCollisionOption.OpenIfExists)).CheckExistsAsync(imageName)) == ExistenceCheckResult.FileExists;
        }

        private async Task<IFile> GetImageFile(string imageName, string folderName)
        {
            // Both the folder and the file are created when absent, and an existing file is opened
            // as it is.
            return await (await (FileSystem.Current.LocalStorage.CreateFolderAsync(folderName, CreationCollisionOption.OpenIfExists))).CreateFileAsync(imageName, CreationCollisionOption.OpenIfExists);
        }

        /// <summary>
        /// Returns the folder's inner dictionary, adding an empty one the first time a folder is
        /// used.
        /// </summary>
        private IDictionary<string, string> GetPathImageCacheDict(string folderName)
        {
            if (!pathImageCache.ContainsKey(folderName))
            {
                pathImageCache.Add(folderName, new Dictionary<string, string>());
            }

            return pathImageCache[folderName];
        }

        /// <summary>
        /// Uses the same lazy creation as GetPathImageCacheDict, but for the byte cache.
        /// </summary>
        private IDictionary<string, byte[]> GetByteImageCacheDict(string folderName)
        {
            if (!byteImageCache.ContainsKey(folderName))
            {
                byteImageCache.Add(folderName, new Dictionary<string, byte[]>());
            }

            return byteImageCache[folderName];
        }

        /// <summary>
        /// For example, "icons/car.png" becomes "icons-car.png"; a null name throws here.
        /// </summary>
        private static string GetSupportedImageName(string imageName) => imageName.Replace("/", "-");
        #endregion
    }
}
