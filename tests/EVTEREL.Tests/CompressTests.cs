/*
 * Zips two small files with gsCompress, deletes the sources, extracts the archive into a subfolder
 * and checks each file's text beneath it. The constructor makes a fresh temp folder and Dispose
 * removes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using pellaVo;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>gsCompress as the backup and restore utilities use it.</summary>
    public class CompressTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "zip" + Guid.NewGuid().ToString("N"));

        public CompressTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void TwoFilesZippedAndUnzippedBack()
        {
            string a = Path.Combine(dir, "a.sdf"), b = Path.Combine(dir, "b.sdf"), zip = Path.Combine(dir, "backup.zip"), to = Path.Combine(dir, "out");
            File.WriteAllText(a, "uno");
            File.WriteAllText(b, "dos");
            gsCompress.AddFilesToZip(zip, new List<string> { a, b });
            File.Delete(a);
            File.Delete(b);

            // The checks trim the leading '/' because Path.Combine returns a rooted second
            // argument unchanged; a = /tmp/zipX/a.sdf is read back from out/tmp/zipX/a.sdf.
            gsCompress.ExtractFilesFromZip(zip, to);

            // Entries keep the files' folder, without its root.
            Assert.Equal("uno", File.ReadAllText(Path.Combine(to, a.TrimStart('/'))));
            Assert.Equal("dos", File.ReadAllText(Path.Combine(to, b.TrimStart('/'))));
        }
    }
}
