/*
 * Drives HubApiRetryHandler and HttpRetryHandler through HttpMessageInvoker with stub inner
 * handlers that count attempts, so each test can state how many sends a rule costs. With two
 * retries configured, a retried failure costs three sends and a non-retried one costs one.
 * HubApiRetryHandler is checked on status and error-code pairs and hands the final response back
 * rather than throwing. HttpRetryHandler is checked on per-attempt timeouts, caller cancellation
 * and a real socket that the server closes.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace TORMETO.Hub.Tests;

/// <summary>HubApiRetryHandler / HttpRetryHandler rules (retry counts come from the test TORMETO.HubCore.dll.config: 2).</summary>
public class RetryHandlerTests
{
	/// <summary>Answers every request with the next response of a list (the last one repeats) and counts them.</summary>
	private sealed class ScriptedHandler(params Func<HttpResponseMessage>[] responses) : HttpMessageHandler
	{
		/// <summary>
		/// Incremented atomically before a response is chosen, so it holds the number of sends made
		/// so far.
		/// </summary>
		public int Count;

		/// <summary>
		/// The count is 1-based, so Math.Min caps it at the list length and one is subtracted to
		/// get the index. With two responses, the third send reuses the second response.
		/// </summary>
		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
			=> Task.FromResult(responses[Math.Min(Interlocked.Increment(ref this.Count), responses.Length) - 1]());
	}

	/// <summary>
	/// Builds a response with a body and an explicit media type; the body is an empty JSON object
	/// unless given.
	/// </summary>
	private static HttpResponseMessage Response(HttpStatusCode status, string mediaType = "application/json", string body = "{}")
		=> new(status) { Content = new StringContent(body, Encoding.UTF8, mediaType) };

	/// <summary>
	/// Builds a JSON error body whose code field carries the error code the HubApi handler's rules
	/// are tested against.
	/// </summary>
	private static HttpResponseMessage JsonError(HttpStatusCode status, string code)
		=> Response(status, body: $"{{\"code\":\"{code}\",\"message\":\"x\"}}");

	[Fact]
	public async Task HubApi_LicenceTermDenial_IsRetriedThenReturnedAsFailure()
	{
		// One send plus two retries gives three sends. The 403 still comes back as a response, not
		// an exception.
		var inner = new ScriptedHandler(() => JsonError(HttpStatusCode.Forbidden, "OutOfLicenseTerm"));
		using var res = await new HttpMessageInvoker(new HubApiRetryHandler(inner)).SendAsync(new HttpRequestMessage(HttpMethod.Get, "http://hub.invalid/"), default);

		Assert.Equal(HttpStatusCode.Forbidden, res.StatusCode);
		Assert.Equal(3, inner.Count);
	}

	[Fact]
	public async Task HubApi_GatewayHtmlError_IsRetriedUntilSuccess()
	{
		// The first send gets an HTML 502 and the second a 200, so the loop stops after two sends.
		var inner = new ScriptedHandler(() => Response(HttpStatusCode.BadGateway, "text/html", "<html/>"), () => Response(HttpStatusCode.OK));
		using var res = await new HttpMessageInvoker(new HubApiRetryHandler(inner)).SendAsync(new HttpRequestMessage(HttpMethod.Get, "http://hub.invalid/"), default);

		Assert.Equal(HttpStatusCode.OK, res.StatusCode);
		Assert.Equal(2, inner.Count);
	}

	/// <summary>
	/// These pairs must be passed back after a single send. The 503 here carries a JSON body,
	/// unlike the HTML 502 that is retried.
	/// </summary>
	public static TheoryData<HttpStatusCode, string> NotRetried => new()
	{
		{ HttpStatusCode.Forbidden, "StorageLimitExceeded" },
		{ HttpStatusCode.Conflict, "NodeAlreadyExists" },
		{ HttpStatusCode.ServiceUnavailable, "ServiceUnavailable" },
		{ HttpStatusCode.InternalServerError, "SomethingElse" },
	};

	[Theory]
	[MemberData(nameof(NotRetried))]
	public async Task HubApi_OtherErrors_AreReturnedAtOnce(HttpStatusCode status, string code)
	{
		var inner = new ScriptedHandler(() => JsonError(status, code));
		using var res = await new HttpMessageInvoker(new HubApiRetryHandler(inner)).SendAsync(new HttpRequestMessage(HttpMethod.Get, "http://hub.invalid/"), default);

		Assert.Equal(status, res.StatusCode);
		Assert.Equal(1, inner.Count);
	}

	[Fact]
	public async Task Http_PerAttemptTimeout_IsRetriedThenReportedAsHubException()
	{
		var count = 0;
		// The inner handler waits until its token is cancelled, so only the handler's 100 ms
		// per-attempt timeout ends each attempt.
		var inner = new DelegatingStub(async ct => { Interlocked.Increment(ref count); await Task.Delay(Timeout.Infinite, ct); });
		var handler = new HttpRetryHandler(inner) { Timeout = TimeSpan.FromMilliseconds(100), RetryInterval = 10 };

		// After three timed-out attempts, the failure surfaces as TormetoHubException rather than
		// as a cancellation.
		await Assert.ThrowsAsync<TormetoHubException>(() => new HttpMessageInvoker(handler).SendAsync(new HttpRequestMessage(HttpMethod.Get, "http://hub.invalid/"), default));
		Assert.Equal(3, count);
	}

	[Fact]
	public async Task Http_CallerCancellation_IsNotRetried()
	{
		var count = 0;
		var inner = new DelegatingStub(async ct => { Interlocked.Increment(ref count); await Task.Delay(Timeout.Infinite, ct); });
		// Here the caller's own token fires, which must not be treated as a per-attempt timeout.
		// The expected result is one send and an OperationCanceledException or a subclass of it.
		using var cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(100));

		await Assert.ThrowsAnyAsync<OperationCanceledException>(() => new HttpMessageInvoker(new HttpRetryHandler(inner)).SendAsync(new HttpRequestMessage(HttpMethod.Get, "http://hub.invalid/"), cts.Token));
		Assert.Equal(1, count);
	}

	[Fact]
	public async Task Http_ConnectionDroppedByServer_IsRetried()
	{
		// A server that accepts and closes at once: the client sees "response ended prematurely" (an IOException of System.Net).
		var listener = new TcpListener(IPAddress.Loopback, 0);
		// Port 0 lets the OS pick a free port, which is read back from LocalEndpoint for the
		// request URL.
		listener.Start();
		// Closes every accepted socket at once, until Stop makes the accept call throw and end the
		// loop. The task is discarded.
		_ = Task.Run(async () =>
		{
			while (true)
				(await listener.AcceptSocketAsync()).Close();
		});
		// CountingHandler sits inside the retry handler, so it counts each real attempt against
		// the socket.
		var attempts = new CountingHandler(new SocketsHttpHandler());
		var handler = new HttpRetryHandler(attempts) { RetryInterval = 10 };

		// After three attempts, the last HttpRequestException propagates as is and is not wrapped
		// in TormetoHubException.
		await Assert.ThrowsAsync<HttpRequestException>(() => new HttpMessageInvoker(handler).SendAsync(new HttpRequestMessage(HttpMethod.Get, $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/"), default));
		listener.Stop();
		Assert.Equal(3, attempts.Count);
	}

	/// <summary>Counts the requests passed on to the inner handler.</summary>
	private sealed class CountingHandler(HttpMessageHandler inner) : DelegatingHandler(inner)
	{
		public int Count;

		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			// Counted before the call, so attempts that fail are included.
			Interlocked.Increment(ref this.Count);
			return base.SendAsync(request, cancellationToken);
		}
	}

	/// <summary>Runs a delegate for each request, then answers 200.</summary>
	private sealed class DelegatingStub(Func<CancellationToken, Task> action) : HttpMessageHandler
	{
		/// <summary>
		/// Answers 200 only when the delegate completes. A cancelled delay ends the send with its
		/// exception instead.
		/// </summary>
		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			await action(cancellationToken);
			return new HttpResponseMessage(HttpStatusCode.OK);
		}
	}
}
