/*
 * Wraps the IME input context of one window. The constructor acquires the context, GetResultString
 * and GetCompositionString read committed or in-progress text through ImmGetCompositionStringW,
 * and Dispose releases the context. When imm32 cannot be loaded, the context stays zero and every
 * read returns an empty string.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TORMETO.BaseFramework.PInvoke
{
	/// <summary>
	/// ウィンドウの入力コンテキスト（IME）から変換中・確定文字列を読みます。
	/// imm32 がない環境（Mono）では空文字列を返します。
	/// </summary>
	public sealed class Imm32Wrapper : IDisposable
	{
		#region 定数

		private const int GCS_COMPSTR = 0x0008;
		private const int GCS_RESULTSTR = 0x0800;

		#endregion

		#region フィールド

		private readonly IntPtr m_Handle;
		private IntPtr m_Context;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// ウィンドウの入力コンテキストを取得します。
		/// </summary>
		public Imm32Wrapper(IntPtr hwnd)
		{
			this.m_Handle = hwnd;
			try
			{
				this.m_Context = ImmGetContext(hwnd);
			}
			catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
			{
				this.m_Context = IntPtr.Zero;
			}
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 確定文字列を返します。
		/// </summary>
		public string GetResultString()
		{
			return this.GetString(GCS_RESULTSTR);
		}

		/// <summary>
		/// 変換中の文字列を返します。
		/// </summary>
		public string GetCompositionString()
		{
			return this.GetString(GCS_COMPSTR);
		}

		/// <summary>
		/// 入力コンテキストを解放します。
		/// </summary>
		public void Dispose()
		{
			if (this.m_Context != IntPtr.Zero)
			{
				ImmReleaseContext(this.m_Handle, this.m_Context);
				// Clearing the context makes a second Dispose do nothing and makes later reads
				// return an empty string.
				this.m_Context = IntPtr.Zero;
			}
		}

		private string GetString(int index)
		{
			if (this.m_Context == IntPtr.Zero)
			{
				return string.Empty;
			}
			// A null buffer with length 0 asks only for the needed size in bytes.
			int size = ImmGetCompositionString(this.m_Context, index, null, 0);
			if (size <= 0)
			{
				return string.Empty;
			}
			// The size counts bytes of UTF-16, so 6 bytes means 3 characters; one extra slot is
			// reserved.
			StringBuilder buffer = new StringBuilder(size / 2 + 1);
			ImmGetCompositionString(this.m_Context, index, buffer, size);
			string text = buffer.ToString();
			// Cuts off anything in the buffer past size/2 characters.
			return text.Length > size / 2 ? text.Substring(0, size / 2) : text;
		}

		[DllImport("imm32.dll")]
		private static extern IntPtr ImmGetContext(IntPtr hWnd);

		[DllImport("imm32.dll")]
		private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

		[DllImport("imm32.dll", CharSet = CharSet.Unicode, EntryPoint = "ImmGetCompositionStringW")]
		private static extern int ImmGetCompositionString(IntPtr hIMC, int dwIndex, StringBuilder lpBuf, int dwBufLen);

		#endregion
	}
}
