// Stand-in for Clowd.Squirrel 2.x (namespace Squirrel), which no registry here serves.
// UpdateManager / UpdateInfo / ReleaseEntry: reads the RELEASES file of the update source (a folder
// or an http(s) URL, through the given IFileDownloader), downloads the newest full package, checks its
// SHA1 and unpacks its lib/<tfm>/ files into <root>\app-<version>\, as Squirrel lays out an install
// (<root>\Update.exe, <root>\app-<version>\, <root>\packages\).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Squirrel.Sources;

namespace Squirrel
{
    /// <summary>One line of a RELEASES file: "SHA1 file-name size".</summary>
    public sealed class ReleaseEntry
    {
        private static readonly Regex s_FileName = new(@"^(?<id>.+?)-(?<ver>\d+(\.\d+)*(-[0-9A-Za-z.\-]+?)??)(-(?<kind>full|delta))?\.nupkg$", RegexOptions.IgnoreCase);

        /// <summary>Creates an entry.</summary>
        public ReleaseEntry(string sha1, string filename, long filesize, SemanticVersion version, bool isDelta)
        {
            SHA1 = sha1;
            Filename = filename;
            Filesize = filesize;
            Version = version;
            IsDelta = isDelta;
        }

        /// <summary>The package's SHA1 (hex).</summary>
        public string SHA1 { get; }
        /// <summary>The package file name.</summary>
        public string Filename { get; }
        /// <summary>The package size in bytes.</summary>
        public long Filesize { get; }
        /// <summary>The package version.</summary>
        public SemanticVersion Version { get; }
        /// <summary>Whether this is a delta package.</summary>
        public bool IsDelta { get; }

        /// <summary>Parses the lines of a RELEASES file; lines that do not fit are skipped.</summary>
        public static IReadOnlyList<ReleaseEntry> ParseReleaseFile(string text)
        {
            var list = new List<ReleaseEntry>();
            foreach (var line in (text ?? string.Empty).Split('\n').Select(l => l.Trim().TrimStart('\uFEFF')))
            {
                var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 3 || !long.TryParse(parts[2], out var size)) continue;
                var name = Uri.UnescapeDataString(Path.GetFileName(parts[1].Split('?')[0]));
                var m = s_FileName.Match(name);
                if (!m.Success) continue;
                list.Add(new ReleaseEntry(parts[0], parts[1], size, new SemanticVersion(m.Groups["ver"].Value), m.Groups["kind"].Value.Equals("delta", StringComparison.OrdinalIgnoreCase)));
            }
            return list;
        }

        /// <inheritdoc/>
        public override string ToString() => Version?.ToString() ?? string.Empty;
    }

    /// <summary>The result of <see cref="UpdateManager.CheckForUpdate"/>.</summary>
    public sealed class UpdateInfo
    {
        /// <summary>Creates the result.</summary>
        public UpdateInfo(ReleaseEntry currentlyInstalledVersion, ReleaseEntry futureReleaseEntry)
        {
            CurrentlyInstalledVersion = currentlyInstalledVersion;
            FutureReleaseEntry = futureReleaseEntry;
        }

        /// <summary>The running version (null when unknown).</summary>
        public ReleaseEntry CurrentlyInstalledVersion { get; }
        /// <summary>The newest full release of the source (the current one when the source has none newer).</summary>
        public ReleaseEntry FutureReleaseEntry { get; }
    }

    /// <summary>Checks for and applies updates from one source.</summary>
    public sealed class UpdateManager : IDisposable
    {
        private readonly string m_Source;
        private readonly IFileDownloader m_Downloader;

        /// <summary>Creates a manager for <paramref name="urlOrPath"/> (folder or URL holding RELEASES and the packages).</summary>
        public UpdateManager(string urlOrPath, IFileDownloader fileDownloader = null)
        {
            m_Source = urlOrPath ?? throw new ArgumentNullException(nameof(urlOrPath));
            m_Downloader = fileDownloader;
        }

        private static string AppDirectory => Path.GetDirectoryName(Environment.ProcessPath ?? Process.GetCurrentProcess().MainModule!.FileName)!;

        /// <summary>The install root: the folder above the app folder.</summary>
        internal static string RootDirectory => Path.GetDirectoryName(AppDirectory.TrimEnd(Path.DirectorySeparatorChar));

        /// <summary>The running version: from an "app-&lt;version&gt;" folder name, else the entry assembly's version.</summary>
        internal static SemanticVersion CurrentVersion
        {
            get
            {
                var folder = Path.GetFileName(AppDirectory.TrimEnd(Path.DirectorySeparatorChar));
                return (folder.StartsWith("app-", StringComparison.OrdinalIgnoreCase) ? SemanticVersion.TryParse(folder[4..]) : null)
                    ?? new SemanticVersion(Assembly.GetEntryAssembly()!.GetName().Version!);
            }
        }

        /// <summary>Whether the running exe lives in a Squirrel install (Update.exe beside its app folder).</summary>
        public bool IsInstalledApp => RootDirectory is not null && File.Exists(Path.Combine(RootDirectory, "Update.exe"));

        private bool IsWeb => Uri.TryCreate(m_Source, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

        private string Combine(string name) => IsWeb ? m_Source.TrimEnd('/') + "/" + name : Path.Combine(m_Source, name);

        /// <summary>Reads the source's RELEASES file and picks the newest full release.</summary>
        public async Task<UpdateInfo> CheckForUpdate()
        {
            string text;
            if (!IsWeb) text = await File.ReadAllTextAsync(Combine("RELEASES")).ConfigureAwait(false);
            else if (m_Downloader is not null) text = await m_Downloader.DownloadString(Combine("RELEASES")).ConfigureAwait(false);
            else
            {
                using var http = new HttpClient();
                text = await http.GetStringAsync(Combine("RELEASES")).ConfigureAwait(false);
            }

            var current = new ReleaseEntry(null, null, 0, CurrentVersion, false);
            var future = ReleaseEntry.ParseReleaseFile(text).Where(e => !e.IsDelta).OrderByDescending(e => e.Version).FirstOrDefault();
            return new UpdateInfo(current, future is not null && future.Version > current.Version ? future : current);
        }

        /// <summary>Downloads and unpacks the newest full release; returns it (or the current one when none is newer).</summary>
        public async Task<ReleaseEntry> UpdateApp()
        {
            var info = await CheckForUpdate().ConfigureAwait(false);
            var entry = info.FutureReleaseEntry;
            if (entry.Filename is null) return entry;

            var packages = Directory.CreateDirectory(Path.Combine(RootDirectory, "packages")).FullName;
            var target = Path.Combine(packages, Path.GetFileName(entry.Filename));
            if (!IsWeb) File.Copy(Combine(entry.Filename), target, true);
            else if (m_Downloader is not null) await m_Downloader.DownloadFile(Combine(entry.Filename), target, null).ConfigureAwait(false);
            else
            {
                using var http = new HttpClient();
                await File.WriteAllBytesAsync(target, await http.GetByteArrayAsync(Combine(entry.Filename)).ConfigureAwait(false)).ConfigureAwait(false);
            }

            using (var stream = File.OpenRead(target))
            {
                var sha1 = Convert.ToHexString(SHA1.HashData(stream));
                if (!string.Equals(sha1, entry.SHA1, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidDataException($"{entry.Filename} の SHA1 が RELEASES と一致しません。");
                }
            }

            var appDir = Path.Combine(RootDirectory, "app-" + entry.Version);
            using (var zip = ZipFile.OpenRead(target))
            {
                foreach (var e in zip.Entries.Where(e => e.FullName.StartsWith("lib/", StringComparison.OrdinalIgnoreCase) && e.Name.Length > 0))
                {
                    // lib/<tfm>/<relative path>
                    var rel = string.Join(Path.DirectorySeparatorChar, e.FullName.Split('/').Skip(2));
                    var path = Path.GetFullPath(Path.Combine(appDir, rel));
                    if (!path.StartsWith(Path.GetFullPath(appDir), StringComparison.OrdinalIgnoreCase)) continue;
                    Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                    e.ExtractToFile(path, true);
                }
            }
            return entry;
        }

        /// <summary>Starts the exe of the newest app folder and ends this process.</summary>
        public static void RestartApp()
        {
            var exeName = Path.GetFileName(Environment.ProcessPath ?? Process.GetCurrentProcess().MainModule!.FileName);
            var newest = Directory.EnumerateDirectories(RootDirectory, "app-*")
                .Select(d => (Dir: d, Version: SemanticVersion.TryParse(Path.GetFileName(d)[4..])))
                .Where(x => x.Version is not null && File.Exists(Path.Combine(x.Dir, exeName)))
                .OrderByDescending(x => x.Version)
                .Select(x => x.Dir)
                .FirstOrDefault() ?? AppDirectory;
            Process.Start(new ProcessStartInfo(Path.Combine(newest, exeName)) { UseShellExecute = false, WorkingDirectory = newest });
            Environment.Exit(0);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
        }
    }
}
