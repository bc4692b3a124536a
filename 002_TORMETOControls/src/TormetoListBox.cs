using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TORMETO.Controls
{
	/// <summary>
	/// PCA用に拡張したListBox
	/// </summary>
	[ToolboxBitmap(typeof(ListBox))]
    public class TormetoListBox : ListBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		/// <summary>Enterキーによるフォーカス自動移動の設定値</summary>
		private bool m_AutoMoveFocus = true;

		/// <summary>
		/// constructor
		/// </summary>
        public TormetoListBox()
            : base()
        {
			//デザイナ サポートに必要なメソッドです
			InitializeComponent();
		}

		#region "プロパティ"

		/// <summary>
		/// Enter キー入力時に、自動で次のコントロールにフォーカスを移動するかどうか
		/// </summary>
		[Category("PCA動作"), Description("リターンキーの入力により自動的にフォーカスを移動するかどうか"),
		DefaultValue(typeof(bool), "true")]
		public bool AutoMoveFocus
		{
			get
			{
				return m_AutoMoveFocus;
			}
			set
			{
				m_AutoMoveFocus = value;
			}
		}

		#endregion

		/// <summary>
		/// フォーカスを持った場合に、選択している場合は番号を、それ以外は番号（薄灰色）を表示する
		/// </summary>
		/// <param name="e"></param>
		protected override void OnGotFocus(EventArgs e)
		{
			//アイテム数が0の場合は、番号を描画しない
			if (0 < this.Items.Count)
			{
				// Drawn before base.OnGotFocus, so GotFocus handlers run after the markers.
				// Nothing is drawn for an empty list.
				GridRenderer.Draw(this);
			}

			base.OnGotFocus(e);
		}

		/// <summary>
		/// 移動キー押下操作などにより　、PopupWindow、FocusRectangle、KeyboardCueの表示状態が変化したときに呼び出される
		/// </summary>
		/// <param name="e"></param>
		protected override void OnChangeUICues(UICuesEventArgs e)
		{
			// Here the base runs first and the markers are drawn after it.
			base.OnChangeUICues(e);

			//アイテム数が0の場合は、番号を描画しない
			if (0 < this.Items.Count)
			{
				GridRenderer.Draw(this);
			}
		}

		#region ProcessDialogKey

		/// <summary>
		/// Processes a dialog key.
		/// </summary>
		/// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"/> values that represents the key to process.</param>
		/// <returns>
		/// true if the key was processed by the control; otherwise, false.
		/// </returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (AutoMoveFocus)
			{
				//Enter、Shift+Enter を Tab、Shift+Tab に置き換える
				if (keyData == Keys.Return || keyData == (Keys.Return | Keys.Shift))
				{
					// The Return bits are cleared and Tab is set with the modifiers kept, so Enter
					// acts as Tab and Shift+Enter as Shift+Tab. Any other modifier combination
					// fails the exact match and is processed unchanged.
					keyData &= ~Keys.Return;
					keyData |= Keys.Tab;
				}
			}
			return base.ProcessDialogKey(keyData);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
        {
			// components is disposed only when disposing is true; base.Dispose runs in both cases.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }

		/// <summary>
		/// デザイナ サポートに必要なメソッドです
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
    }
}
