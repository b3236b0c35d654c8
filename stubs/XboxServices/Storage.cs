// Replacement for XNA 3.1's Microsoft.Xna.Framework.Storage and the Guide's storage device
// selector, which MonoGame does not have. It does the real work on disk: the one storage device is
// a folder, and each title gets its own folder in it.
using System;
using System.IO;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        /// <summary>
        /// The folder that stands for the device: SavedGames under the user's local application
        /// data folder, unless a test points it elsewhere.
        /// </summary>
        public static string RootPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "SavedGames");

        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(Path.Combine(RootPath, titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public static partial class Guide
    {
        /// <summary>
        /// Completes at once with the one device.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Result;
        }
    }
}
