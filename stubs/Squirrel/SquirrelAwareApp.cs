// Stand-in for Clowd.Squirrel 2.x (namespace Squirrel), which no registry here serves.
// SquirrelAwareApp.HandleEvents: runs the hook named by the --squirrel-* argument that Update.exe
// passes, and exits after install/update/obsolete/uninstall hooks as Squirrel does. Unlike Clowd 2.x
// it also calls onAppRun on a plain launch (no argument), since the upload tool's whole start-up is
// its run hook (App.OnStartup).
using System;
using System.Reflection;

namespace Squirrel
{
    /// <summary>Dispatches the Squirrel install/update hooks.</summary>
    public static class SquirrelAwareApp
    {
        /// <summary>Runs the hook that matches the command line.</summary>
        public static void HandleEvents(
            Action<SemanticVersion, IAppTools> onInitialInstall = null,
            Action<SemanticVersion, IAppTools> onAppUpdate = null,
            Action<SemanticVersion, IAppTools> onAppObsoleted = null,
            Action<SemanticVersion, IAppTools> onAppUninstall = null,
            Action<SemanticVersion, IAppTools, bool> onAppRun = null,
            string[] arguments = null)
        {
            var args = arguments ?? Environment.GetCommandLineArgs()[1..];
            var tools = new AppTools();
            var command = args.Length > 0 ? args[0].ToLowerInvariant() : string.Empty;
            var version = args.Length > 1 ? SemanticVersion.TryParse(args[1]) : null;

            Action<SemanticVersion, IAppTools> hook = command switch
            {
                "--squirrel-install" => onInitialInstall,
                "--squirrel-updated" => onAppUpdate,
                "--squirrel-obsolete" => onAppObsoleted,
                "--squirrel-uninstall" => onAppUninstall,
                _ => null,
            };
            if (command is "--squirrel-install" or "--squirrel-updated" or "--squirrel-obsolete" or "--squirrel-uninstall")
            {
                hook?.Invoke(version, tools);
                // Update.exe waits for the hook process to end.
                Environment.Exit(0);
                return;
            }

            var current = UpdateManager.CurrentVersion ?? new SemanticVersion(Assembly.GetEntryAssembly()!.GetName().Version!);
            onAppRun?.Invoke(current, tools, command == "--squirrel-firstrun");
        }
    }
}
