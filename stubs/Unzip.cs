// Stand-in for the outside class Internals.Unzip, which no package serves:
// only what UpdaterService calls, handing on to System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

namespace Internals
{
    public class Unzip : IDisposable
    {
        private readonly ZipArchive archive;

        public Unzip(string fileName)
        {
            archive = ZipFile.OpenRead(fileName);
        }

        // Unpacks every entry under the folder, sub-folders included, overwriting files that are there.
        public void ExtractToDirectory(string directoryName)
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                string path = Path.Combine(directoryName, entry.FullName);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                if (entry.Name.Length > 0) entry.ExtractToFile(path, true);
            }
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }
}
