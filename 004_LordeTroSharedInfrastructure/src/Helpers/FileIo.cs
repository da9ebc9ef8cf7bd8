/*
 * Copies the files of one directory into another, optionally through the whole subdirectory tree,
 * and formats byte counts as readable sizes. The string overload only wraps both paths in
 * DirectoryInfo objects and hands off to the DirectoryInfo overload. That overload creates the
 * target when it is missing, overwrites same-named files, and recurses once per subdirectory. An
 * exception ends that call's copy and is logged at Error instead of being thrown, so whatever was
 * already copied stays in place.
 */
using System;
using System.IO;

namespace LordeTro.Shared.Infrastructure.Helpers
{
    public static class FileIo
    {
        public static void CopyFolder(string source, string target, bool recursive = false, bool logToFile = false)
        {
            var sourceInfo = new DirectoryInfo(source);
            var targetInfo = new DirectoryInfo(target);
            CopyFolder(sourceInfo, targetInfo, recursive, logToFile);
        }

        public static void CopyFolder(DirectoryInfo source, DirectoryInfo target, bool recursive = false,
            bool logToFile = false)
        {
            try
            {
                // Check if the target directory exists; if not, create it.
                if (!Directory.Exists(target.FullName))
                {
                    if (logToFile)
                        Logger.Instance.WriteToLogFile(string.Format("CopyFolder: Creating Folder {0}", target.FullName),
                            EventSeverity.Debug);

                    Directory.CreateDirectory(target.FullName);
                }

                // Copy each file into it’s new directory.
                foreach (var fi in source.GetFiles())
                {
                    if (fi.Exists)
                    {
                        if (logToFile)
                            Logger.Instance.WriteToLogFile(string.Format("CopyFolder: Copying {0} to {1}\\{2}",
                                fi.FullName, target.FullName, fi.Name), EventSeverity.Debug);

                        // Passing true overwrites a file of the same name already in the target.
                        fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
                    }
                }

                // Without recursion only the top-level files are copied and subdirectories are
                // ignored.
                if (recursive == false)
                    return;

                // Copy each subdirectory using recursion.
                foreach (var diSourceSubDir in source.GetDirectories())
                {
                    var nextTargetSubDir =
                        target.CreateSubdirectory(diSourceSubDir.Name);
                    // Each nested call has its own try/catch, so a failure inside one subdirectory
                    // is logged there and the loop still copies the remaining siblings.
                    CopyFolder(diSourceSubDir, nextTargetSubDir, true, logToFile);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "CopyFolder: ", EventSeverity.Error);
            }
        }

        /// <summary>
        ///     Return file size from a raw double.
        /// </summary>
        /// <param name="fileSize">Size in bytes</param>
        /// <returns>String value formatted to show as file size.</returns>
        public static string ConvertFileSize(double fileSize)
        {
            string[] sizes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
            // Negative sizes are formatted as their magnitude with a leading minus sign.
            if (fileSize < 0) return "-" + ConvertFileSize(-fileSize);
            // Zero is handled here because Math.Log of 0 is negative infinity and would not give a
            // usable index.
            if (fileSize == 0) return "0.0 bytes";
            // The integer part of the base-1024 log picks the unit: 1536 gives about 1.06, so i is
            // 1 (KB), and 1536 / 1024 prints as "1.5 KB"; values below 1 truncate to 0 and stay in
            // bytes.
            var i = (int)Math.Log(fileSize, 1024);
            // 1024 is 2^10, so shifting 1 left by i*10 gives 1024^i; multiplication binds tighter
            // than the shift.
            var p = (decimal)(1L << i * 10);
            return string.Format("{0:n1} {1}", (decimal)fileSize / p, sizes[i]);
        }
    }
}
