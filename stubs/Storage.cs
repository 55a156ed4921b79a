// Stand-in for the console's storage device and containers (XNA Storage), which MonoGame has not got.
// One device; a container is a real folder under saveRoot.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        // Where the containers' folders are made; a test may point it at a temporary folder.
        public static string saveRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "StoryGameEngineV1");

        static IAsyncResult completed(object value, AsyncCallback callback, object state)
        {
            TaskCompletionSource<object> done = new TaskCompletionSource<object>(state);
            done.SetResult(value);
            if (callback != null) callback(done.Task);
            return done.Task;
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return completed(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((Task<object>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            StorageContainer container = new StorageContainer();
            container.folder = Directory.CreateDirectory(Path.Combine(saveRoot, displayName)).FullName;
            return completed(container, callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((Task<object>)result).Result;
        }
    }

    public class StorageContainer : IDisposable
    {
        public string folder;

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        /// <summary>
        /// Empty here, so files go straight to disk as they are written; in XNA, disposing the
        /// StorageContainer is what commits its changes.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
