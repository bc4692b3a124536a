// Stand-in for the Vanara.PInvoke.WinHTTP package (WinHttp.dll): only WinHttpGetIEProxyConfigForCurrentUser and
// its structure, which 004 WindowsProxy.GetIEProxyConfig calls to read the current user's proxy settings.
using System.Runtime.InteropServices;
using Vanara.InteropServices;

namespace Vanara.PInvoke;

/// <summary>WinHttp.dll の関数です。</summary>
public static class WinHTTP
{
	/// <summary>現在のユーザーの Internet Explorer プロキシ構成を取得します。</summary>
	/// <param name="pProxyConfig">プロキシ構成を受け取る構造体。</param>
	/// <returns>成功時 true。</returns>
	[DllImport("winhttp.dll", SetLastError = true, ExactSpelling = true)]
	[return: MarshalAs(UnmanagedType.Bool)]
	public static extern bool WinHttpGetIEProxyConfigForCurrentUser(out WINHTTP_CURRENT_USER_IE_PROXY_CONFIG pProxyConfig);

	/// <summary>現在のユーザーの Internet Explorer プロキシ構成です。</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct WINHTTP_CURRENT_USER_IE_PROXY_CONFIG
	{
		/// <summary>自動検出が有効なら true。</summary>
		[MarshalAs(UnmanagedType.Bool)]
		public bool fAutoDetect;
		/// <summary>自動構成スクリプトの URL。</summary>
		public StrPtrUni lpszAutoConfigUrl;
		/// <summary>プロキシ サーバー。</summary>
		public StrPtrUni lpszProxy;
		/// <summary>プロキシをバイパスするホスト。</summary>
		public StrPtrUni lpszProxyBypass;
	}
}
