/*
 * Installer hooks that register a web service extension with IIS and remove it again on uninstall.
 * IIS is stopped with iisreset before installing or uninstalling and restarted afterwards. Install
 * reads the extension path from the "DLL" context parameter, registers it through the IIS ADSI
 * w3svc object and saves the path in the installer state. Uninstall reads that saved path to
 * delete the same record. Failures in the IIS calls or in iisreset are logged to the install
 * context and to the event log as warnings and are not rethrown, so setup carries on.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.DirectoryServices;
using System.Security.Principal;
using Microsoft.Win32;

namespace WebServiceSetupActions
{
    [RunInstaller(true)]
    public class IISExt : Installer
    {
        public const string LogSource = "SYDARA Setup";

        /// <summary>
        /// Calls AddExtensionFile on the IIS web service object with the given path, the group name
        /// "SYDARA" and a description. Any exception, such as IIS being unavailable, ends as a
        /// warning only.
        /// </summary>
        private void AddExtensionFile(string extensionFile)
        {
            try
            {
                using (DirectoryEntry entry = new DirectoryEntry("IIS://localhost/w3svc"))
                {
                    entry.Invoke("AddExtensionFile", extensionFile, true, "SYDARA", true, "Bravira Web Service");
                }
            }
            catch(Exception ex)
            {
                Context.LogMessage("AddExtensionFile: " + ex.Message);
                EventLog.WriteEntry(LogSource, "AddExtensionFile: " + ex.Message, EventLogEntryType.Warning, 23);
            }
        }

        /// <summary>
        /// Undoes AddExtensionFile for the same path; failures are logged the same way and do not
        /// stop uninstall.
        /// </summary>
        private void DeleteExtensionFileRecord(string extensionFile)
        {
            try
            {
                using (DirectoryEntry entry = new DirectoryEntry("IIS://localhost/w3svc"))
                {
                    entry.Invoke("DeleteExtensionFileRecord", extensionFile);
                }
            }
            catch(Exception ex)
            {
                Context.LogMessage("DeleteExtensionFileRecord: " + ex.Message);
                EventLog.WriteEntry(LogSource, "DeleteExtensionFileRecord: " + ex.Message, EventLogEntryType.Warning, 23);
            }
        }

        /// <summary>
        /// Runs iisreset.exe from the system folder without a window and blocks until it exits, so
        /// IIS is fully stopped or started before the next installer step.
        /// </summary>
        private void IISReset(string arguments)
        {
            try
            {
                string system32 = Environment.GetFolderPath(Environment.SpecialFolder.System);
                ProcessStartInfo psi = new ProcessStartInfo(
                    system32 + "\\iisreset.exe",
                    arguments);
                psi.CreateNoWindow = true;
                psi.UseShellExecute = false;
                using (Process proc = Process.Start(psi))
                {
                    proc.WaitForExit();
                }
            }
            catch(Exception ex)
            {
                Context.LogMessage(ex.Message);
                EventLog.WriteEntry(LogSource, ex.Message, EventLogEntryType.Warning, 23); // Warning event
            }
        }
        
        /// <summary>
        /// Stops IIS before the base install steps run.
        /// </summary>
        protected override void OnBeforeInstall(IDictionary savedState)
        { 
            EventLog.WriteEntry(LogSource, "OnBeforeInstall IISReset /STOP", EventLogEntryType.Information, 23);
            IISReset("/STOP");
            base.OnBeforeInstall(savedState);
        }

        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            EventLog.WriteEntry(LogSource, "OnBeforeUninstall IISReset /STOP", EventLogEntryType.Information, 23);
            IISReset("/STOP");
            base.OnBeforeUninstall (savedState);
        }

        /// <summary>
        /// Restarts IIS only after the base steps have finished.
        /// </summary>
        protected override void OnAfterInstall(IDictionary savedState)
        { 
            base.OnAfterInstall(savedState);
            EventLog.WriteEntry(LogSource, "OnAfterInstall IISReset /START", EventLogEntryType.Information, 23);
            IISReset("/START");
        }

        protected override void OnAfterUninstall(IDictionary savedState)
        {
            base.OnAfterUninstall (savedState);
            EventLog.WriteEntry(LogSource, "OnAfterUninstall IISReset /START", EventLogEntryType.Information, 23);
            IISReset("/START");
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
        
            // The path saved here under "Bravira.WebService" is the only way Uninstall knows which
            // extension record to remove.
            string extensionFile = Context.Parameters["DLL"];

            AddExtensionFile(extensionFile);

            // Save the data
            stateSaver["Bravira.WebService"] = extensionFile;
        }

        public override void Uninstall(IDictionary savedState)
        {
            // If Install never saved a path, no extension record is deleted; base.Uninstall still
            // runs.
            object val = savedState["Bravira.WebService"];
            if (val != null)
                DeleteExtensionFileRecord((string)val);

            base.Uninstall(savedState);
        }
    }
}
