// Stands in for .NET Framework's EventLogInstaller, whose every method throws
// NotImplementedException under Mono; Mono's own EventLog does the work.
using System.Collections;
using System.Configuration.Install;

namespace System.Diagnostics
{
    public class EventLogInstaller : Installer
    {
        public string Source { get; set; }

        public string Log { get; set; }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            if (!EventLog.SourceExists(Source))
                EventLog.CreateEventSource(Source, Log);
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            if (EventLog.SourceExists(Source))
                EventLog.DeleteEventSource(Source);
            if (EventLog.Exists(Log))
                EventLog.Delete(Log);
        }
    }
}
