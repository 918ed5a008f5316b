// Stands in for .NET Framework's InstallContext: Mono's keeps the leading '/' in names,
// lower-cases every value and writes no log file.
using System.Collections.Specialized;
using System.IO;

namespace System.Configuration.Install
{
    public class InstallContext
    {
        private string logFilePath;

        public InstallContext(string logFilePath, string[] commandLine)
        {
            this.logFilePath = logFilePath;
            foreach (string argument in commandLine)
            {
                // "/name=value" or "-name=value"; a bare "/name" is a switch that is on.
                string[] pair = argument.TrimStart('/', '-').Split(new[] { '=' }, 2);
                Parameters[pair[0]] = pair.Length == 2 ? pair[1] : "true";
            }
        }

        public StringDictionary Parameters { get; } = new StringDictionary();

        public void LogMessage(string message)
        {
            Console.WriteLine(message);
            if (logFilePath != null)
                File.AppendAllText(logFilePath, message + Environment.NewLine);
        }
    }
}
