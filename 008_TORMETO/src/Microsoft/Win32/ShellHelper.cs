/*
 * Wraps Windows shell operations: it turns a path's shell icon or thumbnail into a WPF bitmap,
 * launches files through the shell, shows files or folders in Explorer, and opens the system "open
 * with" chooser. OpenFile ties the launch helpers together. It rejects missing files, and shows
 * executable-extension files in Explorer instead of running them. Other files are shell-executed,
 * with a fallback to OpenWith when the shell reports no associated application. OpenWith reads its
 * command template from the registry and splits it with SplitCommandLine. GetImage reports every
 * failure as null.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Vanara.PInvoke;

namespace Microsoft.Win32
{
    public static class ShellHelper
    {
        /// <summary>
        /// Win32 error code carried by the Win32Exception when no application is associated with
        /// the file; OpenFile checks it to choose OpenWith.
        /// </summary>
        private const int ERROR_NO_ASSOCIATION = 1155;

        /// <summary>
        /// ファイルやフォルダのシェルアイコンを取得する。
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="width">幅（px）</param>
        /// <param name="height">高さ（px）</param>
        /// <param name="imageType">アイコンの種類</param>
        /// <returns>イメージ</returns>
        public static BitmapSource? GetImage(string fileName, int width, int height, ShellImageType imageType)
        {
            // Empty input, or a path that is neither an existing file nor an existing directory,
            // returns null before any COM object is created.
            if (string.IsNullOrEmpty(fileName)
                || !(File.Exists(fileName) || Directory.Exists(fileName)))
            {
                return null;
            }

            Shell32.IShellItemImageFactory? factory = null;
            try
            {
                // The shell parses the path into an item, asking directly for the image factory
                // interface; any result other than S_OK yields null.
                var result = Shell32.SHCreateItemFromParsingName(fileName, null, typeof(Shell32.IShellItemImageFactory).GUID, out var shellItem);
                if (result != HRESULT.S_OK)
                {
                    return null;
                }

                // factory is declared outside the try so the finally block can release it on every
                // exit after this point.
                factory = shellItem as Shell32.IShellItemImageFactory;
                if (factory == null)
                {
                    // When the cast fails, factory stays null and finally releases nothing, so the
                    // shell item is released here instead.
                    Marshal.FinalReleaseComObject(shellItem);
                    return null;
                }

                // Flags are tried in order: Thumbnail asks for a thumbnail only, then falls back
                // to the plain icon; Icon asks only for the icon. Other enum values throw, and the
                // catch turns that into null.
                Shell32.SIIGBF[] flags = imageType switch
                {
                    ShellImageType.Icon => new[] { Shell32.SIIGBF.SIIGBF_ICONONLY },
                    ShellImageType.Thumbnail => new[] { Shell32.SIIGBF.SIIGBF_THUMBNAILONLY, Shell32.SIIGBF.SIIGBF_ICONONLY },
                    _ => throw new NotSupportedException(),
                };

                foreach (var flag in flags)
                {
                    result = factory.GetImage(
                        new SIZE(width, height),
                        flag,
                        out var hbitmap);
                    if (result == HRESULT.S_OK)
                    {
                        // Builds a BitmapSource from the whole GDI bitmap (Int32Rect.Empty), then
                        // deletes the GDI handle before returning.
                        var image = Imaging.CreateBitmapSourceFromHBitmap(
                            hbitmap.DangerousGetHandle(),
                            IntPtr.Zero,
                            Int32Rect.Empty,
                            BitmapSizeOptions.FromEmptyOptions());
                        Gdi32.DeleteObject(hbitmap);

                        return image;
                    }
                }

                // Reached when every flag attempt returned a failure code.
                return null;
            }
            catch (Exception)
            {
                // Any exception, including the NotSupportedException from the switch, becomes
                // null.
                return null;
            }
            finally
            {
                if (factory is not null)
                {
                    Marshal.FinalReleaseComObject(factory);
                }
            }
        }

        public static System.Diagnostics.Process? ShellExecute(string? fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            // With UseShellExecute the shell picks the associated application; a launch failure
            // surfaces as Win32Exception, which OpenFile inspects.
            return System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileName)
            {
                UseShellExecute = true,
            });
        }

        /// <summary>
        /// エクスプローラーで開く。
        /// </summary>
        public static void OpenInExplorer(string? path, bool isFile)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            if (isFile)
            {
                // In the file branch a directory is also accepted, since /select can highlight
                // either.
                if (!File.Exists(path) && !Directory.Exists(path))
                {
                    RichMessageBox.ShowWarning("コンピューター上にこのファイルは見つかりません。", "エクスプローラーで開く");
                    return;
                }
                else
                {
                    var explorerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "explorer.exe");
                    // The /select switch opens the containing folder with the item highlighted;
                    // quotes keep paths with spaces intact.
                    System.Diagnostics.Process.Start(explorerPath, "/select, \"" + path + "\"");
                }
            }
            else
            {
                if (!Directory.Exists(path))
                {
                    RichMessageBox.ShowWarning("コンピューター上にこのフォルダは見つかりません。", "エクスプローラーで開く");
                    return;
                }
                else
                {
                    var explorerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "explorer.exe");
                    System.Diagnostics.Process.Start(explorerPath, "\"" + path + "\"");
                }
            }
        }

        /// <summary>
        /// ファイルを開く。
        /// </summary>
        public static void OpenFile(string? fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            if (!File.Exists(fileName))
            {
                RichMessageBox.ShowWarning("コンピューター上にこのファイルは見つかりません。", "開く");
                return;
            }

            // Executable files are never run from here; for example "setup.exe", when PATHEXT
            // lists .EXE, is only revealed in Explorer.
            if (IsExecutable(fileName))
            {
                OpenInExplorer(fileName, isFile: true);
            }
            else
            {
                try
                {
                    ShellExecute(fileName);
                }
                catch (Win32Exception e)
                {
                    // Only the no-association error leads to OpenWith; other Win32 errors end
                    // without a message, while other exception types show an error box.
                    if (e.NativeErrorCode == ERROR_NO_ASSOCIATION)
                    {
                        OpenWith(fileName);
                    }
                }
                catch (Exception e)
                {
                    RichMessageBox.ShowError("ファイルが開けませんでした。", "開く", e);
                }
            }
        }

        public static bool IsExecutable(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            // PATHEXT is a semicolon-separated extension list; if it is unset, nothing counts as
            // executable. GetExtension keeps the dot, so ".exe" matches ".EXE" ignoring case, and
            // a name without extension yields "", matching only an empty list entry.
            var pathExt = Environment.GetEnvironmentVariable("PATHEXT")?.Split(';');
            var extension = Path.GetExtension(fileName);
            if (pathExt is null)
            {
                return false;
            }
            return pathExt.Any(ext => string.Equals(ext, extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// アプリケーションによるファイルを開く。
        /// </summary>
        public static bool OpenWith(string fileName)
        {
            try
            {
                // Reads the default value of the "openas" verb command under the Unknown class,
                // opened read-only.
                using var key = Registry.ClassesRoot.OpenSubKey(@"Unknown\shell\openas\command", false);
                var command = key?.GetValue(null) as string;
                if (string.IsNullOrEmpty(command))
                {
                    return false;
                }
                // Environment variables in the template are expanded before splitting, so the
                // program path is usable directly.
                command = Environment.ExpandEnvironmentVariables(command);
                var (program, arguments) = SplitCommandLine(command);
                // A quoted "%1" is unquoted first, then each %1 becomes the quoted file name:
                // arguments x "%1" with file C:\a b.txt become x "C:\a b.txt".
                arguments = arguments.Replace("\"%1\"", "%1").Replace("%1", "\"" + fileName + "\"");

                // The program is started directly, not through the shell, without creating a
                // window.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(program, arguments)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                });
                return true;
            }
            catch (Exception e)
            {
                RichMessageBox.ShowError(e.Message, "エラー", e);
                return false;
            }
        }

        /// <summary>
        /// Splits a command line into program and arguments, trimming leading spaces from both.
        /// </summary>
        private static (string Program, string Arguments) SplitCommandLine(string commandLine)
        {
            commandLine = commandLine.TrimStart();
            if (commandLine.StartsWith('"'))
            {
                // Quoted form: "C:\p q\app.exe" -a gives ("C:\p q\app.exe", "-a"); with no closing
                // quote, the whole line minus its quotes becomes the program.
                var end = commandLine.IndexOf('"', 1);
                if (end < 0)
                {
                    return (commandLine.Trim('"'), string.Empty);
                }
                return (commandLine.Substring(1, end - 1), commandLine.Substring(end + 1).TrimStart());
            }
            // Unquoted form splits at the first space: app.exe -a b gives ("app.exe", "-a b"); no
            // space means empty arguments.
            var space = commandLine.IndexOf(' ');
            if (space < 0)
            {
                return (commandLine, string.Empty);
            }
            return (commandLine.Substring(0, space), commandLine.Substring(space + 1).TrimStart());
        }
    }
}
