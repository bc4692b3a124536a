/*
 * Reads, writes and deletes files while holding them without sharing. A sharing violation from
 * another process causes a retry every 50 ms, until the timeout passes and TimeoutException is
 * thrown. The three retrying methods share one loop: the clock starts on entry and
 * InfiniteTimeSpan removes the limit. Only sharing-violation IOExceptions are retried, so any
 * other failure, such as a missing file, propagates at once.
 */
using System.Text;

namespace System.IO;

/// <summary>ファイルを排他的・原子的 (?) に操作する機能を格納するクラスです。</summary>
public static class AtomicFile
{
	/// <summary>ファイルが他のプロセスによって使用されているため、プロセスはそのファイルにアクセスできません。</summary>
	private const uint ERROR_SHARING_VIOLATION = 0x8007_0020;

	/// <summary>共有違反の際に再試行するまでの待機時間 (ミリ秒)。</summary>
	private const int SHARING_VIOLATION_INTERVAL = 50;

	/// <summary>指定されたファイルの内容を <see cref="byte"/> 配列として排他的に開きます。</summary>
	/// <param name="path">開くファイル。</param>
	/// <param name="timeout">待たされうる時間。</param>
	public static byte[] ReadBytes(string path, TimeSpan timeout)
	{
		var now = DateTime.Now;
		// A negative timeout other than InfiniteTimeSpan makes the condition false from the start,
		// so the method throws without trying.
		while (DateTime.Now - now <= timeout || timeout == System.Threading.Timeout.InfiniteTimeSpan)
		{
			try
			{
				using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
				using var memory = new MemoryStream();
				stream.CopyTo(memory);
				return memory.ToArray();
			}
			catch (IOException e) when (unchecked((int)ERROR_SHARING_VIOLATION) == e.HResult)
			{
				// The filter casts the constant unchecked to int because it exceeds int.MaxValue,
				// while Exception.HResult is an int.
				Threading.Thread.Sleep(SHARING_VIOLATION_INTERVAL);
			}
		}
		throw new TimeoutException($"'{path}' の排他オープンがタイムアウトしました。");
	}

	/// <summary>指定されたファイルの内容を string として排他的に開きます。</summary>
	/// <param name="path">開くファイル。</param>
	/// <param name="timeout">待たされうる時間。</param>
	/// <param name="encoding">読み込みに使用する文字エンコーディング。</param>
	public static string ReadText(string path, TimeSpan timeout, Encoding encoding = null)
		=> (encoding ?? Encoding.UTF8).GetString(ReadBytes(path, timeout));

	/// <summary>指定されたファイルに <see cref="byte"/> 配列を排他的に書き込み、最終書き込み日時を返します。ディレクトリが存在しなければ作成します。</summary>
	public static DateTime WriteBytes(string path, byte[] data, TimeSpan timeout)
	{
		if (string.IsNullOrEmpty(path))
			throw new ArgumentNullException(nameof(path));
		if (data is null)
			throw new ArgumentNullException(nameof(data));

		var dir = Path.GetDirectoryName(path);
		// A bare file name has no directory part, so nothing is created for it. Directory creation
		// runs once, outside the retry loop.
		if (!string.IsNullOrEmpty(dir))
			Directory.CreateDirectory(dir);

		var now = DateTime.Now;
		while (DateTime.Now - now <= timeout || timeout == System.Threading.Timeout.InfiniteTimeSpan)
		{
			try
			{
				// FileMode.Create truncates an existing file. The using block closes the stream
				// before LastWriteTime is read, so the returned time covers the finished write.
				using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
					stream.Write(data, 0, data.Length);
				return new FileInfo(path).LastWriteTime;
			}
			catch (IOException e) when (unchecked((int)ERROR_SHARING_VIOLATION) == e.HResult)
			{
				Threading.Thread.Sleep(SHARING_VIOLATION_INTERVAL);
			}
		}
		throw new TimeoutException($"'{path}' の排他オープンがタイムアウトしました。");
	}

	/// <summary>指定されたファイルに文字列を排他的に書き込み、最終書き込み日時を返します。</summary>
	public static DateTime WriteText(string path, string value, TimeSpan timeout, Encoding encoding = null)
		=> WriteBytes(path, (encoding ?? Encoding.UTF8).GetBytes(value ?? string.Empty), timeout);

	/// <summary>指定されたファイルを排他的に削除します。</summary>
	/// <param name="path">削除するファイル。</param>
	/// <param name="timeout">待たされうる時間。</param>
	public static void DeleteFile(string path, TimeSpan timeout)
	{
		if (string.IsNullOrEmpty(path))
			throw new ArgumentNullException(nameof(path));

		var now = DateTime.Now;
		while (DateTime.Now - now <= timeout || timeout == System.Threading.Timeout.InfiniteTimeSpan)
		{
			try
			{
				// This handle shares only deletion, so it fails with a sharing violation while
				// another process holds the file without delete sharing. It still lets File.Delete
				// on the same path proceed.
				using var stream = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.Delete);
				File.Delete(path);
				return;
			}
			catch (IOException e) when (unchecked((int)ERROR_SHARING_VIOLATION) == e.HResult)
			{
				Threading.Thread.Sleep(SHARING_VIOLATION_INTERVAL);
			}
		}
		throw new TimeoutException($"'{path}' の排他オープンがタイムアウトしました。");
	}

	/// <summary>指定されたファイルの最終書き込み日時を返します。ファイルがなければ null。</summary>
	public static DateTime? GetFileLastWriteTime(string path)
	{
		try
		{
			// Any exception, such as one from an invalid path, yields null just as a missing file
			// does.
			return File.Exists(path) ? new FileInfo(path).LastWriteTime : default(DateTime?);
		}
		catch (Exception)
		{
			return default(DateTime?);
		}
	}
}
