// Stand-in for the Vanara.PInvoke.Mpr package (Mpr.dll, Windows networking): only WNetGetConnection, which
// 003 PathExtensions.ExtractMappedDrivePath calls to resolve a mapped network drive.
using System.Runtime.InteropServices;
using System.Text;

namespace Vanara.PInvoke;

/// <summary>Mpr.dll の関数です。</summary>
public static class Mpr
{
	/// <summary>ローカル デバイス名に関連付けられたネットワーク リソースの名前を取得します。</summary>
	/// <param name="lpLocalName">ローカル デバイス名 (例: "Z:")。</param>
	/// <param name="lpRemoteName">リモート名を受け取るバッファー。</param>
	/// <param name="lpnLength">バッファーの文字数。不足時は必要な文字数が返ります。</param>
	/// <returns>成功時 <see cref="Win32Error.NO_ERROR"/>。</returns>
	[DllImport("mpr.dll", CharSet = CharSet.Unicode, EntryPoint = "WNetGetConnectionW")]
	public static extern Win32Error WNetGetConnection(string lpLocalName, StringBuilder lpRemoteName, ref uint lpnLength);
}
