// Stands in for .NET Framework's Installer with no child installers: Mono's fires no events from
// Install and Uninstall, and IISExt stops and restarts the web server in those events.
using System.Collections;

namespace System.Configuration.Install
{
    public class Installer
    {
        public InstallContext Context { get; set; }

        public virtual void Install(IDictionary stateSaver)
        {
            OnBeforeInstall(stateSaver);
            OnAfterInstall(stateSaver);
        }

        public virtual void Uninstall(IDictionary savedState)
        {
            OnBeforeUninstall(savedState);
            OnAfterUninstall(savedState);
        }

        protected virtual void OnBeforeInstall(IDictionary savedState)
        {
        }

        protected virtual void OnAfterInstall(IDictionary savedState)
        {
        }

        protected virtual void OnBeforeUninstall(IDictionary savedState)
        {
        }

        protected virtual void OnAfterUninstall(IDictionary savedState)
        {
        }
    }
}
