using System.Text;

namespace System;

/// <summary>URL に関するヘルパー メソッドを格納するクラスです。</summary>
public static class Url
{
	/// <summary>指定された URL と相対パス群を結合します。</summary>
	/// <param name="url">絶対パスである URL。</param>
	/// <param name="relatives">相対パス群。</param>
	/// <returns>結合された URL。</returns>
	public static string Combine(string url, params string[] relatives)
	{
		// A null url starts from empty text; trailing slashes are removed so that no "//" appears
		// at the join.
		var sb = new StringBuilder(url?.TrimEnd('/') ?? "");
		foreach (var relative in relatives)
		{
			if (string.IsNullOrEmpty(relative))
				continue;
			// Only the outer slashes are trimmed, and inner slashes and query text are kept
			// unchanged.
			sb.Append($"/{relative.Trim('/')}");
		}
		return sb.ToString();
	}
}
