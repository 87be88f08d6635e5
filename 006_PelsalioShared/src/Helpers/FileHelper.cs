/*
 * File-system helpers. They find the directory of the running executable, open a file with a
 * single retry when it is locked, and derive a per-user folder from the ApplicationData path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Pelsalio.Shared.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// Uses the process's main module path, which can differ from the current working
        /// directory.
        /// </summary>
        public static string GetStartPath()
        {
            var proc = Process.GetCurrentProcess();

            var curFile = new FileInfo(proc.MainModule.FileName);

            return curFile.DirectoryName;
        }

        /// <summary>
        /// On an IOException, such as a sharing violation, it waits timeoutUnlockWaiting
        /// milliseconds and retries once, and a second failure propagates. Any other exception is
        /// swallowed and null is returned, so callers must check for null.
        /// </summary>
        public static FileStream OpenOrCreateFile(string fileName, int timeoutUnlockWaiting)
        {
            FileStream resultStream = null;

            try
            {
                resultStream = File.Open(fileName, FileMode.OpenOrCreate);
            }
            catch (Exception e)
            {
                if (e is IOException)
                {
                    Thread.Sleep(timeoutUnlockWaiting);
                    resultStream = File.Open(fileName, FileMode.OpenOrCreate);
                }
            }

            return resultStream;
        }

        public static string GetUserFolderPath()
        {
            var defaultFolder = Directory.GetParent(
                Environment.GetFolderPath(
                    Environment.SpecialFolder.ApplicationData)).FullName;

            var version = Environment.OSVersion.Version;
            var major = version.Major;

            // From OS major version 6 up, ApplicationData sits one level deeper. For example,
            // Users\<user>\AppData\Roaming gives AppData, and then one more step up gives
            // Users\<user>.
            if (major >= 6) //Vista или Server2008 и старше
                defaultFolder = Directory.GetParent(defaultFolder).ToString();

            return defaultFolder;
        }
    }
}
