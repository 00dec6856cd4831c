/*
 * Packs a list of files into a new zip archive and unpacks an archive into a folder, using the
 * Ionic.Zip library. Extraction checks each entry's name against the resolved target folder before
 * writing it, so an entry that would land outside that folder stops the extraction with an
 * IOException, and entries already written stay on disk.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;

namespace pellaVo
{
    public static class gsCompress
    {
        public static void AddFilesToZip(String zipFilename, List<String> filesToAdd)
        {
            using (ZipFile zip = new ZipFile())
            {
                foreach (string auxStr in filesToAdd)
                {
                    zip.AddFile(auxStr);
                }
                // The archive is written once, after every file has been queued.
                zip.Save(zipFilename);
            }
        }

        public static void ExtractFilesFromZip(String zipFilename, String extractPath)
        {
            var fileToExtract = zipFilename;
            var targetDirectory = extractPath;
            // A null or empty target means the current directory; making it absolute lets
            // IsInsideDirectory compare full paths.
            String baseFullPath = Path.GetFullPath(String.IsNullOrEmpty(targetDirectory) ? "." : targetDirectory);
            using (ZipFile zip = ZipFile.Read(fileToExtract))
            {
                foreach (ZipEntry e in zip)
                {
                    if (!IsInsideDirectory(baseFullPath, e.FileName))
                    {
                        throw new IOException("Zip entry '" + e.FileName + "' would be extracted outside of '" + baseFullPath + "'.");
                    }
                    // Existing files with the same path are replaced without prompting.
                    e.Extract(targetDirectory, ExtractExistingFileAction.OverwriteSilently);
                }
            }
        }

        private static Boolean IsInsideDirectory(String baseFullPath, String entryName)
        {
            String basePath = baseFullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // Example: base C:\out and entry "../x.txt" resolve to C:\x.txt, which is rejected;
            // requiring the trailing separator also keeps C:\outside from matching C:\out.
            String entryFullPath = Path.GetFullPath(Path.Combine(baseFullPath, entryName)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return entryFullPath.Equals(basePath, StringComparison.OrdinalIgnoreCase)
                || entryFullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
    }
}
