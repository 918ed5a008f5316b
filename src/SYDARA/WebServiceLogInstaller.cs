/*
 * Registers the "SYDARA" event source on the "Bravira" event log when the installer runs, then
 * sets that log to overwrite old entries once it is full.
 */
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

namespace SYDARA
{
    [RunInstaller(true)]
    public class WebServiceLogInstaller : EventLogInstaller
    {
        public const string LogName = "Bravira";
        public const string SourceName = "SYDARA";

        public WebServiceLogInstaller()
        {
            Source = SourceName;
            Log = LogName;
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            using (EventLog log = new EventLog(LogName))
            {
                // For OverwriteAsNeeded the retention-days argument has no effect, so the log's
                // current minimum is passed back unchanged.
                log.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, log.MinimumRetentionDays);
            }
        }
    }
}
