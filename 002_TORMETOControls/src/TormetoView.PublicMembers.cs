/*
 * Holds the public surface of a grid-style view control: appearance and behaviour properties,
 * events, cell value access, row removal and row insertion, scrolling helpers and the conversions
 * between client pixels and column/row positions. Most property setters store a backing field and
 * then either Invalidate or call UpdateLayout, and only when the value actually changes. Cell
 * values go through separate data managers for the body rows, the single header row, the single
 * footer row and a pending insert row. Insert mode starts with BeginInsertRow, which creates
 * m_InsertRowManager and sets m_InsertRowIndex, and ends with CommitInsertRow or
 * RollbackInsertRow; the insert-cell accessors throw outside that window. Layout-dependent members
 * return empty results until m_SizeUnit exists.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.ComponentModel;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.PInvoke;

namespace TORMETO.Controls {
	/// <summary>
	/// PCA表示コントールです。
	/// </summary>
	/// <remarks>
	/// 固定カラムの数を設定するには<see cref="TormetoView.FixBeginColumnCount"/> プロパティか<see cref="TormetoView.FixEndColumnCount"/> プロパティを使用してください。<br/>
	/// また、固定カラムの範囲外にスクロールバーを移動させる場合は、
	/// <see cref="TormetoView.VScrollBar"/> プロパティまたは<see cref="TormetoView.HScrollBar"/> プロパティを使用して <c>Value</c> プロパティを設定してください。<br/>
	/// </remarks>
	[ToolboxBitmap(typeof(DataGrid)),
	DefaultProperty("DataRowCount"),
	DefaultEvent("DemandCellData")]
	public partial class TormetoView : UserControl {

		/// <summary>
		/// コントローラがアクティブなときの入力選択矩形の境界線色を取得、設定します。
		/// </summary>
		[Category("PCA表示")]
		[Description("コントロールがアクティブなときの入力選択矩形の境界線の色")]
		[DefaultValue(typeof(Color), "Blue")]
		public Color ActiveInputBorderColor {
			get { return this.m_InputBorderColor; }
			set {
				// Nothing happens when the same colour is assigned again.
				if(this.m_InputBorderColor != value) {
					this.m_InputBorderColor = value;
					// The repaint is skipped when InputFrameMode is off; the new colour is still
					// stored.
					if(this.InputFrameMode) {
						this.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// コントローラがアクティブではないときの入力選択矩形の境界線色を取得、設定します。
		/// </summary>
		[Category("PCA表示")]
		[Description("コントロールがアクティブではないときの入力選択矩形の境界線の色")]
		[DefaultValue(typeof(Color), "Blue")]
		public Color DeactiveInputBorderColor {
			get { return this.m_DeactiveInputBorderColor; }
			set {
				if(this.m_DeactiveInputBorderColor != value) {
					this.m_DeactiveInputBorderColor = value;
					// As with the active colour, the repaint happens only in InputFrameMode.
					if(this.InputFrameMode) {
						this.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// 固定カラムの幅をスプリッタによって変更できるかどうかを取得、設定します。
		/// </summary>
		[Category("PCA動作")]
		[Description("固定カラムの幅をスプリッタによって変更できるかどうかを指定します。")]
		[DefaultValue(false)]
		public bool SplitterEnabled {
			get { return this.m_SplitterEnabled; }
			set {
				if(this.m_SplitterEnabled != value) {
					this.m_SplitterEnabled = value;
					// UpdateLayout is called instead of a plain Invalidate, so the scroll bars are
					// rebuilt and OnResize runs as well as the repaint.
					this.UpdateLayout();
				}
			}
		}

		/// <summary>
		/// 無効(Enabled=false)な領域に対する表示スタイルを取得、設定します。
		/// </summary>
		[Category("PCA表示")]
		[Description("無効な領域に対する表示スタイルを指定します。")]
		[DefaultValue(DisabledViewStyle.Default)]
		public DisabledViewStyle DisabledViewStyle {
			get { return this.m_DisabledViewStyle; }
			set {
				if(this.m_DisabledViewStyle != value) {
					this.m_DisabledViewStyle = value;
					// A style change needs only a repaint; no layout is recalculated.
					this.Invalidate();
				}
			}
		}

		
		/// <summary>
		/// ユーザーがPcaViewの任意の場所を右クリックしたときに表示されるショートカット メニューを取得または設定します。
		/// </summary>
		/// <remarks>
		/// このプロパティは触らず TormetoView の ContextMenuStrip プロパティを使ってください
		/// 正常に処理を行うために メニュー表示時 継承元のContextMenuStripは NULLに設定しています
		/// </remarks>
		[DefaultValue("")]
		[Browsable(false)]
		public new ContextMenu ContextMenu {
			get {
				// The getter reports base.ContextMenu, so it reflects whatever menu is currently
				// installed on the base control, which can differ from the last value assigned
				// here.
				return base.ContextMenu;
			}
			set {
				// The value is kept in m_ContextMenu so that ResetContextMenu can put it back
				// after the header menu has temporarily replaced the base menu.
				this.m_ContextMenu = value;
				base.ContextMenu = this.m_ContextMenu;
			}
		}

		/// <summary>
		/// ユーザーがビューのヘッダー部分を右クリックしたときに表示されるショートカット メニューを取得または設定します。
		/// </summary>
		[DefaultValue("null")]
		[Browsable(false)]
		public ContextMenu HeadContextMenu {
			get {
				return this.m_HeadContextMenu;
			}
			set {
				this.m_HeadContextMenu = value;

				// ヘッダー用メニューの Collapse イベントで、コンテキストメニュー設定をデオルトに戻します。
				if(this.m_HeadContextMenu != null) {
					// When the header menu collapses, ResetContextMenu reinstalls both saved base
					// menus.
					this.m_HeadContextMenu.Collapse += delegate {
						this.ResetContextMenu();
					};
				}
			}
		}

		/// <summary>
		/// 右クリックメニューを通常のコンテキストメニューに戻します。
		/// ヘッダー用のコンテキストメニュー設定後に引数無しのShowContextMenuが呼ばれた時のための処置です。
		/// </summary>
		private void ResetContextMenu() {
			// Both the menu and the strip are restored from the fields that the ContextMenu and
			// ContextMenuStrip setters fill, so whichever one was displaced comes back.
			base.ContextMenu = this.m_ContextMenu;
			base.ContextMenuStrip = this.m_ContextMenuStrip;
		}

		/// <summary>
		/// ユーザーがPcaViewの任意の場所を右クリックしたときに表示される
		///	<see cref="ContextMenuStrip"/>を取得または設定します。
		/// </summary>
		[DefaultValue(null)]
		[Category("PCA動作")]
		public new ContextMenuStrip ContextMenuStrip {
			get {
				return base.ContextMenuStrip;
			}
			set {
				// The strip is saved in m_ContextMenuStrip for the same restore path used by
				// ResetContextMenu.
				this.m_ContextMenuStrip = value;
				base.ContextMenuStrip = this.m_ContextMenuStrip;
			}
		}

		/// <summary>
		/// ユーザーがビューのヘッダー部分を右クリックしたときに表示されるショートカット メニューを取得または設定します。
		/// </summary>
		[Category("PCA動作")]
		[DefaultValue(null)]
		[Description("ユーザーがビューのヘッダー部分を右クリックしたときに表示されるショートカット メニューです。")]
		public ContextMenuStrip HeadContextMenuStrip {
			get {
				return this.m_HeadContextMenuStrip;
			}
			set {
				this.m_HeadContextMenuStrip = value;

				// ヘッダー用メニューの Closed イベントで、コンテキストメニュー設定をデオルトに戻します。
				if(this.m_HeadContextMenuStrip != null) {
					// When the header strip closes, the saved menus are reinstalled on the base
					// control.
					this.m_HeadContextMenuStrip.Closed += delegate {
						this.ResetContextMenu();
					};
				}
			}
		}

		/// <summary>
		/// セルの値がnullの時にロック文字列を表示するかどうかを取得、設定します。
		/// </summary>
		[Category("PCA表示")]
		[DefaultValue(false)]
		[Description("セルの値がnullの時にロック文字列を表示するかどうかを取得、設定します。")]
		public bool LockedForNull {
			get { return this.m_LockedForNull; }
			set { 
				if(this.m_LockedForNull != value) {
					this.m_LockedForNull = value;
					// Only a repaint is needed when the null-lock display is switched.
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// 日付セルの値が null または IntDate.Empty の場合にチェックボックスを描画するかどうかです。
		/// </summary>
		/// <remarks>
		/// true に設定した場合、日付セルが DateEditMode（Flat）のスタイルでのみチェックボックスが表示されます。
		/// </remarks>
		[Category("PCA表示")]
		[Description("日付セルの値が null または IntDate.Empty の場合にチェックボックスを描画するかどうかです。")]
		[DefaultValue(typeof(bool), "false")]
		public bool EmptyDateCheckVisible {
			get {
				return this.m_EmptyDateCheckVisible;
			}
			set {
				if(this.m_EmptyDateCheckVisible != value) {
					this.m_EmptyDateCheckVisible = value;
					// This switch goes through UpdateLayout instead of a plain repaint.
					this.UpdateLayout();
				}
			}
		}

		/// <summary>
		/// 9シリーズと同じキー動作にするかどうかを取得または設定します。
		/// 方向キーを押した時に、Ctrlを同時に押したかどうかで、選択領域を変更するかボディをスクロールするかを切り換えます。
		/// </summary>
		[Category("PCA動作")]
		[Description("9シリーズと同じキー動作にするかどうかを取得または設定します。方向キーを押した時に、Ctrlを同時に押したかどうかで、選択領域を変更するかボディをスクロールするかを切り換えます")]
		[DefaultValue(typeof(bool), "false")]
		public bool UseCompatibleKeyMoving {
			get {
				return this.m_UseCompatibleKeyMoving;
			}
			set {
				// The flag is only stored; no repaint or layout happens here.
				if(this.m_UseCompatibleKeyMoving != value) {
					this.m_UseCompatibleKeyMoving = value;
				}
			}
		}

		/// <summary>
		/// スプリッター操作でリサイズ対象となるカラムのインデックスを取得、設定します。
		/// </summary>		
		[Category("PCA動作")]
		[Description("スプリッター操作でリサイズ対象となるカラムのインデックスを設定します。")]
		[DefaultValue(typeof(int), "-1")]
		public int SplitterResizeColumnIndex {
			get { return this.m_SplitterResizeColumnIndex; }
			// The index is stored as given, with no range check and no redraw; the declared
			// default is -1.
			set { this.m_SplitterResizeColumnIndex = value; }
		}

		// Key動作用
		protected bool IsKeyRepeating { get; set; }
		protected Keys RepeatKey { get; set; }
		
		/// <summary>
		/// クリックしたカラムの左端を表示するように自動でスクロールする動作を抑止するかどうかを取得、設定します。
		/// （true: クリックしてもスクロールしない）
		/// </summary>
		/// <remarks>
		/// 明細表カラムの右端がクライアント領域の途中にあるレイアウト時に想定しない動作を防止したい場合に使用します。例：条件表レイアウトなど
		/// </remarks>
		[Category("PCA動作")]
		[Description("クリックしたカラムの左端を表示するようにスクロールするPcaViewの既定の動作を抑止します。")]
		[DefaultValue(typeof(bool), "false")]
		public bool DisableClickEnsureColumnVisible { get; set; }
		#region イベント

		/// <summary>
		/// セルの値を要求するときに通知業されるイベントです。
		/// </summary>
		[Category("TORMETO"), Description("セルの値を要求するときに通知されるイベントです。")]
		public event DemandCellDataEventHandler DemandCellData;

		/// <summary>
		/// セルがクリックされたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("セルがクリックされたことを通知するイベントです。")]
		public event CellEventHandler ClickCell;

		/// <summary>
		/// セルが右クリックされたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("セルが右クリックされたことを通知するイベントです。")]
		public event CellEventHandler RightClickCell;

		/// <summary>
		/// セルがダブルクリックされたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("セルがダブルクリックされたことを通知するイベントです。")]
		public event CellEventHandler DoubleClickCell;

		/// <summary>
		/// 描画を開始するカラムインデックスが変更されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("描画を開始するカラムインデックスが変更されたことを通知するイベントです。")]
		public event EventHandler ViewColumnStartChanged;

		/// <summary>
		/// ボディの描画を開始する行インデックスが変更されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("ボディの描画を開始する行インデックスが変更されたことを通知するイベントです。")]
		public event EventHandler ViewRowStartChanged;

		/// <summary>
		/// 入力領域カラムの位置が変更されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("入力領域カラムの位置が変更されたことを通知するイベントです。")]
		public event EventHandler InputFrameChanged;

		/// <summary>
		/// 選択領域カラムの位置が変更されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("選択領域カラムの位置が変更されたことを通知するイベントです。")]
		public event EventHandler SelectedAreaChanged;

		/// <summary>
		/// 行データの挿入モードに入ったことを通知するイベントです。 
		/// </summary>
		[Category("TORMETO"), Description("行データの挿入モードに入ったことを通知するイベントです。")]
		public event EventHandler BeganInsertingRow;

		/// <summary>
		/// 行データの挿入モードが確定したことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("行データの挿入モードが確定したことを通知するイベントです。")]
		public event EventHandler CommittedInsertingRow;

		/// <summary>
		/// 行データの挿入モードがロールバック(キャンセル)したことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("行データの挿入モードがロールバック(キャンセル)したことを通知するイベントです。")]
		public event EventHandler RollbackedInsertingRow;
		
		/// <summary>
		/// 行データが削除されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("行データが削除されたことを通知するイベントです。")]
		public event RowEventHandler RemovedRow;
		
		/// <summary>
		/// チップヘルプが表示される直前に発生します。
		/// </summary>
		[Category("TORMETO"), Description("チップヘルプが表示される直前に発生します。")]
		public event EventHandler<TipHelpEventArgs> PopupTipHelp;

		/// <summary>
		/// マウスボタンがビューの行に対してクリックされたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("マウスボタンがビューの行に対してクリックされたことを通知するイベントです。")]
		public event EventHandler<ViewRectEventArgs> MouseDownBodyRow;

		/// <summary>
		/// マウスポインタがビューの行に対して変更されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("マウスポインタがビューの行に対して変更されたことを通知するイベントです。")]
		public event EventHandler<ViewRectEventArgs> MouseChangeBodyRow;

		/// <summary>
		/// マウスボタンがビューの行に対して離されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("マウスボタンがビューの行に対して離されたことを通知するイベントです。")]
		public event EventHandler<ViewRectEventArgs> MouseUpBodyRow;

		/// <summary>
		/// マウスボタンがビューの列ヘッダーに対してクリックされたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("マウスボタンがビューの列ヘッダーに対してクリックされたことを通知するイベントです。")]
		public event EventHandler<ViewRectEventArgs> MouseDownHeadColumn;

		/// <summary>
		/// マウスポインタがビューの列ヘッダーに対して変更されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("マウスポインタがビューの列ヘッダーに対して変更されたことを通知するイベントです。")]
		public event EventHandler<ViewRectEventArgs> MouseChangeHeadColumn;

		/// <summary>
		/// マウスボタンがビューの列ヘッダーに対して離されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("マウスボタンがビューの列ヘッダーに対して離されたことを通知するイベントです。")]
		public event EventHandler<ViewRectEventArgs> MouseUpHeadColumn;

		/// <summary>
		/// カラム幅、セル幅をユーザーがリサイズしたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO"), Description("カラム幅、セル幅をユーザーがリサイズしたことを通知するイベントです。")]
		public event EventHandler<ColumnUserResizedEventArgs> ColumnUserResized;

		/// <summary>
		/// スプリッタの移動中に発行されるキャンセル可能なイベントです。
		/// </summary>
		[Category("TORMETO"), Description("スプリッタの移動中に発行されるキャンセル可能なイベントです。")]
		public event EventHandler<ViewSplitterEventArgs> SplitterMoving;		

		/// <summary>
		/// 指定したセル矩形を画面座標で取得します。
		/// </summary>
		/// <param name="c">ビューに相対する座標系となる基準コントロール。</param>
		/// <param name="rowIndex">対象となる行インデックス。</param>
		/// <param name="cellName">セル名。</param>
		/// <returns>画面のクライアント座標系での対象セル矩形</returns>
		/// <remarks>
		/// TormetoControl.dll の <c>ControlExtender.GetCellRectangle</c> メソッドの代わりに本メソッドを使用します。
		/// 引数で渡す基準コントロールは、通常、対象ビューの親コントロールとなります。
		/// <para>
		/// 例）TormetoControl上のPcaViewの親コントロールはPcaControlで、取得した矩形が、TormetoControl上座標系となる場合。
		/// tormetoView1.GetCellRectangle(this, 2, "FIELD_NAME")
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">対象のコントロールが指定されません。</exception>
		/// <exception cref="ArgumentOutOfRangeException">行インデックスが範囲を超えています。</exception>
		/// <exception cref="ArgumentException">セル名が指定されません。</exception>
		public Rectangle GetCellRectangle(Control c, int rowIndex, string cellName) {
			// Only a negative row index is rejected here; no upper bound is checked.
			if(c == null) {
				throw new ArgumentNullException("c", "対象のコントロールがありません。");
			}
			if(rowIndex < 0) {
				throw new ArgumentOutOfRangeException("rowIndex", "行インデックスが範囲外です。");
			}
			if(String.IsNullOrEmpty(cellName)) {
				throw new ArgumentException("セル名がありません。");
			}

			// The cell name is first resolved to the index of its owning column, and the cell's
			// rectangle is then taken relative to that column.
			int colideintex = this.BodyColumns.CellToColumnIndex(cellName);
			Rectangle rect = this.BodyColumns[colideintex].Cells.GetCellRectangle(cellName);

			// X is the cell's left edge in view coordinates: the summed widths of the columns
			// before it, plus the cell's offset inside its column, minus the horizontal scroll
			// offset for scrolling columns. For example, columns before it totalling 300, a cell offset of 20 and a
			// scroll offset of 120 give X = 200.
			int cellX = this.BodyColumns.CalcResizingWidth(0, colideintex) + rect.X;
			// Columns in the last FixEndColumnCount positions are drawn in the right-hand fixed
			// strip. Example: with 10 columns and FixEndColumnCount 2, a cell in column 9 with 910
			// before it in the full layout, columns 0 to 7 totalling 800 and a strip Left of 500
			// ends at 910 - 800 + 500 = 610.
			if(colideintex >= this.BodyColumns.Count - this.FixEndColumnCount) {
				cellX += this.ViewClientFixEndColumnRectangle.Left - this.BodyColumns.CalcResizingWidth(0, this.BodyColumns.Count - this.FixEndColumnCount);
			} else if(colideintex >= this.FixBeginColumnCount) {
				cellX -= this.ColumnDrawStartX;
			}
			// Y is the header height, plus one BodyHeight per row below the first visible row,
			// plus the cell's offset in the row. Example: HeadHeight 24, BodyHeight 20, rowIndex
			// 5, ViewRowStart 2 and rect.Y 0 give 24 + 60 = 84. Rows above ViewRowStart give a
			// negative Y, which is not clipped.
			int cellY = this.HeadHeight + this.BodyHeight * (rowIndex - this.ViewRowStart) + rect.Y;
			Point p = new Point(cellX, cellY);
			// The point goes to screen coordinates and is then made relative to the screen origin
			// of c. For example, a view point (84, 84) on a view at screen (100, 200), with c at
			// screen (90, 150), becomes (94, 134).
			Point screenPoint = this.PointToScreen(p);
			Point basePoint = c.PointToScreen(Point.Empty);
			return new Rectangle(new Point(screenPoint.X - basePoint.X, screenPoint.Y - basePoint.Y), rect.Size);
		}

		#endregion

		#region メソッド

		#region 公開メソッド

		#region セルの値の参照

		/// <summary>
		/// 本体データビューの指定したセルに入っている値を取得します。
		/// </summary>
		/// <param name="rowIndex">行のインデックス。</param>
		/// <param name="cellName">セル名。</param>
		/// <returns>
		/// 値が未設定の場合 null。
		/// <para>
		/// 列が Date 型の時
		/// int 型の 20090909 形式で 値が 20090909 であれば returndata = 20090909。<br/>
		/// Time 型の時には必ず文字列型で帰ります。
		/// 値が 45 分 31 秒であれば returndata = "00:45:31"<br/>
		/// </para>
		/// </returns>
		/// <seealso cref="SetCellValue"/>
		/// <seealso cref="GetHeadCellValue"/>
		/// <seealso cref="GetFootCellValue"/>
		/// <seealso cref="GetInsertCellValue"/>
		public virtual object GetCellValue(int rowIndex, string cellName) {
			// With no data manager the getter returns null instead of throwing.
			if(this.m_DataManager == null) {
				return null;
			}
			return this.m_DataManager.GetCellValue(rowIndex, cellName);
		}

		/// <summary>
		/// ヘッダービューの指定したセルに入っている値を取得します。
		/// </summary>
		/// <param name="cellName">セル名。</param>
		/// <returns>値が未設定の場合 null。</returns>
		/// <seealso cref="SetHeadCellValue"/>
		/// <seealso cref="GetCellValue"/>
		/// <seealso cref="GetFootCellValue"/>
		/// <seealso cref="GetInsertCellValue"/>
		public object GetHeadCellValue(string cellName) {
			if(this.m_HeadManager == null) {
				return null;
			}
			// The header and footer managers hold a single row, so row 0 is always used.
			return this.m_HeadManager.GetCellValue(0, cellName);
		}

		/// <summary>
		/// フッタービューの指定したセルに入っている値を取得します。
		/// </summary>
		/// <param name="cellName">セル名。</param>
		/// <returns>値が未設定の場合 null。</returns>
		/// <seealso cref="SetFootCellValue"/>
		/// <seealso cref="GetCellValue"/>
		/// <seealso cref="GetHeadCellValue"/>
		/// <seealso cref="GetInsertCellValue"/>
		public object GetFootCellValue(string cellName) {
			if(this.m_FootManager == null) {
				return null;
			}
			return this.m_FootManager.GetCellValue(0, cellName);
		}

		/// <summary>
		/// 行の挿入中に挿入用のデータビューの指定したセルに入っている値を取得します。
		/// </summary>
		/// <param name="cellName">セル名。</param>
		/// <returns>値が未設定の場合 null。</returns>
		/// <exception cref="TormetoException">行データの挿入中ではありません。</exception>
		/// <seealso cref="SetInsertCellValue"/>
		/// <seealso cref="GetCellValue"/>
		/// <seealso cref="GetHeadCellValue"/>
		/// <seealso cref="GetFootCellValue"/>
		public virtual object GetInsertCellValue(string cellName) {
			// Outside insert mode this throws instead of returning null, unlike the other getters.
			if(!this.IsInsertingRow) {
				throw new TormetoException("行データの挿入中ではありません。");
			}
			return this.m_InsertRowManager.GetCellValue(0, cellName);
		}

		#region 整形後文字列の取得

		/// <summary>
		/// ユーザーに入力された値を、入力値形式に従って整形した値を取得します。
		/// </summary>
		/// <remarks>
		/// 表示する整形後の文字列を取得します。<br/>
		/// セルの Type に EditModeCell を継承したセルを指定した場合、指定した行のその行のデータを参照して文字列を書式化します。<br/>
		/// セルの値がロックされている場合にはロック表示用文字列が返されます。
		/// </remarks>
		/// <param name="rowIndex">対象とする行のインデックス。</param>
		/// <param name="cellName">対象とするセル名。</param>
		/// <returns>整形した値。</returns>
		/// <exception cref="TormetoException">指定した行が無効です。</exception>
		public virtual string GetFormatCellString(int rowIndex, string cellName) {
			// A disabled control or a missing data manager gives an empty string before the index
			// is validated, so a bad index is not reported in that state.
			if(!this.Enabled || this.m_DataManager == null) {
				return String.Empty;
			}
			// The bound is DataRowCount, so the extra insert-row position is never accepted, and
			// insert mode is rejected outright on the next check.
			if(rowIndex < 0 || this.DataRowCount <= rowIndex) {
				throw new TormetoException(String.Format("指定した行インデックス {0} は無効です。", rowIndex));
			}
			if(this.IsInsertingRow) {
				throw new TormetoException("行データの挿入中はこのメソッドを使用することはできません。");
			}

            // An unknown cell name is reported as a TormetoException.
            TormetoCell cell = this.BodyColumns.GetCell(cellName);
            if(cell == null) {
                throw new TormetoException(String.Format("指定したセル名 {0} は存在しません。", cellName));
            }
            TormetoCellStyle userCellStyle = cell.CellStyle;

            // テキストならフィックス文字列を返す
            if(cell.Type == CellType.Text) {
                // Text cells return their fixed style text whatever the row data is.
                return userCellStyle.FixText;
            }

            // カラムがロック中だったらロック駅字列を書式化して返す
            if(rowIndex >= 0) {
                TormetoRow rowObject = this.Rows[rowIndex];
                if(rowObject != null) {
                    TormetoColumn columnObject = cell.ParentColumn;
                    if(columnObject != null) {
                        // The cell's own Locked flag is checked first, and the row's final lock
                        // state for this column and cell only when the cell itself is not locked.
                        bool locked = cell.Locked;
                        if(!locked) {
                            locked = rowObject.GetFinalLocked(columnObject.Name, cell.Name);
                        }
                        if(locked) {
                            // The lock display is the first character of LockText repeated five
                            // times. For example, "#-" gives "#####", and an empty LockText falls
                            // back to "*****".
                            string lockstr = userCellStyle.LockText;
                            if(string.IsNullOrEmpty(lockstr)) {
                                lockstr = "*";
                            }
                            return new string(lockstr[0], 5);
                        }
                    }
                }
            }

            // 通常セルの文字列を作成(EditModeCellのみ)
            string resuest = this.m_DataManager.GetFormatCellString(rowIndex, cell, userCellStyle, true);

            // When the cell is not drawn as text, booleans and images are replaced with
            // placeholder strings instead of the formatted value.
            if(!this.IsTextDraw(cell)) { // テキスト描画ではない場合は置き換え記号で置き換える
                if(cell.Type == CellType.Boolean) {
                    // A Boolean value is used directly and anything else is parsed from ToString.
                    // "True" gives ○, while null or an unparsable value such as "1" gives ×.
                    object cellValue = this.m_DataManager.GetCellValue(rowIndex, cell.Name);
                    bool boolvalue = false;
                    if(cellValue != null) {
                        if(cellValue is Boolean) {
                            boolvalue = (Boolean)cellValue;
                        }
                        else {
                            bool parsedValue;
                            if(Boolean.TryParse(cellValue.ToString(), out parsedValue)) {
                                boolvalue = parsedValue;
                            }
                        }
                    }
                    resuest = (boolvalue) ? "○" : "×";
                }
                else if(cell.Type == CellType.Image) {
                    resuest = "(イメージ)";
                }
            }
            // A null formatting result becomes an empty string.
            return resuest ?? String.Empty;
        }

        #endregion

        /// <summary>
        /// 本体データビューの指定したセルに対して値を設定します。
        /// </summary>
        /// <param name="rowIndex">行のインデックス。</param>
		/// <param name="cellName">セル名。</param>
		/// <param name="cellValue">設定する値。</param>
		/// <exception cref="TormetoException">指定した行データが存在しない、列インデックスが不正な場合。</exception>
		/// <seealso cref="GetCellValue"/>
		/// <seealso cref="SetHeadCellValue"/>
		/// <seealso cref="SetFootCellValue"/>
		/// <seealso cref="SetInsertCellValue"/>
		public virtual void SetCellValue(int rowIndex, string cellName, object cellValue) {
			// With no data manager the call is silently ignored.
			if(this.m_DataManager == null) {
				return;
			}

			this.m_DataManager.SetCellValue(rowIndex, cellName, cellValue);

			// 挿入中の場合、挿入行の次の行と見なす
			if(this.IsInsertingRow) {
				if(this.InsertRowIndex <= rowIndex) {
					rowIndex++;
				}
			}

			// セルに関連する部分だけを 更新対象
			this.RedrawRow(rowIndex);
		}

		/// <summary>
		/// ヘッダービューの指定したセルに値を設定します。
		/// </summary>
		/// <param name="cellName">セル名。</param>
		/// <param name="cellValue">設定する値。</param>
		/// <exception cref="TormetoException">指定したセル名が存在しない場合。</exception>
		/// <seealso cref="GetHeadCellValue"/>
		/// <seealso cref="SetCellValue"/>
		/// <seealso cref="SetFootCellValue"/>
		/// <seealso cref="SetInsertCellValue"/>
		public virtual void SetHeadCellValue(string cellName, object cellValue) {
			if(this.m_HeadManager == null) {
				return;
			}
			this.m_HeadManager.SetCellValue(0, cellName, cellValue);
			// The whole header band is invalidated, not just the one cell.
			this.InvalidateHelper(this.ViewHeadRectangle);
		}

		/// <summary>
		/// フッタービューの指定したセルに値を設定します。
		/// </summary>
		/// <param name="cellName">セル名。</param>
		/// <param name="cellValue">設定する値。</param>
		/// <exception cref="TormetoException">指定したセル名が存在しない場合。</exception>
		/// <seealso cref="GetFootCellValue"/>
		/// <seealso cref="SetCellValue"/>
		/// <seealso cref="SetHeadCellValue"/>
		/// <seealso cref="SetInsertCellValue"/>
		public virtual void SetFootCellValue(string cellName, object cellValue) {
			if(this.m_FootManager == null) {
				return;
			}
			this.m_FootManager.SetCellValue(0, cellName, cellValue);
			this.InvalidateHelper(this.ViewFootRectangle);
		}

		/// <summary>
		/// 挿入用データビューの指定したセルに対して値を設定します。
		/// </summary>
		/// <param name="cellName">セル名。</param>
		/// <param name="cellValue">設定する値。</param>
		/// <exception cref="TormetoException">行データの挿入中ではありません。</exception>
		/// <seealso cref="GetInsertCellValue"/>
		/// <seealso cref="SetCellValue"/>
		/// <seealso cref="SetHeadCellValue"/>
		/// <seealso cref="SetFootCellValue"/>
		public virtual void SetInsertCellValue(string cellName, object cellValue) {
			if(!this.IsInsertingRow) {
				throw new TormetoException("行データの挿入中ではありません。");
			}
			this.m_InsertRowManager.SetCellValue(0, cellName, cellValue);
			// The insert row is redrawn at its display index, which is InsertRowIndex.
			this.RedrawRow(this.InsertRowIndex);
		}

		/// <summary>
		/// 本体、ヘッダー、フッターに存在するすべてのデータを消去します。
		/// </summary>
		/// <remarks>
		/// 挿入行(洋行挿入中も含む)、カラム、セルスタイル情報などの値以外の情報は削除されません。
		/// </remarks>
		public virtual void ClearCellValues() {
			// All three managers are used without a null check, so this requires them to exist;
			// the insert-row manager is left untouched.
			this.m_DataManager.Clear();
			this.m_HeadManager.Clear();
			this.m_FootManager.Clear();

			// The input frame and the column selections are cleared along with the values.
			if(this.InputFrameMode) {
				this.InputColumns.Clear();
			}
			if(this.SelectColumnsMode) {
				this.SelectedColumns.Clear();
				this.SelectedRegion.Clear();
			}
			// The whole client area, excluding visible scroll bars, is repainted.
			this.InvalidateHelper(this.ViewClientRectangle);
		}
		#endregion

		#region 列挿入モード
		/// <summary>
		/// 指定した行を削除します。
		/// </summary>
		/// <remarks>
		/// この処理ではデータの削除とビューの更新のみを行います。<br/>
		/// サーバー系の処理は呼び出し元で行ってください。
		/// </remarks>
		/// <param name="rowIndex">行インデックス。</param>
		public virtual void RemoveRow(int rowIndex) {
			// Removal is refused during insert mode, and the index is checked against real data
			// rows only.
			if(this.IsInsertingRow) {
				throw new TormetoArgumentException("行挿入状態のため、行を削除することができません。");
			}
			if(0 > rowIndex || this.DataRowCount <= rowIndex) {
				throw new TormetoArgumentException("指定可能な行インデックスの範囲外です。");
			}
			// The value row and the matching Rows entry are both removed, so the data manager and
			// Rows stay aligned index by index.
			this.m_DataManager.RemoveDataRow(rowIndex);
			this.Rows.Remove(rowIndex);			
			this.UpdateLayout();

			// The event is raised after the layout update and carries the index that was removed.
			if(this.RemovedRow != null) {
				this.RemovedRow(this, new RowEventArgs(rowIndex));
			}
		}

		/// <summary>
		/// 指定した行インデックスに、挿入済みのイメージで表示されるマウスフォーカスを表示します。
		/// 編集コントロールのフォーカスの移動とともに行数が変更されることを防ぐため、離散のインデックスを
		/// このメソッドを使用して動的に設定可能な行インデックスの最大値を広げることができます。
		/// </summary>
		/// <param name="rowIndex">行挿入状態にする行インデックス</param>
		/// <exception cref="TormetoArgumentException">
		/// 行挿入中である場合。
		/// 引数に指定した行インデックスの値が範囲外を指している場合。
		/// </exception>
		public virtual void BeginInsertRow(int rowIndex) {
			// The core step validates the index and sets up the insert state before the selection
			// and the input frame are adjusted.
			this.BeginInsertRowCore(rowIndex);
			if(this.SelectColumnsMode) {
				this.SelectedColumns.Clear();
				this.SelectedRegion.Clear();
			}
			if(this.InputFrameMode) {
				if(this.SelectRowMode) {
					// In row-select mode the input frame goes to column 0 of the insert position.
					this.InputFrame = new Point(0, rowIndex);
				} else {											
					bool isedittingcell = false;
					// Otherwise the columns are scanned for an edit-mode cell, and only when one
					// exists is the frame moved to the column of the first input control for that
					// row; if there is none, the frame is left where it was.
					for(int col = 0; col < this.BodyColumns.Count; col++) {
						if(this.GetEditModeCellFromColumn(col)) {
							isedittingcell = true;
							break;
						}
					}
					if(isedittingcell) {
						this.InputFrame = new Point(this.BodyColumns.CellToColumnIndex(this.BodyColumns.FirstInputControl(this.Rows[rowIndex])), rowIndex);
					}
				}
			}
		}

		/// <summary>
		/// 指定した行インデックスに、挿入済みのイメージで表示されるマウスフォーカスを表示します。
		/// この処理では、挿入用のマウスフォーカスを表示するためのフラグの設定のみを行います。
		/// </summary>
		/// <param name="rowIndex">行挿入状態にする位置の行インデックス。</param>
		protected void BeginInsertRowCore(int rowIndex) {
			// The upper bound counts the extra insert position. For example, with 5 data rows and
			// LastRowInsertMode, indexes 0 to 5 are accepted.
			if(0 > rowIndex || this.VScrollableDataRowCount <= rowIndex) {
				throw new TormetoArgumentException("指定可能な行インデックスの範囲外です。");
			}
			if(this.IsInsertingRow) {
				throw new TormetoArgumentException("既に行挿入状態のため、新しく行を挿入することができません。");
			}

			// A fresh ViewDataSet is built for each insert, with the body's input-cell schema, so
			// values from an earlier insert do not carry over.
			this.m_InsertRowManager = new ViewDataSet(this);
			this.m_InsertRowManager.InitializeColumnSchema(this.m_BodyColumns.GetInputCellNames());
			this.m_InsertRowIndex = rowIndex;

			this.UpdateLayout(); // スクロールバーの更新 (スクロール情報が変わるため必要)

			// The event is raised only after the insert state and the layout are in place.
			if(this.BeganInsertingRow != null) {
				this.BeganInsertingRow(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// 行データの挿入で表示されているマウスフォーカスを標準の表示に戻します。
		/// </summary>
		public virtual void CommitInsertRow() {
			if(!this.IsInsertingRow) {
				return; // 挿入モードではないので、何もしないで終わる
			}

			// The insert values are copied into the data manager before InsertRowIndex is reset.
			// Rows gets a null entry at the same index to keep it aligned, and a null row is
			// treated as focusable in CanFocusInputRow and CanFocusColumnCore.
			this.m_DataManager.InsertDataRow(this.InsertRowIndex, this.m_InsertRowManager);
			this.Rows.Insert(this.InsertRowIndex, null);
			// Clearing these fields ends insert mode; m_InsertRowIndex goes back to -1.
			this.m_InsertRowManager = null;
			this.m_InsertRowIndex = -1;
			this.m_InsertRow = null;

			this.UpdateLayout(); // スクロールバーの更新 (スクロール情報が変わるため必要)

			if(this.CommittedInsertingRow != null) {
				this.CommittedInsertingRow(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// 行データの挿入中の状態を元に戻します。
		/// </summary>
		public virtual void RollbackInsertRow() {
			if(!this.IsInsertingRow) {
				return; // 挿入モードではないので、何もしないで終わる
			}

			// Rollback discards the pending values without touching the data manager or Rows.
			this.m_InsertRowManager = null;
			this.m_InsertRowIndex = -1;
			this.m_InsertRow = null;

			this.UpdateLayout(); // スクロールバーの更新 (スクロール情報が変わるため必要)

			if(this.RollbackedInsertingRow != null) {
				this.RollbackedInsertingRow(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// RollbackInsertRow() をオーバーライドした場合で、
		/// 行挿入が変更され場合でも、RollbackInsertRow() を呼び出す処理に入るタイミングを知らせるための拡張ポイント
		/// です。
		/// </summary>
		protected virtual void RollbackInsertRowHelper() {
			// This calls the virtual RollbackInsertRow, so any override runs through this path.
			this.RollbackInsertRow();
		}
		#endregion

		#region ビュー情報更新処理

		/// <summary>
		/// ビューを含めたあらゆる情報を現在の状態に更新します。
		/// </summary>
		/// <remarks>
		/// <para>
		/// 列に追加した入力コントロールを本体データビュー描画時に使用する場合に、入力コントロールに対し
		/// 新しく表示したい値を値参照イベントに設定させます。
		/// このメソッドを呼び出した時に入力コントロールから値参照イベントを発行がなされるため、
		/// ビュー描画時に新しい参照値を表示する事ができるようになります。
		/// </para>
		/// <para>
		/// このメソッドを呼んでも入力値のデータが消えることがない条件は以下の通りです。
		/// <list type="bullet">
		///   <item><description>同一のインデックスから文字列のコントロールが開く（「コードを入力してください。」→ 商品コード ・空白のコントロール→ 品名テキストボックスなど）。</description></item>
		///   <item><description>数値のコントロールから数値のコントロール、文字列のコントロールから文字列のコントロールに変更する（50が入った数量値のセル→ 50のかずちがセルに変わる、文字列入力を付け替える）場合。</description></item>
		/// </list>
		/// これ以外のコントロールの付け替えを行う場合には、ビューを更新を行う前に必ずデータクリアを行ってください。<br/>
		/// 設定を間違えるとデータが確定する際に不正なデータが確定されてしまう場合があるので、ご注意ください。
		/// </para>
		/// </remarks>
		public void UpdateView() {
			// The data schemas are rebuilt from the input-cell names that the body, header and
			// footer columns currently hold.
			string[] body = this.m_BodyColumns.GetInputCellNames();
			string[] head = this.m_HeadColumns.GetInputCellNames();
			string[] foot = this.m_FootColumns.GetInputCellNames();
			this.m_DataManager.InitializeColumnSchema(body);
			this.m_HeadManager.InitializeColumnSchema(head);
			this.m_FootManager.InitializeColumnSchema(foot);

			// Layout is recalculated before the first visible column is updated.
			this.UpdateLayout();
			this.UpdateViewColumnStart();

			// The first call only marks the view as initialized and returns, so selections are not
			// cleared and no extra Invalidate is issued beyond the one in UpdateLayout.
			if(!this.m_Initialized) {
				this.m_Initialized = true;
				return;
			}
			// On later calls any existing input-frame or column selection is dropped before the
			// repaint.
			if(this.InputFrameMode && this.InputColumns.IsSelected) {
				this.InputColumns.Clear();
			}
			if(this.SelectColumnsMode) {
				if(this.SelectedColumns.IsSelected) {					
					this.SelectedColumns.Clear();
				}
				this.SelectedRegion.Clear();
			}
			this.Invalidate();
		}

		/// <summary>
		/// Performs the same schema rebuild and layout as UpdateView, but leaves the view column
		/// start, the initialization flag and the selections alone.
		/// </summary>
		public void RefreshCellValues() {
			string[] body = this.m_BodyColumns.GetInputCellNames();
			string[] head = this.m_HeadColumns.GetInputCellNames();
			string[] foot = this.m_FootColumns.GetInputCellNames();
			this.m_DataManager.InitializeColumnSchema(body);
			this.m_HeadManager.InitializeColumnSchema(head);
			this.m_FootManager.InitializeColumnSchema(foot);

			this.UpdateLayout();
		}
		
		/// <summary>
		/// ビューを含めたあらゆる情報を現在の状態に更新するためのレイアウトの再計算を行います。
		/// <br/>このメソッドは変更されたビューの描画情報を更新し<see cref="OnResize"/> を発行した後に
		/// <see cref="Invalidate()"/> メソッドを呼びます。
		/// </summary>
		public virtual void UpdateLayout() {
			// Does nothing until m_SizeUnit exists. After that it rebuilds the scroll bars, raises
			// OnResize with empty arguments, and then invalidates.
			if(this.m_SizeUnit == null) {
				return;
			}
			this.InitializeScrollBars();
			this.OnResize(EventArgs.Empty);
			this.Invalidate();
		}
		#endregion

		#region 再描画イベント抑止処理

		/// <summary>
		/// TormetoViewのWM_PAINTメッセージを抑止します。再度描画するには
		/// <see cref="ResumePaint"/>メソッドを呼び出してください。
		/// </summary>
		public void SuspendPaint() {
			// The flag set here is what IsSuspnedPaint reports.
			this.m_SuspendPaint = true;
			this.SendSetRedrawMessage(true);
		}

		/// <summary>
		/// WM_PAINTメッセージが発行された場合に有効になるようにPcaViewを設定します。
		/// </summary>
		/// <param name="redraw">
		/// TormetoViewのWM_PAINTメッセージが無効化(<see cref="SuspendPaint"/>)されていた場合に、再描残ックを行う場合はtrue。
		/// 再描画処理を行わない場合はfalse。
		/// </param>
		public void ResumePaint(bool redraw) {
			// Resume runs in the reverse order of SuspendPaint: the message is sent first, then
			// the flag is cleared, and the repaint comes only on request.
			this.SendSetRedrawMessage(false);
			this.m_SuspendPaint = false;
			if(redraw) {
				this.Invalidate();
			}
		}

        /// <summary>
        /// メッセージを送信し再描画の抑止解除状態を指定します。
        /// </summary>
        /// <param name="suspend">
        /// このビューの再描画処理の必要有無を指定します。
        /// 抑止状態にするためには true。標準の再描画を行う場合は false。
        /// </param>
        protected void SendSetRedrawMessage(bool suspend) {
        }


		#endregion

		#region ビューのスクロールの制御処理
		/// <summary>
		/// 指定した方向に指定した方式で動作するようにビューを縦方向にスクロールします。
		/// </summary>
		/// <param name="increment">
		/// スクロールする方向を指定する値。
		///	<br/>
		///  true:  下方向に増加する形 (表示コントロール上では下方向へ移動) <br/>
		///  false: 上方向に減少する形 (表示コントロール上では上方向へ移動)
		///	</param>
		///	<param name="type">ビューを下、上にスクロールさせる単位の指定。</param>
		/// <seealso cref="ChangeVScroll"/>
		/// <seealso cref="ScrollHorizontal"/>
		public void ScrollVertical(bool increment, ScrollChangeType type) {
			// ChangeVScroll works out the target position from the direction and the scroll type;
			// only a non-negative result is written to the bar.
			int changedValue = this.ChangeVScroll(increment, type);
			if(0 <= changedValue) {
				// 変更値が 負数値の場合は、変更結果を有効にしない
				this.VScrollBar.Value = changedValue;
			}
		}

		/// <summary>
		///  指定した方向に指定した方式で動作するようにビューを横方向にスクロールします。
		/// </summary>
		/// <param name="increment">
		/// スクロールする方向を指定する値。
		///	<br/>
		///  true:  下方向に増加する形 (表示コントロール上では下方向へ移動) <br/>
		///  false: 上方向に減少する形 (表示コントロール上では上方向へ移動)
		///	</param>
		/// <seealso cref="ChangeHScroll"/>
		/// <seealso cref="ScrollVertical"/>
		public void ScrollHorizontal(bool increment) {
			// ChangeHScroll works out the target position from the direction alone.
			int changedValue = this.ChangeHScroll(increment);
			if(0 <= changedValue) {
				// 変更値が 負数値の場合は、変更結果を有効にしない
				this.HScrollBar.Value = changedValue;
			}
		}

		/// <summary>
		/// 本体ビューの指定したカラムを強制的に表示するようにビューをスクロールします。
		/// </summary>
		/// <param name="columnPosition">表示するカラムの座標。</param>
		/// <exception cref="TormetoArgumentException">指定可能なカラムインデックスの範囲外です</exception>
		public void EnsureColumnVisible(Point columnPosition) {

			// The handle check comes before argument validation, so bad arguments are not reported
			// while no handle exists.
			if(!this.IsHandleCreated) {
				return; // ハンドルが作られていないときは何もしない
			}

			if(0 > columnPosition.X || this.BodyColumns.Count <= columnPosition.X) {
				throw new TormetoArgumentException("指定可能なカラムインデックスの範囲外です。");
			}
			// The row bound includes the insert position, so that position can be scrolled into
			// view.
			if(0 > columnPosition.Y || this.VScrollableDataRowCount <= columnPosition.Y) {
				throw new TormetoArgumentException("指定可能な行インデックスの範囲外です。");
			}

			this.EnsureColumnVisibleCore(columnPosition);
		}

		#endregion

		#region TormetoViewUserControl系互換メソッド
		internal bool CanFocusInputRow(int rowIndex, int columnIndex) {

			// A null entry in Rows means the row has no per-row state and is treated as focusable.
			TormetoRow row = Rows[rowIndex];
			if(row == null) {
				return true;
			}

			// A disabled row is never focusable; in row-select mode any enabled row is, and
			// otherwise at least one enabled cell in the column is required.
			if(row.Enabled) {
				if(this.SelectRowMode) {
					return true;
				}
				return this.CanFocusColumnCore(columnIndex, rowIndex);
			}
			return false;
		}

		internal bool CanFocusInputColumn(int rowIndex, int columnIndex) {

			// カラム自体がない場合は無効ということで false
			if(this.BodyColumns[columnIndex] == null) {
				// A missing column can never take focus.
				return false;
			}

			// 列を選択モードの場合は有効行数だけ行をチェックする
			if(this.SelectColumnMode == false) {

				// チェックする行が null の場合でも、セルの状態としては
				// カラムのデフォルトの値でコントロールが有効かは判断できるので、
				// CanFocusColumnCore にて、カラムがフォーカスをセットできるか確認
				if(this.CanFocusColumnCore(columnIndex, rowIndex)) {
					return true;
				}
				return false;
			}

			// The loop checks each row up to VScrollableDataRowCount. With zero rows it returns
			// false.
			for(int i = 0; i < this.VScrollableDataRowCount; i++) {
				// CanFocusColumnCore が true になる処理が1つでもあれば true を返す
				if(this.CanFocusColumnCore(columnIndex, i)) {
					// In column-select mode the first row where the column can take focus is
					// enough.
					return true;
				}
			}

			return false;
		}

		private bool CanFocusColumnCore(int columnindex, int rowIndex) {

			// A column is focusable in a row when any of its cells is finally enabled for that
			// row. A null row counts as focusable, and a column with no cells does not.
			TormetoColumn columnObject = this.BodyColumns[columnindex];
			if(columnObject == null) {
				return false;
			}
			TormetoRow rowObject = this.Rows[rowIndex];
			if(rowObject == null) {
				return true;
			}

			foreach(TormetoCell cell in columnObject.Cells) {
				if(rowObject.GetFinalEnabled(columnObject.Name, cell.Name)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 本体の固定ではないカラム数と圧縮可能なカラムがない場合にのみ、
		/// 本体の幅と行数に応じてビューの縦横の大きさを変更します。
		/// </summary>
		/// <param name="width">幅を調整するかどうかを指定。</param>
		/// <param name="height">高さを調整するかどうかを指定。</param>
		public void AdjustSize(bool width, bool height) {
			if(width) {
				// The width is adjusted only when no body column can resize; it becomes the total
				// column width plus the vertical bar width when that bar is visible.
				bool resizable = false;
				foreach(TormetoColumn column in this.BodyColumns) {
					if(column.CanResize) {
						resizable = true;
						break;
					}
				}
				if(!resizable) {
					Width = this.BodyColumns.Width;
					if(this.VScrollBar.Visible) {
						Width += this.VScrollBar.Width;
					}
				}
			}
			// The height is adjusted only when BodyRowCount is positive. Example: HeadHeight 24,
			// BodyHeight 20, 10 rows and FootHeight 20 give 244, plus the horizontal bar height
			// when that bar is visible.
			if(height && 0 < this.BodyRowCount) {
				Height = this.HeadHeight + (this.BodyHeight * this.BodyRowCount) + this.FootHeight;
				if(this.HScrollBar.Visible) {
					Height += this.HScrollBar.Height;
				}
			}
		}

		/// <summary>
		/// 選択モードを切り換えます。
		/// </summary>
		/// <remarks>
		/// 選択モードを変更したくない場合には、引数とは反対の行列選択モードを選択してください。
		/// </remarks>
		/// <param name="rowSelect">true:行選択モード、false:列選択モード</param>
		public virtual void SwitchSelectMode(bool rowSelect) {
			// Nothing changes unless a frame mode is on and one of the row or column select modes
			// is active.
			if(!(this.InputFrameMode || this.SelectColumnsMode)) {
				return; // 枠表示が無効な時はモード切り換えができない
			}
			if(!(this.SelectRowMode || this.SelectColumnMode)) {
				return; // 選択モードに対応する枠表示が無効な時はモード切り換えができない
			}
			// Asking for the mode that is already active returns without clearing anything.
			if((this.SelectRowMode & rowSelect) || (this.SelectColumnMode && !rowSelect)) {
				return; // 行表示モードが既に行表示モードの場合は何もする必要はないので、切り換え処理を呼び出さない。
			}
			// モードの切り換え
			if(rowSelect) {
				this.SelectRowMode = true;
			} else {
				this.SelectColumnMode = true;
			}
			// After a switch, the input frame, column selection and multi-selection regions are
			// cleared for each mode that is on.
			if(this.InputFrameMode) {
				this.InputColumns.Clear();
			}
			if(this.SelectColumnsMode) {
				this.SelectedColumns.Clear();
			}
			if(this.MultiSelectMode) {
				this.SelectedRegion.Clear();
			}
		}		

		#endregion

		#region BeginUpdate・EndUpdate 互換用メソッド
		public void BeginUpdate() {
			if(!this.IsHandleCreated) {
				return; // ハンドルが作られていないときは何もしない
			}

			// WM_SETREDRAW with wParam 0 turns redrawing off. There is no nesting count, so a
			// single EndUpdate turns it back on after any number of BeginUpdate calls.
			Win32Native.SendMessage(this.Handle, 0x000B, IntPtr.Zero, IntPtr.Zero); // WM_SETREDRAW
		}

		public void EndUpdate(bool redraw) {
			if(!this.IsHandleCreated) {
				return; // ハンドルが作られていないときは何もしない
			}
			// wParam 1 turns redrawing back on, and Invalidate(true) also repaints the child
			// controls.
			Win32Native.SendMessage(this.Handle, 0x000B, new IntPtr(1), IntPtr.Zero); // WM_SETREDRAW
			if(redraw) {
				this.Invalidate(true);
			}
		}
		#endregion

		#endregion

		#region 非公開メソッド

		#region ビュー開始
		#region プロパティ
		internal ControlSizeUnit SizeUnit {
			// Layout rectangles return empty while this is null.
			get { return this.m_SizeUnit; }
		}

		protected Rectangle ViewHeadRectangle {
			get {
				if(this.SizeUnit == null) {
					return new Rectangle();
				}
				// The header band spans the client width, minus the vertical bar when it is
				// visible, and is HeadHeight tall at the top.
				Rectangle client = this.ClientRectangle;
				if(this.VScrollBar.Visible) {
					client.Width -= this.VScrollBar.Width;
				}
				client.Height = this.HeadHeight;
				return client;
			}
		}

		protected Rectangle ViewBodyRectangle {
			get {
				if(this.SizeUnit == null) {
					return new Rectangle();
				}
				Rectangle client = this.ClientRectangle;
				client.Y = this.HeadHeight;
				// The width is also reduced when the bar is forced visible or its height is less
				// than the full data-row height, so the body leaves room for the bar.
				if(this.VScrollBar.Visible || this.VScrollAlwaysVisible || this.VScrollBar.Height < this.CalcDataRowHeight()) {
					client.Width -= this.VScrollBar.Width;
				}
				if(this.HScrollBar.Visible) {
					client.Height -= this.HeadHeight + this.FootHeight + this.HScrollBar.Height;
				} else {
					client.Height -= this.HeadHeight + this.FootHeight;
				}
				// 高さをボディの高さで割って端数が出る場合は切り捨てる
				client.Height -= client.Height % this.BodyHeight;
				if(0 < this.BodyRowCount) {
					int bh = this.BodyHeight * this.BodyRowCount;
					if(bh < client.Height) {
						client.Height = bh;
					}
				}
				return client;
			}
		}

		protected Rectangle ViewFootRectangle {
			get {
				if(this.SizeUnit == null) {
					return new Rectangle();
				}
				Rectangle client = this.ClientRectangle;
				// The footer sits directly under the body rectangle, so when the body is capped
				// the footer follows the last row instead of the control's bottom edge.
				client.Y = this.ViewBodyRectangle.Bottom;
				if(this.VScrollBar.Visible) {
					client.Width -= this.VScrollBar.Width;
				}
				client.Height = this.FootHeight;
				return client;
			}
		}

		/// <summary>
		/// カラムの描画時の開始位置Xを取得します。
		/// </summary>
		protected int ColumnDrawStartX {
			get {
				int x = 0;
				// With smooth scrolling the offset is the raw HScrollBar.Value in pixels.
				// Otherwise it is the width of the scrolling columns before ViewColumnStart; for
				// example, with FixBeginColumnCount 2 and ViewColumnStart 5, it is the width of
				// columns 2 to 4.
				if(this.m_SmoothHScroll) {
					x = this.HScrollBar.Value;
				} else {
					x = this.BodyColumns.CalcResizingWidth(this.FixBeginColumnCount, this.ViewColumnStart);
				}
				return x;
			}
		}

		protected Rectangle ViewClientRectangle {
			get {
				// The client area excludes whichever scroll bars are visible.
				Rectangle client = this.ClientRectangle;
				if(this.VScrollBar.Visible) {
					client.Width -= this.VScrollBar.Width;
				}
				if(this.HScrollBar.Visible) {
					client.Height -= this.HScrollBar.Height;
				}
				return client;
			}
		}

		protected Rectangle ViewClientHScrollableRectangle {
			get {
				Rectangle hsrc = this.ViewClientRectangle;
				// The scrollable strip lies between the two fixed strips. Example: a client width
				// of 600 with fixed widths of 150 and 100 gives X 150 and width 350.
				hsrc.Width -= this.FixBeginColumnWidth + this.FixEndColumnWidth;
				hsrc.Offset(this.FixBeginColumnWidth, 0);
				return hsrc;
			}
		}

		protected Rectangle ViewClientFixBeginColumnRectangle {
			get {
				Rectangle client = this.ViewClientRectangle;
				client.Width = this.FixBeginColumnWidth;
				return client;
			}
		}

		protected Rectangle ViewClientFixEndColumnRectangle {
			get {
				Rectangle client = this.ViewClientRectangle;
				// The trailing fixed strip is aligned to the right edge of the client area.
				int x = client.Width - this.FixEndColumnWidth;
				client.Width = this.FixEndColumnWidth;
				client.Offset(x, 0);
				return client;
			}
		}

		protected int FixBeginColumnWidth {
			get { return this.BodyColumns.CalcFixBeginWidth(this.FixBeginColumnCount); }
		}

		protected int FixEndColumnWidth {
			get { return this.BodyColumns.CalcFixEndWidth(this.FixEndColumnCount); }
		}

		/// <summary>
		/// 縦方向のスクロールバーが取得可能な行数（データ行数＋インサート行数）を取得します
		/// </summary>
		internal int VScrollableDataRowCount {
			get {
				int rowCount = 0;
				// At most one extra row is counted, even when LastRowInsertMode and an active
				// insert occur together. For example, 10 data rows during an insert give 11.
				if(this.LastRowInsertMode) {
					rowCount++;
				} else if(this.IsInsertingRow) {
					rowCount++;
				}

				return this.DataRowCount + rowCount;
			}
		}

		protected SelectColumns SelectedColumns {
			get { return this.m_SelectedColumns; }
		}

		protected List<SelectColumns> SelectedRegion {
			get { return this.m_SelectedRegion; }
		}

		protected SelectColumns InputColumns {
			get { return this.m_InputColumns; }
		}

		protected bool IsSuspnedPaint {
			get { return this.m_SuspendPaint; }
		}
		#endregion

		#region メソッド
		/// <summary>
		/// 画面のクライアント座標系から、本体データビュー上の行座標系へ変換します。
		/// </summary>
		/// <param name="xPos">X 座標位置</param>
		/// <param name="yPos">Y 座標位置</param>
		/// <param name="startDrag">
		/// ドラッグ操作が始まっている場合に true。
		/// (true：データが存在しない場所を -1, -1 とする / false: Grid上からはみ出した場合には最大値を返す)
		/// </param>
		/// <returns>行座標系上の座標</returns>
		protected Point PointToColumn(int xPos, int yPos, bool startDrag) {
			// The point is first moved into layout coordinates, and the column and row indexes are
			// then read from it.
			Point point = this.ViewPointToLogical(xPos, yPos);
			int x = this.BodyColumns.PointToColumnIndex(point);
			int y = this.BodyColumns.PointToRowIndex(point);

			// ドラッグ中は表示範囲外の行を無効とする
			if(startDrag) {
				// During a drag, rows outside the visible range become -1 and the column is not
				// clamped.
				if(y < this.ViewRowStart || this.ViewRowStart + this.ViewRowCount <= y) {
					y = -1;
				}
			}
			else {
				// 範囲外の場合は最小値、最大値に丸める
				if(point.X < 0) {
					// Without a drag, negative coordinates clamp to index 0 and indexes past the
					// end clamp to the last column or row.
					x = 0;
				}
				else if(this.m_BodyColumns.Count <= x) {
					x = this.m_BodyColumns.Count - 1;
				}
				if(point.Y < 0) {
					y = 0;
				}
				else if(this.VScrollableDataRowCount <= y) {
					y = this.VScrollableDataRowCount - 1;
				}
			}

			// Any index still out of range gives (-1, -1). For example, with no rows, y is clamped
			// to -1 and fails this check.
			if(0 <= x && x < this.m_BodyColumns.Count && 0 <= y && y < this.VScrollableDataRowCount) {
				return new Point(x, y);
			}

			return new Point(-1, -1);
		}

		/// <summary>
		/// クライアント座標系の座標値から、本体データビュー上の行座標系へ変換するための座標を算出します。
		/// </summary>
		protected Point ViewPointToLogical(int xPos, int yPos) {
			int scrollX = this.ColumnDrawStartX;
			Point point = new Point(xPos, yPos);
			// Points in the leading fixed strip are not scrolled horizontally, and points in the
			// scrolling area are shifted by ColumnDrawStartX.
			if(this.ViewClientFixBeginColumnRectangle.Contains(point)) {
				scrollX = 0;
			} else if(this.ViewClientFixEndColumnRectangle.Contains(point)) {
				scrollX = 0;
				int fixEndColumnX = this.BodyColumns.CalcResizingWidth(0, this.BodyColumns.Count - this.FixEndColumnCount);
				// Points in the trailing fixed strip are remapped into full-layout X. Example:
				// with 800 before the fixed-end columns and a strip Left of 500, an X of 530
				// becomes 830.
				point.X = fixEndColumnX + (point.X - this.ViewClientFixEndColumnRectangle.Left);
			}
			
			// Y becomes relative to the body top plus the rows scrolled past. Example: y 64 with a
			// header bottom of 24, BodyHeight 20 and ViewRowStart 3 gives 40 + 60 = 100.
			point.Offset(0, this.ViewHeadRectangle.Bottom * -1);
			point.Offset(scrollX, this.BodyHeight * ViewRowStart);
			return point;			
		}
        #endregion

        #endregion
        #endregion
        #endregion
    }
}
