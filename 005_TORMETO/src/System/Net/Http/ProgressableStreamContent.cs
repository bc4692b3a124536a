/*
 * Wraps a readable stream as HTTP content and copies it to the transport stream in chunks of up to
 * 1 MiB. After each chunk it reports the running total of bytes written. The length comes from the
 * wrapped stream when it supports Length; otherwise it is left unknown. Disposing the content also
 * disposes the wrapped stream.
 */
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace System.Net.Http;

internal class ProgressableStreamContent : HttpContent
{
	public ProgressableStreamContent(Stream content, IProgress<long>? progress, CancellationToken cancellationToken = default)
	{
		if (content == null)
		{
			throw new ArgumentNullException(nameof(content));
		}

		this.Content = content;
		this.Progress = progress;
		this.CancellationToken = cancellationToken;
	}

	public Stream Content { get; }

	private IProgress<long>? Progress { get; }

	public CancellationToken CancellationToken { get; }

	protected override async Task SerializeToStreamAsync(Stream stream, TransportContext? context)
	{
		var buffer = new byte[1024 * 1024];
		long bytesSent = 0;

		for (;;)
		{
			var bytesRead = await this.Content.ReadAsync(buffer, CancellationToken.None)
									  .ConfigureAwait(false);
			if (bytesRead <= 0)
			{
				break;
			}

			// The check runs after each read and before the write, so a cancelled upload stops
			// before sending the chunk it just read.
			if (this.CancellationToken.IsCancellationRequested)
			{
				throw new ObjectDisposedException("cancelled");
			}

			await stream.WriteAsync(buffer.AsMemory(0, bytesRead), this.CancellationToken)
						.ConfigureAwait(false);

			bytesSent += bytesRead;
			// Reports the running total rather than the chunk size: two full chunks report
			// 1048576, then 2097152.
			this.Progress?.Report(bytesSent);
		}
	}

	protected override bool TryComputeLength(out long length)
	{
		try
		{
			length = this.Content.Length;
			return true;
		}
		catch (NotSupportedException)
		{
			length = -1;
			return false;
		}
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		this.Content?.Dispose();
	}
}
