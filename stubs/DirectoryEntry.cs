// Stands in for IIS's ADSI provider, which this machine lacks: each call on the web server is
// appended as a line to w3svc.log in the temp folder.
using System.ComponentModel;
using System.IO;

namespace System.DirectoryServices
{
    public class DirectoryEntry : Component
    {
        private string path;

        public DirectoryEntry(string path)
        {
            this.path = path;
        }

        public object Invoke(string methodName, params object[] args)
        {
            // IIS refuses an unknown path, or a call that names no file.
            if (path != "IIS://localhost/w3svc" || args[0] == null)
                throw new ArgumentException("no extension file at " + path);
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "w3svc.log"),
                methodName + " " + string.Join(",", args) + Environment.NewLine);
            return null;
        }
    }
}
