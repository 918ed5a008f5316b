/*
 * Runs InstallUtil.Main over two assemblies and checks its effects through w3svc.log, the
 * assembly's .InstallLog and the event log. Each test first deletes the files it reads, so output
 * from earlier runs cannot leak in.
 */
using System.Diagnostics;
using System.IO;
using SYDARA;
using WebServiceSetupActions;
using Xunit;

// One class, so that the tests, which share w3svc.log and the event log, never run at once.
public class InstallUtilTests
{
    private static readonly string W3svcLog = Path.Combine(Path.GetTempPath(), "w3svc.log");
    private static readonly string Setup = typeof(IISExt).Assembly.Location;
    private static readonly string Sydara = typeof(WebServiceLogInstaller).Assembly.Location;

    [Fact]
    public void InstallRegistersTheDllAndUninstallRemovesTheSavedPath()
    {
        File.Delete(W3svcLog);
        Assert.Equal(0, InstallUtil.Main(new[] { "/DLL=/srv/Web/Bravira.dll", Setup }));
        // Uninstall passes no DLL, so the path it deletes can only come from the state saved at
        // install.
        Assert.Equal(0, InstallUtil.Main(new[] { "/u", Setup }));
        Assert.Equal(new[]
        {
            "iisreset /STOP", "iisreset /START", "AddExtensionFile /srv/Web/Bravira.dll,True,SYDARA,True,Bravira Web Service",
            "DeleteExtensionFileRecord /srv/Web/Bravira.dll", "iisreset /STOP", "iisreset /START",
        }, File.ReadAllLines(W3svcLog));
    }

    [Fact]
    public void InstallWithoutDllWarnsAndUninstallSkipsTheRecord()
    {
        File.Delete(W3svcLog);
        // LogMessage appends, so an old log would defeat the StartsWith check.
        File.Delete(Setup + ".InstallLog");
        Assert.Equal(0, InstallUtil.Main(new[] { Setup }));
        Assert.Equal(0, InstallUtil.Main(new[] { "/u", Setup }));
        // The missing DLL is only logged, since both runs still returned 0.
        Assert.StartsWith("AddExtensionFile: ", File.ReadAllText(Setup + ".InstallLog"));
        Assert.DoesNotContain("ExtensionFile", File.ReadAllText(W3svcLog));
    }

    [Fact]
    public void EventLogInstallCreatesTheLogAndUninstallDeletesIt()
    {
        // Install then stops at ModifyOverflowPolicy, which Mono does not support.
        InstallUtil.Main(new[] { Sydara });
        // The exit code is not checked because install stops partway; the source must already map
        // to the created log.
        Assert.Equal(WebServiceLogInstaller.LogName, EventLog.LogNameFromSourceName(WebServiceLogInstaller.SourceName, "."));
        Assert.Equal(0, InstallUtil.Main(new[] { "/u", Sydara }));
        Assert.False(EventLog.Exists(WebServiceLogInstaller.LogName));
    }
}
