/*
 * Copies the program's NLog.config into a temporary directory and builds NLog's configuration
 * there through SetMaxArchiveFiles(7). The tests then check the archive limit on both file
 * targets, and check that RenteVo writes info rows to the main log, exceptions to both logs, and
 * nothing while NoLog is set. Dispose drops the NLog configuration and deletes the directory.
 */
using System;
using System.IO;
using NLog;
using NLog.Targets;
using NLog.Targets.Wrappers;
using Pelsalio;
using Xunit;

namespace Security.Tests.Base
{
    // NLog's configuration and the current directory are process-wide, so this runs alone.
    [CollectionDefinition("Base.NLog", DisableParallelization = true)]
    public class NLogCollection
    {
    }

    [Collection("Base.NLog")]
    public class PelsalioLoggingTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "nlog-" + Guid.NewGuid().ToString("N"));

        public PelsalioLoggingTests()
        {
            Directory.CreateDirectory(_dir);
            // Walks up from the test output directory until it reaches a folder that contains
            // 003_CryptoPortal/NLog.config.
            var repo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(repo.FullName, "003_CryptoPortal", "NLog.config"))) repo = repo.Parent;
            File.Copy(Path.Combine(repo.FullName, "003_CryptoPortal", "NLog.config"), Path.Combine(_dir, "NLog.config"));

            // SetMaxArchiveFiles reads NLog.config from the current directory, and ${currentdir}
            // captures it when the configuration is built.
            var cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(_dir);
            try { new NLogConfiguration().SetMaxArchiveFiles(7); }
            finally { Directory.SetCurrentDirectory(cwd); }
        }

        public void Dispose()
        {
            // Clears the configuration so that the next test's setup builds its own.
            LogManager.Configuration = null;
            // A file that is still locked only leaves the temporary directory behind.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void SetMaxArchiveFiles_sets_both_file_targets()
        {
            foreach (var name in new[] { "fileModule", "fileExceptionModule" })
            {
                var wrapper = LogManager.Configuration.FindTargetByName<AsyncTargetWrapper>(name);
                // The file targets are wrapped in AsyncTargetWrapper, so the limit is read from
                // the wrapped FileTarget.
                Assert.Equal(7, ((FileTarget)wrapper.WrappedTarget).MaxArchiveFiles);
            }
        }

        [Fact]
        public void RenteVo_writes_through_NLog_into_files_under_the_current_directory()
        {
            var logger = new RenteVo("BaseTests");
            // 42u is expected as the field after the logger name in the main log line.
            logger.WriteInfo("документ принят", 42u);
            logger.WriteException("сбой отправки", new InvalidOperationException("boom"));
            logger.NoLog = true;
            logger.WriteError("not written");
            // Flush pushes the asynchronously queued rows into the files before they are read.
            logger.Flush();

            var log = Read(Path.Combine(_dir, "Logs", "CryptoPortal.log"));
            var errors = Read(Path.Combine(_dir, "Logs", "CryptoPortal.Errors.log"));

            Assert.Contains("|BaseTests|42||документ принят", log);
            Assert.Contains("сбой отправки", log);
            Assert.Contains("сбой отправки", errors);
            Assert.Contains("System.InvalidOperationException: boom", errors);
            Assert.DoesNotContain("документ принят", errors);
            Assert.DoesNotContain("not written", log);
        }

        private static string Read(string path)
        {
            // Sharing ReadWrite and Delete lets the file be opened while NLog still holds it open.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }
}
