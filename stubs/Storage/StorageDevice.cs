// Stand-in for XNA's Microsoft.Xna.Framework.Storage.StorageDevice: the one device is this machine's disk.
// A container is the folder <LocalApplicationData>/SavedGames/<titleName> (XDG_DATA_HOME moves it on Linux).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string TitleName)
        {
            string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create), "SavedGames", TitleName);
            Directory.CreateDirectory(Folder);
            return new StorageContainer(Folder);
        }
    }
}
