// Stand-in for XNA 3.1's StorageContainer: a folder of saved files on the storage device. The game
// reads and writes its files there itself; nothing waits to be committed on Dispose.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageContainer : IDisposable
    {
        private string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return this.path; }
        }

        public void Dispose()
        {
        }
    }
}
