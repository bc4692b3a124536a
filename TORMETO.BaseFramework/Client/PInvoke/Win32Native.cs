/*
 * Exposes user32 and gdi32 calls under their Win32 names. Message, window and clipboard calls are
 * bound directly. RedrawWindow, GetWindowDC, ReleaseDC, CreateRectRgn and DeleteObject check
 * s_IsWindows and either call the private Native entry points or fall back to WinForms and GDI+.
 * GetWindowDC and ReleaseDC must be used in pairs: off Windows, the first stores a Graphics in
 * s_WindowGraphics keyed by its device context handle, and the second removes and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TORMETO.BaseFramework.PInvoke
{
	/// <summary>
	/// user32 / gdi32 の呼び出し。Windows 以外（Mono）では、ない入口を WinForms の同等の処理で代替します。
	/// </summary>
	public static class Win32Native
	{
		#region 定数・型

		/// <summary>WM_PAINT</summary>
		public const int WM_PAINT = 0x000F;
		/// <summary>WM_NCPAINT</summary>
		public const int WM_NCPAINT = 0x0085;
		/// <summary>EM_SETRECT</summary>
		public const uint EM_SETRECT = 0x00B3;
		/// <summary>RDW_INVALIDATE</summary>
		public const uint RDW_INVALIDATE = 0x0001;
		/// <summary>RDW_ERASE</summary>
		public const uint RDW_ERASE = 0x0004;
		/// <summary>RDW_FRAME</summary>
		public const uint RDW_FRAME = 0x0400;

		/// <summary>
		/// ウィンドウの矩形。
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			/// <summary>左</summary>
			public int left;
			/// <summary>上</summary>
			public int top;
			/// <summary>右</summary>
			public int right;
			/// <summary>下</summary>
			public int bottom;
		}

		/// <summary>
		/// クリップボードビューアのメッセージ。
		/// </summary>
		public enum Message
		{
			/// <summary>WM_DRAWCLIPBOARD</summary>
			WM_DRAWCLIPBOARD = 0x0308,
			/// <summary>WM_CHANGECBCHAIN</summary>
			WM_CHANGECBCHAIN = 0x030D,
		}

		/// <summary>
		/// ウィンドウメッセージ。
		/// </summary>
		public enum WindowMessages
		{
			/// <summary>WM_INITDIALOG</summary>
			WM_INITDIALOG = 0x0110,
		}

		/// <summary>
		/// コンボボックスのメッセージ。
		/// </summary>
		public enum WM : uint
		{
			/// <summary>CB_SHOWDROPDOWN</summary>
			CB_SHOWDROPDOWN = 0x014F,
		}

		/// <summary>
		/// GetWindowLong の項目。
		/// </summary>
		public enum WindowLongOptions
		{
			/// <summary>GWL_STYLE</summary>
			GWL_STYLE = -16,
		}

		/// <summary>
		/// ウィンドウスタイル。
		/// </summary>
		public enum WindowStyles : uint
		{
			/// <summary>WS_VISIBLE</summary>
			WS_VISIBLE = 0x10000000,
		}

		/// <summary>
		/// GetAncestor の種類。
		/// </summary>
		public enum GetAncestorFlags : uint
		{
			/// <summary>GA_PARENT</summary>
			GA_PARENT = 1,
			/// <summary>GA_ROOT</summary>
			GA_ROOT = 2,
			/// <summary>GA_ROOTOWNER</summary>
			GA_ROOTOWNER = 3,
		}

		/// <summary>
		/// RedrawWindow のフラグ。
		/// </summary>
		[Flags]
		public enum RedrawWindowFlags : uint
		{
			/// <summary>RDW_INVALIDATE</summary>
			Invalidate = RDW_INVALIDATE,
			/// <summary>RDW_ERASE</summary>
			Erase = RDW_ERASE,
			/// <summary>RDW_FRAME</summary>
			Frame = RDW_FRAME,
		}

		#endregion

		#region フィールド

		/// <summary>
		/// Decided once when the type loads; only Win32NT counts as Windows, and every other
		/// platform takes the fallback paths.
		/// </summary>
		private static readonly bool s_IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

		// Windows 以外で GetWindowDC が作った Graphics（ReleaseDC で解放）
		private static readonly Dictionary<IntPtr, Graphics> s_WindowGraphics = new Dictionary<IntPtr, Graphics>();

		#endregion

		#region メッセージ

		/// <summary>
		/// メッセージを送ります。
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// メッセージを送ります。
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// 矩形を渡すメッセージを送ります。
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref Rectangle lParam);

		#endregion

		#region 描画

		/// <summary>
		/// ウィンドウを再描画させます（Windows 以外では Control.Invalidate）。
		/// </summary>
		public static bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags)
		{
			// The native path passes the rectangle, region and flags through unchanged.
			if (s_IsWindows)
			{
				return NativeRedrawWindow(hWnd, lprcUpdate, hrgnUpdate, flags);
			}
			// The fallback ignores the rectangle, region and flags and invalidates the whole
			// control and its children. A handle that belongs to no WinForms control is skipped,
			// yet true is still returned.
			Control control = Control.FromHandle(hWnd);
			if (control != null)
			{
				control.Invalidate(true);
			}
			return true;
		}

		/// <summary>
		/// ウィンドウを再描画させます。
		/// </summary>
		public static bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RedrawWindowFlags flags)
		{
			// The enum members equal the RDW_ constants, so the cast keeps the same bits; for
			// example, Invalidate | Frame is 0x0401.
			return RedrawWindow(hWnd, lprcUpdate, hrgnUpdate, (uint)flags);
		}

		/// <summary>
		/// ウィンドウ全体（非クライアント領域を含む）のデバイスコンテキストを取得します。
		/// Windows 以外ではコントロールの Graphics のものを返します。
		/// </summary>
		public static IntPtr GetWindowDC(IntPtr hWnd)
		{
			// On either path, the returned handle must be given back to ReleaseDC with the same
			// window.
			if (s_IsWindows)
			{
				return NativeGetWindowDC(hWnd);
			}
			// Off Windows, the Graphics must stay alive until ReleaseHdc is called, so it is kept
			// in the dictionary under the returned handle.
			Graphics graphics = Graphics.FromHwnd(hWnd);
			IntPtr hdc = graphics.GetHdc();
			// The lock guards the shared dictionary against callers on different threads; a
			// repeated handle overwrites the older entry.
			lock (s_WindowGraphics)
			{
				s_WindowGraphics[hdc] = graphics;
			}
			return hdc;
		}

		/// <summary>
		/// GetWindowDC で取得したデバイスコンテキストを解放します。
		/// </summary>
		public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
		{
			if (s_IsWindows)
			{
				return NativeReleaseDC(hWnd, hDC);
			}
			Graphics graphics;
			lock (s_WindowGraphics)
			{
				// An unknown handle, including one already released, returns 0, meaning nothing
				// was released.
				if (!s_WindowGraphics.TryGetValue(hDC, out graphics))
				{
					return 0;
				}
				// Removing the entry first means a second ReleaseDC on the same handle finds
				// nothing and returns 0.
				s_WindowGraphics.Remove(hDC);
			}
			// Release and disposal happen outside the lock after the entry is removed, and the
			// return value 1 reports success as the native call does.
			graphics.ReleaseHdc(hDC);
			graphics.Dispose();
			return 1;
		}

		/// <summary>
		/// 矩形リージョンを作ります（Windows 以外では IntPtr.Zero = リージョンなし）。
		/// </summary>
		public static IntPtr CreateRectRgn(int left, int top, int right, int bottom)
		{
			// Off Windows no region is created, and IntPtr.Zero means none; the fallback
			// RedrawWindow ignores the region anyway.
			return s_IsWindows ? NativeCreateRectRgn(left, top, right, bottom) : IntPtr.Zero;
		}

		/// <summary>
		/// GDI オブジェクトを削除します。
		/// </summary>
		public static bool DeleteObject(IntPtr hObject)
		{
			// Returns true off Windows, because CreateRectRgn created nothing to delete there.
			return s_IsWindows ? NativeDeleteObject(hObject) : true;
		}

		#endregion

		#region ウィンドウ

		/// <summary>
		/// ウィンドウの画面上の矩形を取得します。
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

		/// <summary>
		/// ウィンドウの属性を取得します。
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		/// <summary>
		/// ウィンドウの属性を設定します。
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		/// <summary>
		/// 祖先ウィンドウを取得します。
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetAncestor(IntPtr hWnd, uint gaFlags);

		/// <summary>
		/// ウィンドウを移動します。
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

		/// <summary>
		/// クリップボードビューアのチェーンに加わります。
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);

		/// <summary>
		/// クリップボードビューアのチェーンから外れます。
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

		#endregion

		#region ネイティブ

		/// <summary>
		/// These private entry points keep the real Win32 names through EntryPoint. Platform invoke
		/// binds them on first call, so off Windows they are never loaded.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "RedrawWindow")]
		private static extern bool NativeRedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

		[DllImport("user32.dll", EntryPoint = "GetWindowDC")]
		private static extern IntPtr NativeGetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		private static extern int NativeReleaseDC(IntPtr hWnd, IntPtr hDC);

		/// <summary>
		/// Regions from the native CreateRectRgn are freed through DeleteObject.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "CreateRectRgn")]
		private static extern IntPtr NativeCreateRectRgn(int left, int top, int right, int bottom);

		[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
		private static extern bool NativeDeleteObject(IntPtr hObject);

		#endregion
	}
}
