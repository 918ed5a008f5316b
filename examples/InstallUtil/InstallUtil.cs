/*
 * Runs every exported Installer type of an assembly, installing or uninstalling it, and keeps each
 * type's saved state in a file beside the assembly between the two runs. The last argument names
 * the assembly, and the rest become InstallContext parameters, where "/u" selects uninstall.
 * Install gives each installer a fresh Hashtable and serializes all of them after the loop.
 * Uninstall reads that file first, hands each installer its own entry, then deletes the file. Any
 * exception is logged and yields exit code 1.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Does InstallUtil.exe's part, which Mono's does not: InstallUtil [/u] [/name=value ...] assembly.dll
/// </summary>
public static class InstallUtil
{
    public static int Main(string[] args)
    {
        // The assembly path must come last; with no arguments this throws before the try, so
        // nothing is logged.
        string assembly = args[args.Length - 1];
        string statePath = assembly + ".InstallState";
        InstallContext context = new InstallContext(assembly + ".InstallLog", args.Take(args.Length - 1).ToArray());
        // InstallContext strips the leading '/', so "/u" is stored under "u" with the value
        // "true".
        bool uninstall = context.Parameters.ContainsKey("u");
        BinaryFormatter formatter = new BinaryFormatter();
        try
        {
            // The saved states, one for each installer type; uninstall reads those that install wrote.
            Hashtable states = new Hashtable();
            // With no state file, every installer below gets an empty Hashtable.
            if (uninstall && File.Exists(statePath))
            {
                using (FileStream file = File.OpenRead(statePath))
                    states = (Hashtable)formatter.Deserialize(file);
            }
            foreach (Type type in Assembly.LoadFrom(assembly).GetExportedTypes())
            {
                RunInstallerAttribute run = type.GetCustomAttribute<RunInstallerAttribute>();
                // Only types marked [RunInstaller(true)] that derive from Installer are run.
                if (run == null || !run.RunInstaller || !typeof(Installer).IsAssignableFrom(type))
                    continue;
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = context;
                if (uninstall)
                {
                    installer.Uninstall((IDictionary)states[type.FullName] ?? new Hashtable());
                }
                else
                {
                    Hashtable state = new Hashtable();
                    // Stored before Install runs, so whatever the installer writes into this table
                    // is saved.
                    states[type.FullName] = state;
                    installer.Install(state);
                }
            }
            if (uninstall)
            {
                File.Delete(statePath);
            }
            else
            {
                // Reached only if no installer threw, so a failed install leaves no state file.
                using (FileStream file = File.Create(statePath))
                    formatter.Serialize(file, states);
            }
            return 0;
        }
        catch (Exception ex)
        {
            context.LogMessage(ex.Message);
            return 1;
        }
    }
}
