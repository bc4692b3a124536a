/*
 * Moves a color dialog when it first initializes, either centering it on its root owner window or
 * placing it just under a chosen control. LocationTarget holds that control, and HookProc reads it
 * on WM_INITDIALOG to compute the position; every other message goes to the base hook unchanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using TORMETO.BaseFramework.PInvoke;


namespace TORMETO.Controls
{
	/// <summary>
	/// カラーダイアログ
	/// </summary>
	internal class TormetoColorDialog : System.Windows.Forms.ColorDialog
	{
        /// <summary>
        /// カラーダイアログの位置情報
        /// </summary>
        private Control m_LocationTarget;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TormetoColorDialog() : base()
		{
		}

        /// <summary>
        /// カラーダイアログの配置対象
        /// </summary>
        /// <remarks>
        /// nullの場合は、Owner（もし指定されている場合）に対して
        /// 中央となるように表示される
        /// </remarks>
        [
        System.ComponentModel.DefaultValue(typeof(Control), null)
        ]
        public Control LocationTarget
        {
            get
            {
                return this.m_LocationTarget;
            }
            set
            {
                // The field is only assigned when a different reference is given; nothing else
                // happens on set.
                if (this.m_LocationTarget != value)
                {
                    this.m_LocationTarget = value;
                }
            }
        }

		/// <summary>
		/// HookProc
		/// ダイアログプロシージャは行わず、独自のプロシージャを使用します。
		/// </summary>
		/// <param name="hWnd">WindowHandle</param>
		/// <param name="msg">メッセージ</param>
		/// <param name="wparam">wパラメータ</param>
		/// <param name="lparam">lパラメータ</param>
		/// <returns>処理結果</returns>
		protected override System.IntPtr HookProc(System.IntPtr hWnd, int msg, System.IntPtr wparam, System.IntPtr lparam)
		{
			// WM_INITDIALOGの場合は、ウインドウの位置を調整
			if (msg == (int)Win32Native.WindowMessages.WM_INITDIALOG)
			{
				// 元の処理をしてから位置を変更
				base.HookProc(hWnd, msg, wparam, lparam);

				// ダイアログのサイズを取得
				Win32Native.RECT dlgRect = new Win32Native.RECT();
				// GetWindowRect gives screen coordinates, so the size is right minus left and
				// bottom minus top, e.g. left 100 and right 500 give a width of 400.
				Win32Native.GetWindowRect(hWnd, ref dlgRect);
				Size dlgSize = new Size(dlgRect.right - dlgRect.left,
                                        dlgRect.bottom - dlgRect.top);

				// 表示準備前にWS_VISIBLEスタイルを削除
				Win32Native.SetWindowLong(hWnd, (int)Win32Native.WindowLongOptions.GWL_STYLE,
										  Win32Native.GetWindowLong(hWnd, (int)Win32Native.WindowLongOptions.GWL_STYLE) & ~(int)Win32Native.WindowStyles.WS_VISIBLE);

                // The dialog's new top-left corner in screen coordinates.
                Point parentPos;
                if (this.LocationTarget == null)
                {
                    // 親ウインドウを取得する。
                    System.IntPtr hwndParent = Win32Native.GetAncestor(hWnd, (uint)Win32Native.GetAncestorFlags.GA_ROOTOWNER);
                    Win32Native.RECT parentRect = new Win32Native.RECT();
                    // Centering example: with parent left 0 and right 1000 and dialog width 400, X
                    // is (0 + 1000 - 400) / 2 = 300.
                    Win32Native.GetWindowRect(hwndParent, ref parentRect);

                    // 親の中央を求める。
                    parentPos = new Point((parentRect.left + parentRect.right - dlgSize.Width) / 2,
                                          (parentRect.top + parentRect.bottom - dlgSize.Height) / 2);
                }
                else
                {
                    // 配置対象の位置を求める
                    var pos = this.LocationTarget.PointToScreen(this.LocationTarget.ClientRectangle.Location);
                    // X is the screen position of the target's client origin; Y adds the control's
                    // full Height, so the dialog sits below the target.
                    parentPos = new Point(pos.X,
                                          pos.Y + this.LocationTarget.Height);
                }

				// 求めた位置に表示
				Win32Native.MoveWindow(hWnd, parentPos.X, parentPos.Y, dlgSize.Width, dlgSize.Height, true);
				// The result of the earlier base call is not passed on; zero is returned once the
				// window has been moved.
				return System.IntPtr.Zero;
			}
			else
			{
				// 他のメッセージは通常処理
				return base.HookProc(hWnd, msg, wparam, lparam);
			}
		}
	}
}
