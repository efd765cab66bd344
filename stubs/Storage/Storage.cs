// Stand-in for XNA 4.0 Microsoft.Xna.Framework.Storage, which MonoGame DesktopGL lacks: one storage device that is
// always connected, whose containers are folders on disk under
// LocalApplicationData/ChompyChompChomp/<containerName>. The environment variable CHOMPY_STORAGE_DIR, when set,
// replaces that root. Used by TitleScreen (device selection) and ChompyChompChompSettings (Settings.dat, Leaderboard.dat).

namespace Microsoft.Xna.Framework.Storage
{
    using System;
    using System.IO;
    using LorlaZa.Stubs;

    internal sealed class StorageDevice
    {
        private const string RootVariable = "CHOMPY_STORAGE_DIR";

        private StorageDevice()
        {
        }

        internal bool IsConnected
        {
            get { return true; }
        }

        /// <summary>There is nothing to choose from: completes at once with the one device.</summary>
        internal static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete(new StorageDevice(), callback, state);
        }

        internal static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return CompletedAsyncResult.End<StorageDevice>(result);
        }

        internal IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete(new StorageContainer(Path.Combine(GetRoot(), displayName)), callback, state);
        }

        internal StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return CompletedAsyncResult.End<StorageContainer>(result);
        }

        private static string GetRoot()
        {
            string root = Environment.GetEnvironmentVariable(RootVariable);
            if (!string.IsNullOrEmpty(root))
            {
                return root;
            }

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ChompyChompChomp");
        }
    }

    internal sealed class StorageContainer : IDisposable
    {
        private readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        internal bool FileExists(string file)
        {
            return File.Exists(this.GetFilePath(file));
        }

        /// <summary>Opens a file in the container; the container's folder is made on first use.</summary>
        internal Stream OpenFile(string file, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
        {
            string filePath = this.GetFilePath(file);
            Directory.CreateDirectory(this.path);
            return new FileStream(filePath, fileMode, fileAccess, fileShare);
        }

        internal void DeleteFile(string file)
        {
            File.Delete(this.GetFilePath(file));
        }

        public void Dispose()
        {
        }

        private string GetFilePath(string file)
        {
            return Path.Combine(this.path, file);
        }
    }
}
