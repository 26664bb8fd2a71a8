// Stand-in for XNA's Microsoft.Xna.Framework.Storage.StorageContainer: a plain folder on disk.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        public StorageContainer(string Folder)
        {
            Path = Folder;
        }

        public void Dispose()
        {
        }
    }
}
