/*
 * Buffers timestamped log lines in memory and appends them to one UTF-8 file per process.
 * GetInstance builds the shared instance the first time it is called: the log level comes from the
 * application's profile, and the file name from the start time, the process id and, under a
 * terminal server session, the session id. Error entries are written at once; Info and Debug
 * entries wait until 500 are buffered, or until finalization. Flush serializes writers through a
 * static semaphore, writes a header of process and version details when the file is new or empty,
 * and discards any exception.
 */
using Newtonsoft.Json.Linq;
using TORMETO.BaseFramework;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace TORMETO.SaasClient2
{
    [DebuggerDisplay("{LogFileName}")]
    class Logger
    {
        static Logger s_Instance;
        /// <summary>
        /// Matches the whitespace at the start of every line; it is used to re-indent stack traces
        /// for inner exceptions.
        /// </summary>
        static readonly Regex s_rxHead = new Regex (@"^\s*", RegexOptions.Multiline | RegexOptions.Compiled);
        /// <summary>
        /// Being static, it serializes Flush across all Logger instances, not just within one.
        /// </summary>
        static System.Threading.SemaphoreSlim _semaphore = new System.Threading.SemaphoreSlim(1, 1);

        /// <summary>
        /// Threshold at which Info and Debug force a flush; Error entries flush every time,
        /// whatever the count.
        /// </summary>
        const int MaxBufferCount = 500;
        readonly List<string> m_Logs = new List<string>();
        
        public Logger(LogLevel level, string logFileName)
        {
            if (string.IsNullOrEmpty(logFileName))
                throw new ArgumentNullException("logFileName");

            Level = level;
            LogFileName = logFileName;

            // The directory is created up front so that later appends in Flush do not fail because
            // it is missing.
            Directory.CreateDirectory(Path.GetDirectoryName(LogFileName));
        }

        ~Logger()
        {
            // Writes whatever Info or Debug entries are still below the flush threshold when the
            // object is finalized.
            this.Flush();
        }

        public static Logger GetInstance()
        {
            if (s_Instance == null)
            {
                var appid = string.Empty;
                using (var reader = ApplicationConfigReader.FromServer(isDataSet: false))
                    appid = reader.AppId;

                LogLevel level = LogLevel.Error;
                using (var profile = ProfileSettings.CreateCustomCommonProfile(appId: appid))
                {
                    // Reads the level from the LogLevel entry of the SaasClient2 section and falls
                    // back to Error.
                    level = profile.Sections["SaasClient2"].Entries["LogLevel"].GetEnum(LogLevel.Error);
                }

                var dir = Path.Combine(Tool.GetCustomAppDataPath(appid: appid, specialFolder: System.Environment.SpecialFolder.CommonApplicationData), "@@SaaSEventLogs");
                var process = Process.GetCurrentProcess();
                // For example, process 1234 in terminal session 2 gets
                // <yyyyMMdd_HHmmss>_pid1234_session2.log; outside a terminal session the _session
                // part is left out.
                var fileName = string.Format("{0}_pid{1}{2}.log",
                    DateTime.Now.ToString("yyyyMMdd_HHmmss", DateTimeFormatInfo.InvariantInfo),
                    process.Id,
                    SystemInformation.TerminalServerSession ? string.Format("_session{0}", process.SessionId) : string.Empty);

                s_Instance = new Logger(level, Path.Combine(dir, fileName));
            }

            return s_Instance;
        }

        public LogLevel Level { get; private set; }

        public string LogFileName { get; private set; }

        public void Error(string value)
        {
            // An entry is kept only when the configured Level is not below its own level in the
            // enum's ordering; the Info and Debug checks follow the same rule.
            if (Level < LogLevel.Error)
                return;

            lock (m_Logs)
                m_Logs.Add(string.Format("{0:HH:mm:ss.fff}\tError\t{1}", DateTime.Now, value));

            Flush();
        }

        public void Error(Exception ex, string value = "")
        {
            if (ex == null)
                throw new ArgumentNullException("ex");

            if (Level < LogLevel.Error)
                return;

            var sb = new StringBuilder();

            // Walks the InnerException chain. The outermost exception is unindented; each inner
            // one is indented four spaces and prefixed with "in".
            var layer = 0;
            while (ex != null)
            {
                var indent = 0 < layer ? "    " : string.Empty;

                sb.AppendLine($"{(0 < layer ? indent + "in " : "")}[{ex.GetType()}] {ex.Message}");

                var webex = ex as WebException;
                if (webex != null)
                {
                    var response = webex.Response as HttpWebResponse;
                    var statusCode = response != null ? ((int)response.StatusCode).ToString() : "(no response)";

                    sb.AppendLine($"{indent}WebResponse.Status = {webex.Status}");
                    sb.AppendLine($"{indent}HttpStatusCode = {statusCode}");
                }
                else
                {
                    var socketex = ex as SocketException;
                    if (socketex != null)
                    {
                        sb.AppendLine($"{indent}SocketErrorCode = {socketex.SocketErrorCode}");
                    }
                    else
                    {
                        var saasex = ex as Saas2Exception;
                        if (saasex != null)
                        {
                            // Shows "null" when the Saas2Exception carries no status code.
                            var statusCode = saasex.StatusCode.HasValue ? String.Format("{0}", (int)saasex.StatusCode) : "null";

                            sb.AppendLine($"{indent}HttpStatusCode = {statusCode}");

                            if (saasex.ResponseHeaders != null)
                            {
                                sb.AppendLine($"{indent}HTTP応答ヘッダー (X-TORMETO-*) =");
                                // Only headers starting with X-TORMETO- are written, compared
                                // case-insensitively and sorted by lower-cased name.
                                sb.AppendLine(string.Join(Environment.NewLine, saasex.ResponseHeaders.Where(h => h.Key.StartsWith("X-TORMETO-", StringComparison.OrdinalIgnoreCase)).OrderBy(h => h.Key.ToLower()).Select(h => $"{indent}  {h.Key}: {h.Value}")));
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(ex.StackTrace))
                {
                    sb.AppendLine($"{indent}StackTrace =");
                    // The trace is trimmed and every line gets the layer's indent, so inner traces
                    // line up under their "in" heading.
                    sb.AppendLine(s_rxHead.Replace(ex.StackTrace.Trim(), indent));
                }

                sb.AppendLine();

                ex = ex.InnerException;
                layer++;
            }

            lock (m_Logs)
            {
                if (!string.IsNullOrWhiteSpace(value))
                    sb.Insert(0, value.Trim() + Environment.NewLine);

                m_Logs.Add(string.Format("{0:HH:mm:ss.fff}\tError\t{1}", DateTime.Now, sb.ToString()));
            }
            Flush();
        }

        public void Info(string value, bool force = false)
        {
            // force records the entry even when Level is below Info, as the scale-in handler does
            // for its success message.
            if(Level < LogLevel.Info && !force)
                return;

            bool needFlush;
            lock (m_Logs)
            {
                m_Logs.Add(string.Format("{0:HH:mm:ss.fff}\tInfo\t{1}", DateTime.Now, value ?? string.Empty));
                needFlush = MaxBufferCount <= m_Logs.Count;
            }
            if (needFlush)
                Flush();
        }

        public void Debug(string value = null)
        {
            if (Level < LogLevel.Debug)
                return;

            if (value == null)
            {
                // Skipping one frame yields the method that called Debug.
                var method = new StackTrace(skipFrames: 1, fNeedFileInfo: false).GetFrame(0).GetMethod();

                var className = string.Empty;
                var methodName = string.Empty;

                // For a nested type named like Ns.Outer+<Name>..., the outer class and the name in
                // angle brackets are used; otherwise the declaring type's name and the method's
                // own name.
                var match = Regex.Match(method.DeclaringType.FullName, @"^(?<namespace>.*?)\.(?<class>[^\.]+)\+<(?<method>.*?)>", RegexOptions.Compiled);
                if (match.Success)
                {
                    className = match.Groups["class"].Value;
                    methodName = match.Groups["method"].Value;
                }
                else
                {
                    className = method.DeclaringType.Name;
                    methodName = method.Name;
                }

                value = className + "." + methodName;
            }

            bool needFlush;
            lock (m_Logs)
            {
                m_Logs.Add(string.Format("{0:HH:mm:ss.fff}\tDebug\t{1}", DateTime.Now, value));
                needFlush = MaxBufferCount <= m_Logs.Count;
            }
            if (needFlush)
                Flush();
        }

        void Flush()
        {
            // A semaphore rather than a lock is held across the file I/O, so concurrent flushes
            // write their batches one after another.
            _semaphore.Wait();
            try
            {
                if (!m_Logs.Any())
                    return;

                var sb = new StringBuilder();

                // A missing file counts as size 0, so the header is written only before the first
                // batch in a new or empty file.
                if (GetFileSize(LogFileName) == 0L)
                {
                    var process = Process.GetCurrentProcess();
                    var exeAssembly = Assembly.GetExecutingAssembly();

                    var versionSetting = VersionSettings.FromFile();

                    sb.AppendLine("SaasClient2 Log");
                    sb.AppendLine();

                    sb.AppendLine("イメージパス: " + process.MainModule.FileName);
                    sb.AppendLine("作業ディレクトリ: " + Directory.GetCurrentDirectory());
                    sb.AppendLine("バージョン: " + versionSetting.PublicVersion + "-" + versionSetting.PublicRevision + " (Build." + versionSetting.PublicBuild + " Patch." + versionSetting.FormattedUpdatePatch + ")");
                    sb.AppendLine(string.Format("プロセスID: {0}", process.Id));
                    sb.AppendLine(string.Format("プロセス開始日時: {0:yyyy/MM/dd HH:mm:ss}", process.StartTime));
                    sb.AppendLine("コンソールセッション: " + (SystemInformation.TerminalServerSession ? string.Format("ターミナル サービス セッション (セッションID:{0} )", process.SessionId) : "標準 (非ターミナル サービス) セッション"));

                    sb.AppendLine("\n" + new string('-', 60) + "\n");
                }

                // The buffer is copied and cleared under the same lock that Add uses, so each
                // concurrently added entry is either in this batch or stays for the next one.
                lock (m_Logs)
                {
                    foreach (var log in m_Logs)
                        sb.AppendLine(log);

                    m_Logs.Clear();
                }

                File.AppendAllText(LogFileName, sb.ToString(), Encoding.UTF8);
            }
            catch (Exception)
            {
                // Every exception is dropped: a failure before Clear leaves the entries buffered,
                // while a failure in AppendAllText loses the batch already cleared.
                return;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        static long GetFileSize(string fileName)
        {
            if (!File.Exists(fileName))
                return 0L;
            using (var fs = File.OpenRead(fileName))
                return fs.Length;
        }
    }
}
