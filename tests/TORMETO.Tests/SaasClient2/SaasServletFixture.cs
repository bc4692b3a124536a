/*
 * Launches the servlet as a child dotnet process on a port found through a briefly opened loopback
 * listener, then blocks until its KeepAlive endpoint answers. xUnit creates one instance for the
 * SaasServlet collection, so every class in that collection shares the same process, and Dispose
 * kills it at the end. Open hands out an already opened connection to the servlet's URL, which the
 * caller must dispose.
 */
namespace TORMETO.Tests.SaasClient2
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Sockets;
    using System.Threading;
    using TORMETO.SaasClient2;
    using Xunit;

    /// <summary>
    /// Starts the SaasServlet stand-in (stubs/SaasServlet, built with the solution) on a free port in front of the local
    /// PostgreSQL, with a short execute wait so that slow commands are answered 408 and re-posted.
    /// </summary>
    public sealed class SaasServletFixture : IDisposable
    {
        private readonly Process m_Process;

        public SaasServletFixture()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped at once so the servlet
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            this.Url = $"http://127.0.0.1:{port}/TormetoServlet6";
            this.m_Process = Process.Start(new ProcessStartInfo("dotnet", $"\"{FindServlet()}\" --urls http://127.0.0.1:{port} --ExecuteWaitMs 500") {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Standard output is redirected and drained with an empty handler, so the child cannot
            // stall on a full pipe.
            this.m_Process.OutputDataReceived += (s, e) => { };
            this.m_Process.BeginOutputReadLine();
            using (var client = new HttpClient()) {
                // Polls about every 300 ms, and any HTTP answer, whatever its status, counts as
                // started. Once i reaches 100 the filter no longer matches, so the next connection
                // failure escapes and fails the fixture.
                for (var i = 0; ; i++) {
                    try {
                        client.GetAsync(this.Url + "/KeepAlive").GetAwaiter().GetResult().Dispose();
                        break;
                    } catch (HttpRequestException) when (i < 100) {
                        Thread.Sleep(300);
                    }
                }
            }
        }

        public string Url { get; }

        public Saas2Connection Open()
        {
            var conn = new Saas2Connection($"Url={this.Url};Database=public");
            conn.Open();
            return conn;
        }

        public void Dispose()
        {
            // Kills only while the process is still running, since Kill on an exited process
            // throws.
            if (!this.m_Process.HasExited) {
                this.m_Process.Kill();
            }
            this.m_Process.Dispose();
        }

        /// <summary>
        /// The newest SaasServlet.dll under stubs/SaasServlet/bin (plain build) or next to this test's output folder
        /// (dotnet build --artifacts-path).
        /// </summary>
        private static string FindServlet()
        {
            // Walks up from the test output folder to the root, searching both layouts at each
            // level; the most recently written dll wins over older builds.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent) {
                var found = new[] { Path.Combine(dir.FullName, "stubs", "SaasServlet", "bin"), Path.Combine(dir.FullName, "SaasServlet") }
                    .Where(Directory.Exists)
                    .SelectMany(d => Directory.GetFiles(d, "SaasServlet.dll", SearchOption.AllDirectories))
                    .OrderByDescending(File.GetLastWriteTimeUtc)
                    .FirstOrDefault();
                if (found != null) {
                    return found;
                }
            }
            throw new FileNotFoundException("SaasServlet.dll が見つかりません。ソリューションをビルドしてください。");
        }
    }

    /// <summary>
    /// Ties the collection name used by the test classes to a single shared SaasServletFixture.
    /// </summary>
    [CollectionDefinition("SaasServlet")]
    public class SaasServletCollection : ICollectionFixture<SaasServletFixture>
    {
    }
}
