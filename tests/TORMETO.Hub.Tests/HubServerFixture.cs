/*
 * Sets up one shared Hub test server and a signed-in client for the tests of the Hub collection.
 * The constructor works in a fixed order: it points the token and proxy caches at a temp folder
 * before any client exists, puts a fake xdg-open first on PATH, reserves a port, starts the
 * server, polls its discovery document, and only then builds the client and signs in. Dispose
 * kills the server.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using TORMETO.Hub;
using TORMETO.Hub.EDoc;
using TORMETO.Hub.Models;
using Xunit;

namespace TORMETO.Hub.Tests;

/// <summary>
/// Starts the Hub test server (stubs/HubServer) on a free 127.0.0.1 port with a 1 MiB quota, points the client's
/// caches at a temporary folder (proxy: Direct) and signs in once through the real PKCE browser flow; the
/// "browser" is an xdg-open on PATH that follows the authorize redirect with curl.
/// </summary>
public sealed class HubServerFixture : IDisposable
{
	public const long Capacity = 1024 * 1024;

	private readonly Process m_Server;

	public HubServerFixture()
	{
		this.Dir = Directory.CreateTempSubdirectory("hubtests").FullName;
		TokenInfo.CacheDir = this.Dir;
		WebProxySettings.SettingsDir = this.Dir;
		new WebProxySettings { Mode = WebProxyMode.Direct }.Save();

		var browserDir = Directory.CreateDirectory(Path.Combine(this.Dir, "bin")).FullName;
		var xdgOpen = Path.Combine(browserDir, "xdg-open");
		File.WriteAllText(xdgOpen, "#!/bin/sh\nexec curl -s -L -o /dev/null \"$1\"\n");
		File.SetUnixFileMode(xdgOpen, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
		Environment.SetEnvironmentVariable("PATH", browserDir + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

		// Binding port 0 lets the OS pick a free port; the listener is stopped at once so the
		// server can bind that number.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		this.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();

		var serverPath = typeof(HubServerFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "HubServerPath").Value!;
		m_Server = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { serverPath, "--port", $"{this.Port}", "--Hub:CapacityDiskSize", $"{Capacity}" }, RedirectStandardOutput = true })!;
		// The empty handler plus BeginOutputReadLine keeps draining the redirected output, so the
		// server never blocks writing to a full pipe.
		m_Server.OutputDataReceived += (_, _) => { };
		m_Server.BeginOutputReadLine();
		using var http = new HttpClient();
		for (var started = DateTime.Now; ; Thread.Sleep(200))
		{
			try
			{
				// Task.Result wraps failures in AggregateException; the filter swallows them only
				// during the first 60 seconds, after which the constructor throws.
				if (http.GetAsync(this.Endpoint + "/.well-known/openid-configuration").Result.IsSuccessStatusCode)
					break;
			}
			catch (AggregateException) when (DateTime.Now - started < TimeSpan.FromSeconds(60)) { }
		}

		this.Client = new EDocClient(this.Endpoint);
		this.Client.HubClient.AuthorizationCodeAsync(new CancellationTokenSource(TimeSpan.FromSeconds(60)).Token).GetAwaiter().GetResult();
	}

	public string Dir { get; }
	public int Port { get; }
	public string Endpoint => $"http://127.0.0.1:{this.Port}";
	public EDocClient Client { get; }

	public void Dispose()
	{
		m_Server.Kill();
		m_Server.Dispose();
	}
}

/// <summary>
/// Test classes marked Collection("Hub") share one fixture instance, so the server start and the
/// sign-in happen once for all of them.
/// </summary>
[CollectionDefinition("Hub")]
public sealed class HubCollection : ICollectionFixture<HubServerFixture>
{
}
