/*
 * Provides an NLog layout renderer named "currentdir" that writes the process working directory
 * joined with the configured Dir and File parts into each log line. The working directory is read
 * once, when the renderer is constructed.
 */
using System.IO;
using System.Text;
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;
using NLog.Internal.Fakeables;

namespace Pelsalio
{
    [LayoutRenderer("currentdir")]
    [AppDomainFixedOutput]
    [ThreadAgnostic]
    public class CurrentDirLayoutRenderer : LayoutRenderer
    {
        private string currentDir;

        public string File { get; set; }
        public string Dir { get; set; }

        public CurrentDirLayoutRenderer() : this(LogFactory.CurrentAppDomain)
        {
            this.currentDir = Directory.GetCurrentDirectory();
        }

        public CurrentDirLayoutRenderer(IAppDomain appDomain)
        {
            this.currentDir = Directory.GetCurrentDirectory();
        }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            var dir = this.currentDir;
            if (dir != null)
            {
                // For currentDir C:\app, Dir "logs" and File "a.txt", this yields
                // C:\app\logs\a.txt. A null Dir or File makes Path.Combine throw.
                string path = Path.Combine(dir, this.Dir, this.File);
                builder.Append(path);
            }
        }
    }
}
