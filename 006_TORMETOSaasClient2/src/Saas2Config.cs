/*
 * Holds the client settings read from the "SaasClient2" section of a common profile. The profile
 * is chosen by the application id taken from the server-side application config. Load fills every
 * property, falling back to a built-in default for each entry except SessionTimeout.
 * SessionTimeoutForCurrentAppDomain turns SessionTimeout, a pipe-separated list of path and minute
 * pairs, into the minutes for the directory this AppDomain runs from, and caches the result on the
 * instance.
 */
namespace TORMETO.SaasClient2
{
    using TORMETO.BaseFramework;
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;

    [DebuggerDisplay("ServletName = {ServletName}, Encrypt = {Encrypt}, AllowGzip = {AllowGzip}, MaxResultRowCount = {MaxResultRowCount}, MaxResultSize = {MaxResultSize}, RetryInterval = {RetryInterval}, MaxTimeoutRetryCount = {MaxTimeoutRetryCount}, MaxRegularRetryCount = {MaxRegularRetryCount}, MaxPrepareRowCount = {MaxPrepareRowCount}, MaxPrepareSize = {MaxPrepareSize}")]
    public class Saas2Config
    {
        /// <summary>
        /// Private, so Load is the only way to create an instance.
        /// </summary>
        private Saas2Config()
        {}

        public string ServletName { get; internal set; }

        public bool Encrypt { get; internal set; }

        public bool AllowGzip { get; internal set; }

        public int MaxResultRowCount { get; internal set; }

        public int MaxResultSize { get; internal set; }

        public int RetryInterval { get; internal set; }

        public int MaxTimeoutRetryCount { get; internal set; }

        public int MaxRegularRetryCount { get; internal set; }

        public int MaxPrepareRowCount { get; internal set; }

        public int MaxPrepareSize { get; internal set; } // MByte 指定

        public string SessionTimeout { get; internal set; }

        /// <summary>
        /// Private setters, unlike the internal ones above, so only code in this class, such as
        /// Load, can change these values.
        /// </summary>
        public int DnsRefreshTimeout { get; private set; }
        public int ServicePointMaxIdleTime { get; private set; }

        public static Saas2Config Load()
        {
            // If reading the server config fails, the error is swallowed and the profile is
            // created with an empty id.
            var appId = string.Empty;
            try {
                using (var reader = ApplicationConfigReader.FromServer(false)) {
                    appId = reader.AppId; // DB の AppId
                }
            } catch (Exception) {
            }
            using (var file = ProfileSettings.CreateCustomCommonProfile(appId)) {
                var conf = new Saas2Config();
                var sec = file.Sections["SaasClient2"];
                // Each entry returns the value given as its default when it is not set;
                // SessionTimeout is read with no default.
                conf.ServletName = sec.Entries["ServletName" ].GetString("TormetoServlet6");
                conf.Encrypt = sec.Entries["Encrypt" ].GetBool(true);
                conf.AllowGzip = sec.Entries["AllowGzip" ].GetBool(true);
                conf.MaxResultRowCount = sec.Entries["MaxResultRowCount" ].GetInt(10000);
                conf.MaxResultSize = sec.Entries["MaxResultSize" ].GetInt(10);
                conf.RetryInterval = sec.Entries["RetryInterval" ].GetInt(500);
                conf.MaxTimeoutRetryCount = sec.Entries["MaxTimeoutRetryCount"].GetInt(-1);
                conf.MaxRegularRetryCount = sec.Entries["MaxRegularRetryCount"].GetInt(5);
                conf.MaxPrepareRowCount = sec.Entries["MaxPrepareRowCount" ].GetInt(2000);
                conf.MaxPrepareSize = sec.Entries["MaxPrepareSize" ].GetInt(2);
                conf.SessionTimeout = sec.Entries["SessionTimeout" ].GetString();
                conf.DnsRefreshTimeout = sec.Entries["DnsRefreshTimeout"].GetInt(120000);
                conf.ServicePointMaxIdleTime = sec.Entries["ServicePointMaxIdleTime"].GetInt(100000);
                return conf;
            }
        }

        private static string NormalizePath(string path)
        {
            try {
                // Turns a path or file URI into a full local path without trailing separators, for
                // example "C:\App\" becomes "C:\App". Input that new Uri rejects, such as a
                // relative path, is returned unchanged.
                path = Path.GetFullPath(new Uri(path).LocalPath)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                return path;
            } catch (Exception) {
                return path;
            }
        }

        /// <summary>
        /// -1 means not yet computed; 0 or more is the cached result.
        /// </summary>
        private int m_CurrentAppDomainSessionTimeout = -1;

        /// <summary>
        /// 現在アプリケーションドメインの Saas2Connection の AutoEndSession 時間の分単位を返します。上限は 600 分です。0 分の場合は継続します。
        /// </summary>
        public int SessionTimeoutForCurrentAppDomain
        {
            get
            {
                if (this.m_CurrentAppDomainSessionTimeout >= 0) {
                    return this.m_CurrentAppDomainSessionTimeout;
                }
                var currentDir = NormalizePath(AppDomain.CurrentDomain.BaseDirectory);
                // The expected format is "path|minutes|path|minutes"; a trailing unpaired item is
                // ignored because the loop runs Length / 2 times. With "C:\Web|30|D:\Batch|900"
                // and a base directory of D:\Batch, the result is Math.Min(900, 600) = 600.
                var paths = (this.SessionTimeout ?? string.Empty).Split('|');
                string basePath;
                int time = 0;
                // Set before the loop so that a configuration with no matching entry caches 0 and
                // is not parsed again.
                this.m_CurrentAppDomainSessionTimeout = 0;
                for (var i = 0; i < paths.Length / 2; i++) {
                    basePath = NormalizePath(paths.ElementAtOrDefault(i * 2) ?? string.Empty);
                    // The paths must match exactly, ignoring case (a parent directory does not
                    // match), and the minutes must parse as an integer greater than 0.
                    if (!string.IsNullOrEmpty(basePath) && int.TryParse(paths[i * 2 + 1], out time) && time > 0 && string.Compare(currentDir, basePath, true) == 0) {
                        this.m_CurrentAppDomainSessionTimeout = Math.Min(time, 600);
                        break;
                    }
                }
                return this.m_CurrentAppDomainSessionTimeout;
            }
        }
    }
}
