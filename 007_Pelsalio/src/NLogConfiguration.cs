/*
 * Reloads NLog.config from disk and sets the same archive-file limit on the file targets wrapped
 * by the async targets "fileModule" and "fileExceptionModule". It then installs the result as the
 * active configuration. The casts need both names to exist and to wrap FileTargets.
 */
using NLog;
using NLog.Config;
using NLog.Targets.Wrappers;
using System;

namespace Pelsalio
{
    public class NLogConfiguration
    {
        public void SetMaxArchiveFiles(Int32 maxArchiveFiles)
        {
            XmlLoggingConfiguration config =
                new XmlLoggingConfiguration("NLog.config");

            NLog.Targets.FileTarget fileModule =
                (NLog.Targets.FileTarget)config.FindTargetByName<AsyncTargetWrapper>("fileModule").WrappedTarget;

            NLog.Targets.FileTarget fileExceptionModule =
                (NLog.Targets.FileTarget)config.FindTargetByName<AsyncTargetWrapper>("fileExceptionModule").WrappedTarget;
            fileModule.MaxArchiveFiles = maxArchiveFiles;
            fileExceptionModule.MaxArchiveFiles = maxArchiveFiles;

            // Assigning replaces the whole LogManager configuration, so runtime changes made to
            // the earlier one are lost.
            LogManager.Configuration = config;
        }
    }
}
