using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;

namespace TORMETO.Controls
{
	/// <summary>
	/// 標準動作を拡張したCheckedListBoxです。
	/// </summary>
	[ToolboxBitmap(typeof(CheckedListBox))]
	public class TormetoCheckedListBox : CheckedListBox
	{
		/// <summary>Enterキーによるフォーカス自動移動の設定値</summary>
		private bool m_AutoMoveFocus = true;

		/// <summary>CheckOnClick拡張動作設定値</summary>
		private CustomCheckOnClickMode m_CheckOnClickExtended;

		/// <summary>直前のマウスクリック時選択アイテムを保持する</summary>
		private int m_LastSelectedIndex = -1;

		/// <summary>選択変更前の選択アイテムを保持する</summary>
		private int m_PrevSelectedIndex = -1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// constructor
		/// </summary>
		public TormetoCheckedListBox()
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

		/// <summary>
		/// CheckOnClicへの拡張動作を指定する
		/// </summary>
		[Category("PCA動作"),
		Description("CheckOnClickの拡張動作を設定します。"),
		DefaultValue(typeof(CustomCheckOnClickMode), "Standard")]
		public CustomCheckOnClickMode CheckOnClickExtended
		{
			get
			{
				return m_CheckOnClickExtended;
			}
			set
			{
				if (m_CheckOnClickExtended != value)
				{
					m_CheckOnClickExtended = value;
				}
			}
		}

		#endregion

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
					// Only the Return bits are swapped for Tab and the Shift bit stays, so
					// Shift+Enter becomes Shift+Tab and moves focus backward. Enter with Ctrl or
					// Alt fails the exact match and passes through unchanged.
					keyData &= ~Keys.Return;
					keyData |= Keys.Tab;
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// 表示メンバーのプロパティ値が変更された場合の処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDisplayMemberChanged(EventArgs e)
		{
			base.OnDisplayMemberChanged(e);
		}

		/// <summary>
		/// クリックイベントを拡張する
		/// </summary>
		/// <param name="e">e</param>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);

			// With CheckOnClick on, the base control already toggles on click, so the extended
			// toggle runs only when it is off and a non-Standard mode is set.
			if (CheckOnClick || CheckOnClickExtended == CustomCheckOnClickMode.Standard)
			{
				//標準動作に準ずる場合は、処理しない
				return;
			}

			//マウスクリックイベントから、クリックされたアイテムを取得
			int itemIndex = this.IndexFromPoint(e.Location);
			// IndexFromPoint returns a negative index when no item is under the point; the upper
			// bound is checked as well.
			if (itemIndex < 0 || this.Items.Count - 1 < itemIndex)
			{
				//対個所外なら処理しない
				return;
			}
			// No toggle when the clicked index equals the selection held before the last
			// OnSelectedIndexChanged.
			if (m_PrevSelectedIndex == itemIndex)
			{
				//直前のマウスクリック時から選択位置が
				//変わっていいなければチェックしない
				return;
			}

			//チェックボックスをクリックしているかどうか
			if (this.IsHitCheckBox(e.X, itemIndex))
			{
				// 現在のチェック状態を反転
				this.SetItemChecked(itemIndex, !this.GetItemChecked(itemIndex));
			}
		}

		/// <summary>
		/// 選択アイテムのインデックス値の変更後処理
		/// </summary>
		/// <param name="e">e</param>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);

			m_PrevSelectedIndex = m_LastSelectedIndex;

			// Only the first selected index is kept. With nothing selected the field falls back to
			// -1, which never equals a clicked index.
			if (0 < this.SelectedIndices.Count)
			{
				//選択解除されていないなら
				//最後に選択したインデックスを保持する
				m_LastSelectedIndex = this.SelectedIndices[0];
				return;
			}

			//0未満は、未選択状態を指す
			m_LastSelectedIndex = -1;
		}

		/// <summary>
		/// チェックボックス部分がクリックされたかどうか判定する
		/// </summary>
		/// <param name="xPoint"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		private bool IsHitCheckBox(int xPoint, int index)
		{

			// 項目の領域を取得
			Rectangle rec = this.GetItemRectangle(index);
			Size glyphSize = Size.Empty;

			// This needs the window handle, and the Graphics is released at the end of the block.
			using (Graphics g = Graphics.FromHwnd(this.Handle))
			{
				// チェックボックスのサイズを取得
				glyphSize = CheckBoxRenderer.GetGlyphSize(g, CheckBoxState.UncheckedNormal);
			}

			//チェックボックスのX軸を基点として、チェックボックス幅内(+2はマージン位置用)であるか
			if (rec.X + 2 > xPoint ||
				xPoint > rec.X + glyphSize.Width + 2)
			{
				//クリック位置が、チェックボックス外なら
				return false;
			}

			// Reached only for x from rec.X + 2 to rec.X + glyph width + 2, both ends included.
			// With rec.X 0 and a 13 px glyph, x 2 to 15 hits. Y is not tested.
			return true;
		}

		/// <summary>
		/// フォーカスを持った場合に、選択している場合は番号を、それ以外は番号（薄灰色）を表示する
		/// </summary>
		/// <param name="e"></param>
		protected override void OnGotFocus(EventArgs e)
		{
			//アイテム数が0の場合は、番号を描画しない
			if (0 < this.Items.Count)
			{
				// Markers are drawn before the base raises GotFocus, and an empty list gets none.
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
			base.OnChangeUICues(e);

			//アイテム数が0の場合は、番号を描画しない
			if (0 < this.Items.Count)
			{
				GridRenderer.Draw(this);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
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
