/*
 * Base form that can raise HelpRequested at the cursor position and resize its client height to
 * end just below BottomControl.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// アプリケーション画面の基本フォーム。
	/// </summary>
	public class ClientBase : Form, IClientProcess
	{
		#region プロパティ

		/// <summary>
		/// 画面の最下部に置くコントロール。サイズが変わると画面の高さを合わせます。
		/// </summary>
		public Control BottomControl { get; set; }

		#endregion

		#region メソッド

		/// <summary>
		/// ヘルプを要求します（HelpRequested を発生させます）。
		/// </summary>
		public virtual void PerformHelp()
		{
			// HelpEventArgs receives the current screen position of the cursor.
			this.OnHelpRequested(new HelpEventArgs(Cursor.Position));
		}

		/// <summary>
		/// 最下部コントロールの下端と余白に合わせて画面の高さを調整します。
		/// </summary>
		public virtual void AdjustSizeMargin()
		{
			if (this.BottomControl == null)
			{
				return;
			}
			// Example: a BottomControl.Bottom of 200, a bottom margin of 3 and a form bottom
			// padding of 6 give a client height of 209; the width is unchanged.
			int height = this.BottomControl.Bottom + this.BottomControl.Margin.Bottom + this.Padding.Bottom;
			this.ClientSize = new Size(this.ClientSize.Width, height);
		}

		#endregion
	}
}
