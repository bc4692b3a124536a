// Stand-in for Clowd.Squirrel 2.x (namespace Squirrel), which no registry here serves.
// IAppTools / ShortcutLocation: what the install, uninstall and run hooks get (App.OnAppInstall,
// OnAppUninstall, OnAppRun). Shortcuts are .lnk files written through the WScript.Shell COM object.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Squirrel
{
    /// <summary>Where a shortcut is put.</summary>
    [Flags]
    public enum ShortcutLocation
    {
        /// <summary>Nowhere.</summary>
        None = 0,
        /// <summary>The root of the Start menu's Programs folder.</summary>
        StartMenuRoot = 1 << 0,
        /// <summary>The user's desktop.</summary>
        Desktop = 1 << 1,
        /// <summary>The user's Startup folder.</summary>
        Startup = 1 << 2,
    }

    /// <summary>Helpers for an installed app.</summary>
    public interface IAppTools
    {
        /// <summary>Creates shortcuts to the running exe.</summary>
        void CreateShortcutForThisExe(ShortcutLocation location);

        /// <summary>Removes the shortcuts made by <see cref="CreateShortcutForThisExe"/>.</summary>
        void RemoveShortcutForThisExe(ShortcutLocation location);

        /// <summary>Sets the taskbar AppUserModelID of this process.</summary>
        void SetProcessAppUserModelId();
    }

    /// <summary>The <see cref="IAppTools"/> of the running exe.</summary>
    internal sealed class AppTools : IAppTools
    {
        private static string ExePath => Environment.ProcessPath ?? Process.GetCurrentProcess().MainModule!.FileName;

        /// <summary>The app id: the name of the install root (the folder above the app folder).</summary>
        internal static string AppId => Path.GetFileName(UpdateManager.RootDirectory) ?? Path.GetFileNameWithoutExtension(ExePath);

        private static string LinkName => (FileVersionInfo.GetVersionInfo(ExePath).ProductName is { Length: > 0 } n ? n : Path.GetFileNameWithoutExtension(ExePath)) + ".lnk";

        private static System.Collections.Generic.IEnumerable<string> LinkPaths(ShortcutLocation location)
        {
            if (location.HasFlag(ShortcutLocation.StartMenuRoot)) yield return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), LinkName);
            if (location.HasFlag(ShortcutLocation.Desktop)) yield return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), LinkName);
            if (location.HasFlag(ShortcutLocation.Startup)) yield return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), LinkName);
        }

        public void CreateShortcutForThisExe(ShortcutLocation location)
        {
            var shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell", true)!);
            try
            {
                foreach (var path in LinkPaths(location))
                {
                    dynamic link = ((dynamic)shell).CreateShortcut(path);
                    link.TargetPath = ExePath;
                    link.WorkingDirectory = Path.GetDirectoryName(ExePath);
                    link.IconLocation = ExePath + ",0";
                    link.Save();
                    Marshal.FinalReleaseComObject(link);
                }
            }
            finally
            {
                Marshal.FinalReleaseComObject(shell!);
            }
        }

        public void RemoveShortcutForThisExe(ShortcutLocation location)
        {
            foreach (var path in LinkPaths(location))
            {
                if (File.Exists(path)) File.Delete(path);
            }
        }

        public void SetProcessAppUserModelId()
        {
            SetCurrentProcessExplicitAppUserModelID($"com.squirrel.{AppId}.{Path.GetFileNameWithoutExtension(ExePath)}");
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void SetCurrentProcessExplicitAppUserModelID(string appID);
    }
}
