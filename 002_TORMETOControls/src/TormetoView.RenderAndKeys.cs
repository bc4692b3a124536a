/*
 * Paints the selected-column and input-frame outlines over the body, invalidates row, head and
 * foot areas, renders column cells into per-band buffered renderers, and turns navigation keys
 * into selection moves and scroll changes. For painting, DrawToBufferedRenderer splits the columns
 * into a fixed-begin band, a scrollable band and a fixed-end band, and hands each band to
 * DrawToBufferedRendererHelper. That helper resolves row, insert-row, head or foot style overrides
 * per column and then calls DrawBaclColor, DrawCellsToBuffer and DrawCellBackColor in that order.
 * For keys, ProcessCmdKey records the auto-repeat state first, because WinForms calls it before
 * ProcessDialogKey. ProcessDialogKey then passes arrow, page, Home and End keys to
 * ExecuteControlKey, which builds a ControlKeyState, dispatches to the up/down or left/right
 * handler, and finally writes the computed values to the scroll bars.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;

using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
	public partial class TormetoView : UserControl
	{
        /// <summary>
		/// 選択された列に対して描画する
		/// </summary>
		/// <param name="graph">選択された列に対して描く描き先</param>
		/// <param name="columnStartX">描く基準となるBODYの描画部の左端の座標</param>
		/// <param name="area">描く矩形</param>
		private void PaintSelectedColumnsCore(Graphics graph, int columnStartX, SelectColumns area)
		{
            // The body rectangle serves two purposes: its top is the vertical origin for
            // GetRectangle, and it is the clip applied at the end. The branches below may narrow
            // the clip to the fixed or scrollable client areas, so the outline cannot spill into a
            // band it does not belong to.
            Rectangle rectBody = ViewBodyRectangle;
			int viewTop = rectBody.Top;
			int bodyHeight = BodyHeight;
			//描く矩形
			Rectangle rect = new Rectangle();
            // Returns before any geometry is computed when nothing is selected, so GetRectangle is
            // only called for a real selection.
            if (!area.IsSelected)
            {
                return;
            }
            // GetRectangle gives the rectangle in unscrolled coordinates. The shift at the end
            // moves it left by columnStartX and up by the rows scrolled past, so any branch that
            // zeroes columnStartX keeps the rectangle from moving horizontally.
            rect = area.GetRectangle(BodyColumns, viewTop, bodyHeight);
			// The branches sort the selection by the band its edges fall in. Fixed-begin columns
			// are indices below FixBeginColumnCount, scrollable columns run up to Count minus
			// FixEndColumnCount, and fixed-end columns fill the rest. Fixed bands do not scroll,
			// so their parts are positioned without the horizontal offset.
			if(area.IsRowAll) {
				//固定部があるなら、その部分は畳む
				if(0 < this.FixBeginColumnCount) {
					//固定部のほうが大きい場合はコントロール全体を塗りつぶす
					rect.Width -= columnStartX;
					// A whole-row selection with fixed-begin columns loses the scrolled-away width
					// and is not shifted. For example, width 500 and columnStartX 120 become width
					// 380 with no offset.
					columnStartX = 0;
				}
				if(0 < this.FixEndColumnCount) {
					// The width is forced so that, after the final shift by any remaining
					// columnStartX, the right edge lands at rect.X plus the body width. For
					// example, body 400 and columnStartX 120 give width 520, then X moves left by
					// 120.
					rect.Width = rectBody.Width + columnStartX;
				}
				
			} else if(area.Right < this.FixBeginColumnCount) {

				// The selection lies entirely in the fixed-begin band, which never scrolls, so no
				// horizontal offset is applied.
				columnStartX = 0;

			} else if(area.Right < this.BodyColumns.Count - this.FixEndColumnCount) {

				// The left edge is in the fixed-begin band and the right edge is in the scrollable
				// band. The width is cut by the scroll offset, and the rectangle is then held in
				// place.
				if(area.Left < this.FixBeginColumnCount) {
					//固定部のほうが大きい場合はコントロールの幅を足す
					rect.Width -= columnStartX;
					columnStartX = 0;
                    //左端の線が見えなくなる場合がある対策
                    int minWidth = BodyColumns.CalcResizingWidth(area.Left, FixBeginColumnCount);
                    // The width is kept at least as large as the CalcResizingWidth value from
                    // area.Left to the first scrollable column. A large scroll offset therefore
                    // cannot shrink the rectangle so far that its left border falls outside the
                    // fixed-begin columns.
                    rect.Width = Math.Max(rect.Width, minWidth);
                    // The clip is limited to the fixed-begin and scrollable client areas, so the
                    // outline stops short of the fixed-end columns.
                    rectBody = Rectangle.Intersect(rectBody, Rectangle.Union(ViewClientFixBeginColumnRectangle, this.ViewClientHScrollableRectangle));
				} else {
                    // A selection wholly in the scrollable band moves with the scroll. Clipping it
                    // to the scrollable area stops it from being painted over the fixed columns on
                    // either side.
                    rectBody = Rectangle.Intersect(rectBody, this.ViewClientHScrollableRectangle);
				}
			} else if(area.Right < this.BodyColumns.Count) {
				// The right edge is in the fixed-end band. Here the width runs from rect.X through
				// the whole fixed-begin width and the visible scrollable area, then adds the
				// fixed-end columns up to area.Right, with no horizontal shift.
				if(area.Left < this.FixBeginColumnCount) {
					//固定部のほうが大きい場合はコントロールの幅を足す
					columnStartX = 0;
					rect.Width = this.FixBeginColumnWidth - rect.X 
						+ this.ViewClientHScrollableRectangle.Width 
                        + BodyColumns.CalcResizingWidth(BodyColumns.Count - this.FixEndColumnCount, area.Right + 1);
				} else if(area.Left < this.BodyColumns.Count - FixEndColumnCount) {
					// The left edge is scrolled and the right edge is fixed. The scroll offset is
					// applied to X here, once, and columnStartX is zeroed so the final offset does
					// not apply it again.
					int rectX = rect.X - columnStartX;
					columnStartX = 0;
					rect.X = rectX;
					// Width reaches from the scrolled X to the end of the scrollable area, plus
					// the fixed-end columns. Example: FixBeginColumnWidth 100, scrollable width
					// 300, rectX 250 and fixed-end part 60 give 100+300-250+60 = 210, ending at
					// 460.
					rect.Width = this.FixBeginColumnWidth + this.ViewClientHScrollableRectangle.Width - rectX
                        + BodyColumns.CalcResizingWidth(BodyColumns.Count - this.FixEndColumnCount, area.Right + 1);
                    int minWidth = BodyColumns.CalcResizingWidth(BodyColumns.Count - this.FixEndColumnCount, area.Right + 1);
                    // If the left column has scrolled past the scrollable area's right edge, the
                    // computed width falls below the fixed-end part. Example: rectX 450 gives 10,
                    // less than 60. The rectangle is then snapped to cover only the fixed-end
                    // columns, from x 400 with width 60.
                    if (rect.Width < minWidth)
                    {
                        rect.X = this.FixBeginColumnWidth + this.ViewClientHScrollableRectangle.Width;
                        rect.Width = minWidth;
                    }
                    // The clip excludes the fixed-begin columns, so the scrolled part of the
                    // outline is hidden behind them.
                    rectBody = Rectangle.Intersect(rectBody, Rectangle.Union(this.ViewClientHScrollableRectangle, this.ViewClientFixEndColumnRectangle));
				} else if(area.Left <= this.BodyColumns.Count) {
					columnStartX = 0;
					// Both edges are in the fixed-end band. X is rebuilt from the fixed-end client
					// area's left edge plus the width of the fixed-end columns before area.Left,
					// and the width from GetRectangle is kept.
					rect.X = this.ViewClientFixEndColumnRectangle.Left;
					rect.X += this.BodyColumns.CalcResizingWidth(
                        BodyColumns.Count - this.FixEndColumnCount, area.Left);
				}
			}

			// Applies whatever horizontal offset is left and moves the rectangle up by the rows
			// scrolled past. For example, ViewRowStart 3 and bodyHeight 20 move it up 60 pixels.
			rect.Offset(columnStartX * -1, this.ViewRowStart * bodyHeight * - 1);
			// The unclipped copy is kept so each edge can be tested after clipping, to see whether
			// it is a true selection edge or a clip edge.
			Rectangle originalRect = rect;
			rect.Intersect(rectBody);

			// Each side gets a 1-pixel line only if that edge survived clipping. A selection that
			// continues off-screen or behind a fixed band therefore shows no false border where it
			// is cut.
			if(!rect.IsEmpty) {
                //枠線、行によっては１ピクセル消える
				ControlPaint.DrawBorder(
					graph,
					rect,	
					Color.Black,
 					rect.Left == originalRect.Left ? 1 : 0, ButtonBorderStyle.Solid,
					Color.Black,
					rect.Top == originalRect.Top ? 1 : 0, ButtonBorderStyle.Solid,
					Color.Black,
 					rect.Right == originalRect.Right ? 1 : 0, ButtonBorderStyle.Solid,
					Color.Black,
					rect.Bottom == originalRect.Bottom ? 1 : 0, ButtonBorderStyle.Solid
					);

                // The fill is inset by 2 pixels on each bordered side, which leaves the 1-pixel
                // black line and a 1-pixel gap visible. Sides without a border are filled right up
                // to the clip.
                if (rect.Left == originalRect.Left) { rect.Offset(2, 0); rect.Width -= 2; }
                if (rect.Top == originalRect.Top) { rect.Offset(0, 2); rect.Height -= 2; }
                if (rect.Right == originalRect.Right) { rect.Width -= 2; }
                if (rect.Bottom == originalRect.Bottom) { rect.Height -= 2; }
				//塗りつぶし
				graph.FillRectangle(m_SelectedColumnsBrush, rect);
			}
		}

		/// <summary>
		/// 入力枠の列に対して描画する
		/// </summary>
		/// <param name="graph">選択された列に対して描く描き先</param>
		/// <param name="columnStartX">描く基準となるBODYの描画部の左端の座標</param>
		/// <remarks>列選択の描画と、ほぼ同じ</remarks>
		private void PaintInputColumnsCore(Graphics graph, int columnStartX)
		{
            // Follows the same geometry as the selected-column painting, but with fewer cases.
            // Only the right edge of InputColumns picks the branch, and the frame is outlined
            // without being filled.
            Rectangle rectBody = ViewBodyRectangle;
			int viewTop = rectBody.Top;
			int bodyHeight = BodyHeight;
			//描く矩形
			Rectangle rect = new Rectangle();
			// With no input frame selected, nothing is drawn.
			if(!InputColumns.IsSelected) {
				return;
			}
            rect = InputColumns.GetRectangle(BodyColumns, viewTop, bodyHeight);
			// A whole-row input frame is handled as for whole-row selected columns: the
			// fixed-begin offset is folded in, and the width is forced to span the body when
			// fixed-end columns exist.
			if(InputColumns.IsRowAll) {
				//固定部があるなら、その部分は畳む
				if(0 < this.FixBeginColumnCount) {
					//固定部のほうが大きい場合はコントロール全体を塗りつぶす
					rect.Width -= columnStartX;
					columnStartX = 0;
				}
				if(0 < this.FixEndColumnCount) {
					rect.Width = rectBody.Width + columnStartX;
				}

			} else if(InputColumns.Right < this.FixBeginColumnCount) {

				// The frame lies in the fixed-begin band, so it is not shifted horizontally.
				columnStartX = 0;

			} else if(InputColumns.Right < this.BodyColumns.Count - this.FixEndColumnCount) {
					// When the right edge is in the scrollable band, the frame is clipped to the
					// scrollable area, even if its left edge lies in the fixed-begin band.
					rectBody = Rectangle.Intersect(rectBody, this.ViewClientHScrollableRectangle);
			} else if(InputColumns.Right < this.BodyColumns.Count) {
				// When the right edge is in the fixed-end band, X is set from the fixed-end area's
				// left edge plus the CalcResizingWidth value up to InputColumns.Right. The
				// GetRectangle width is kept and no horizontal shift is applied.
				columnStartX = 0;
				rect.X = this.ViewClientFixEndColumnRectangle.Left;
				rect.X += this.BodyColumns.CalcResizingWidth(
                    BodyColumns.Count - this.FixEndColumnCount, InputColumns.Right);
			}

			// Applies the remaining horizontal offset and the vertical scroll, as for selected
			// columns.
			rect.Offset(columnStartX * -1, this.ViewRowStart * bodyHeight * -1);
			Rectangle originalRect = rect;
			rect.Intersect(rectBody);

			// The active color is used when the control or one of its children has focus, or when
			// it is its form's ActiveControl. Otherwise the inactive color is used.
			Color borderColor = this.Focused || this.ContainsFocus || this.FindForm().ActiveControl == this ?
				ActiveInputBorderColor : DeactiveInputBorderColor;
			// A disabled control always gets the dark system color, whatever the focus state.
			if(!this.Enabled) {
				borderColor = SystemColors.ControlDarkDark;
			}

			// Only edges left whole by clipping get a 2-pixel border. The inside is not filled, so
			// the cell contents stay visible through the frame.
			if(!rect.IsEmpty){
                //枠線、行によっては１ピクセル消える
				ControlPaint.DrawBorder(
					graph,
					rect,	
					borderColor,
					rect.Left == originalRect.Left ? 2 : 0, ButtonBorderStyle.Solid,
					borderColor,
					rect.Top == originalRect.Top ? 2 : 0, ButtonBorderStyle.Solid,
					borderColor,
					rect.Right == originalRect.Right ? 2 : 0, ButtonBorderStyle.Solid,
					borderColor,
					rect.Bottom == originalRect.Bottom ? 2 : 0, ButtonBorderStyle.Solid
					);

			}
		}

		//パブリック

		/// <summary>
		/// 指定した行の表示を更新
		/// </summary>
		/// <param name="rowIndex">スクロールぶんを含んだ行インデックス</param>
		public void RedrawRow(int rowIndex)
		{
			// Invalidates nothing while SizeUnit is null, since the row geometry depends on it.
			if(SizeUnit == null)   return;
			
			// Converts the absolute row index into a visible slot, and skips rows that are
			// scrolled off or beyond the visible count. Example: ViewRowStart 10 and rowIndex 12
			// give slot 2, invalidating the strip at body top + 2 × BodyHeight.
			int invalidateRowIndex = rowIndex - this.ViewRowStart;
			if(0 <= invalidateRowIndex && invalidateRowIndex < this.ViewRowCount){
				Rectangle rect = ViewBodyRectangle;
				rect.Location = new Point(rect.X, rect.Y + BodyHeight * invalidateRowIndex);
				rect.Height = BodyHeight;
				this.Invalidate(rect);
			}
		}

		/// <summary>
		/// 最終行の描画をやり直す
		/// </summary>
		public void RedrawFoot()
		{
			// Goes through InvalidateHelper, so nothing happens before SizeUnit is set or while
			// the foot rectangle is empty.
			this.InvalidateHelper(this.ViewFootRectangle);
		}

		/// <summary>
		/// Invalidates the head area through InvalidateHelper, which skips the call while SizeUnit
		/// is null or the head rectangle is empty.
		/// </summary>
		public void RedrawHead()
		{
			this.InvalidateHelper(this.ViewHeadRectangle);
		}

		/// <summary>
		/// 渡した矩形に対してInvalidateを行います
		/// </summary>
		/// <remarks>大きさが不定な場合は実行されません</remarks>
		/// <param name="rc"></param>
		protected void InvalidateHelper(Rectangle rc)
		{
			if(SizeUnit == null)	return;
			// An empty rectangle means the area has no extent, so no repaint is requested.
			if(rc != Rectangle.Empty) {
				this.Invalidate(rc);
			}
			return;
		}

		/// <summary>
		/// 入力セルの値を返す
		/// </summary>
		/// <param name="rowIndex">行インデックス</param>
		/// <param name="cellName">列の名前</param>
		/// <returns>セルの値</returns>
		protected virtual object GetInputCellValue(int rowIndex, string cellName)
		{
			// Returns null for every row and cell name; overriding types supply real values.
			return null;
		}

		//内部描画関数//

		/// <summary>
		/// 与えられた列配列に属するセルの1か所分の行を描画する
		/// </summary>
		/// <param name="columns">描く列コレクション</param>
		/// <param name="rowIndex">描く行インデックス</param>
		/// <param name="needAltStyle">代替色が必要かどうか</param>
		/// <param name="isRowStyle">行優先スタイルを使うかどうか</param>
		protected void DrawToBufferedRenderer(TormetoColumnCollection columns,
			int rowIndex, bool needAltStyle, bool isRowStyle)
		{
			// A row-style pass only draws rows that have their own stored style.
			if(isRowStyle && !Rows.ExistStyle(rowIndex)) {
				return;
			}
			BufferedRenderer renderer = null;
			// The scrollable band starts at index FixBeginColumnCount and spans Count − FixBegin −
			// FixEnd columns. Example: 10 columns with 2 fixed-begin and 1 fixed-end give indices
			// 2 to 8, seven columns. Each band has a normal renderer and an alternate renderer,
			// and the alternate one is drawn only when needAltStyle is set.
			if(0 < columns.Count) {
				renderer = isRowStyle ? null : columns.ScrollableBufferedRenderer;
				if(renderer != null) {
                    DrawToBufferedRendererHelper(renderer.Graphics, columns, 
						rowIndex, this.FixBeginColumnCount, 
						columns.Count - this.FixBeginColumnCount - this.FixEndColumnCount, 
                        false, isRowStyle);
				}
				if(needAltStyle) {
					renderer = isRowStyle ? null : columns.ScrollableAltBufferedRenderer;
					if(renderer != null) {
                        DrawToBufferedRendererHelper(renderer.Graphics, columns,
							rowIndex, this.FixBeginColumnCount, 
                            columns.Count - this.FixBeginColumnCount - this.FixEndColumnCount, 
                            true, isRowStyle);
					}
				}
			}
			// Fixed-begin columns are always indices 0 up to FixBeginColumnCount, drawn into their
			// own buffers.
			if(this.FixBeginColumnCount > 0) {
				renderer = isRowStyle ? null : columns.FixBeginBufferedRenderer;
				if(renderer != null) {
                    DrawToBufferedRendererHelper(renderer.Graphics, columns, rowIndex,
                        0, this.FixBeginColumnCount, false, isRowStyle);
				}
				if(needAltStyle) {
					renderer = isRowStyle ? null : columns.FixBeginAltBufferedRenderer;
					if(renderer != null) {
                        DrawToBufferedRendererHelper(renderer.Graphics, columns, rowIndex,
                            0, this.FixBeginColumnCount, true, isRowStyle);
					}
				}
			}
			// Fixed-end columns are the last FixEndColumnCount indices of the collection.
			if(this.FixEndColumnCount > 0) {
				renderer = isRowStyle ? null : columns.FixEndBufferedRenderer;
				if(renderer != null) {
                    DrawToBufferedRendererHelper(renderer.Graphics, columns, rowIndex,
                        columns.Count - this.FixEndColumnCount, this.FixEndColumnCount, 
                        false, isRowStyle);
				}
				if(needAltStyle) {
					renderer = isRowStyle ? null : columns.FixEndAltBufferedRenderer;
					if(renderer != null) {
                        DrawToBufferedRendererHelper(renderer.Graphics, columns,
							rowIndex, columns.Count - this.FixEndColumnCount, 
                            this.FixEndColumnCount, true, isRowStyle);
					}
				}
			}
		} 

		/// <summary>
		/// DrawToBufferedRenderer()のヘルパーメソッド
		/// 指定された行・列を描画する
		/// </summary>
		/// <param name="graph">描く先</param>
		/// <param name="columns">描く列コレクション</param>
		/// <param name="rowIndex">行のインデックス</param>
		/// <param name="startColumnIndex">描く列の開始インデックス</param>
		/// <param name="columnCount">描く列数</param>
		/// <param name="isAltStyle">代替スタイルでかくかどうか</param>
		/// <param name="isRowStyle">行オブジェクトのスタイルが優先されるかどうか</param>
        private void DrawToBufferedRendererHelper(Graphics graph, TormetoColumnCollection columns,
            int rowIndex, int startColumnIndex, int columnCount, bool isAltStyle, bool isRowStyle)
        {
            // Every buffer holds only its own band, so x restarts at 0 for the band's first
            // column. One rectangle is reused and rewritten for each column.
            Rectangle rect = new Rectangle();
            int startColumnX = 0;
            for (int i = startColumnIndex; i < startColumnIndex + columnCount; ++i)
            {
                TormetoColumn column = columns[i];
                rect.X = startColumnX;
                rect.Y = 0;
                rect.Height = columns.Height;
                rect.Width = column.ResizingWidth;

                // X advances before the empty check, so a zero-width column takes no space and the
                // columns after it stay aligned.
                startColumnX += rect.Width;

                // Columns with zero width or height are skipped entirely, including their borders
                // and cells.
                if (rect.IsEmpty)
                {
                    continue;
                }
                TormetoColumnStyle style = column.InternalStyle;
                TormetoColumnStyle altStyle = column.InternalAltStyle;
                Rectangle columnRectCopy = rect;
                bool rowEnabled = true;
                // Inner lines stay null unless a data row or the insert row supplies them for this
                // column.
                PointF[] innerLines = null;
                
                //行・最終行・見出し行スタイルを探す
                if (isRowStyle && 0 <= rowIndex)
                {
                    int viewRowIndex = ViewRowStart + rowIndex;
                    if (IsInsertingRow)
                    {
                        if (InsertRowIndex == viewRowIndex)
                        {
                            //挿入行の場合、さらに下の行と同じスタイルにする
                            viewRowIndex = -1;
                        }
                        else if (InsertRowIndex < viewRowIndex)
                        {
                            viewRowIndex--;
                        }
                    }
                    // Only rows with a stored style override the column style, alternate style,
                    // enabled flag and inner lines. Other rows keep the column defaults.
                    if (0 <= viewRowIndex && Rows.ExistStyle(viewRowIndex))
                    {
                        style = Rows[viewRowIndex].GetFinalStyle(style, column.Name);
                        altStyle = Rows[viewRowIndex].GetFinalStyle(altStyle, column.Name);
                        rowEnabled = Rows[viewRowIndex].Enabled;
                        innerLines = Rows[viewRowIndex].GetColumnInnerLines(column.Name);
                    }
                    // The slot being inserted takes its style, enabled state and inner lines from
                    // InsertRow.
                    if (InsertRow != null && viewRowIndex == -1)
                    {
                        style = InsertRow.GetFinalStyle(style, column.Name);
                        altStyle = InsertRow.GetFinalStyle(altStyle, column.Name);
                        rowEnabled = InsertRow.Enabled;
                        innerLines = InsertRow.GetColumnInnerLines(column.Name);
                    }
                }
                // rowIndex −1 is the head row and −2 is the foot row. Each applies its own
                // column-level style over the defaults.
                if (rowIndex == -1 && HeadRow != null)
                {
                    style = HeadRow.GetFinalStyle(style, column.Name);
                    altStyle = HeadRow.GetFinalStyle(altStyle, column.Name);
                }

                if (rowIndex == -2 && FootRow != null)
                {
                    style = FootRow.GetFinalStyle(style, column.Name);
                    altStyle = FootRow.GetFinalStyle(altStyle, column.Name);
                }
                if (!columnRectCopy.IsEmpty)
                {
                    // The background and inner lines come first, then the cells, then the column
                    // border. The border therefore always sits on top of the cell contents.
                    DrawBaclColor(graph, rowIndex, isAltStyle, columnRectCopy, column, style, altStyle, rowEnabled);
                    DrawInnerLines(graph, column, rect, innerLines);
                }

                if (0 < rect.Height && 0 < rect.Width)
                {
                    DrawCellsToBuffer(graph, column, rect, rowIndex, isAltStyle, isRowStyle);
                }
                if (!columnRectCopy.IsEmpty)
                {
                    // A Fixed3D column gets a raised inner 3D border on all four sides. A
                    // FixedSingle column gets a plain ControlDark line, and any other border style
                    // draws none.
                    if (style.Border == BorderStyle.Fixed3D)
                    {
                        ControlPaint.DrawBorder3D(graph, columnRectCopy, Border3DStyle.RaisedInner,
                            Border3DSide.Left | Border3DSide.Top | Border3DSide.Right | Border3DSide.Bottom);
                    }
                    else if (style.Border == BorderStyle.FixedSingle)
                    {
                        ControlPaint.DrawBorder(graph, columnRectCopy, SystemColors.ControlDark, ButtonBorderStyle.Solid);
                    }
                }
            }
		}

		/// <summary>
		/// 背景色塗りつぶし
		/// </summary>
		/// <param name="graph">描画先</param>
		/// <param name="rowIndex">行のインデックス</param>
		/// <param name="isAltStyle">代替色で書くかどうか</param>
		/// <param name="columnRectCopy">描画する矩形</param>
		/// <param name="column">列コレクション</param>
		/// <param name="style">列スタイル</param>
		/// <param name="altStyle">代替色の列スタイル</param>
        private void DrawBaclColor(Graphics graph, int rowIndex, bool isAltStyle, Rectangle columnRectCopy,
            TormetoColumn column, TormetoColumnStyle style, TormetoColumnStyle altStyle, bool rowEnabled)
        {
            //描画する背景色を決める
            Color paintColor;
            // When IsAreaGrayout reports the area as grayed for this row's enabled flag, the
            // system control color replaces both the normal and alternate backgrounds.
            if (!IsAreaGrayout(rowEnabled, null))
            {
                paintColor = !isAltStyle ? style.BackColor : altStyle.BackColor;
            }
            else
            {
                paintColor = SystemColors.Control;
            }

            //グラデーション背景の場合は塗りつぶしルーチンを
            //特別なものに変更するかどうか
            bool useGradientBG = false;

            // With Gradient set to None, only head and foot rows (negative rowIndex) get a
            // gradient. With On, a gradient is used whenever GradientMode is not None. Any other
            // Gradient value leaves the solid fill.
            switch (column.Gradient)
            {
                case GradientEnabled.None:
                    if (rowIndex < 0)
                    {
                        useGradientBG = true;
                    }
                    break;

                case GradientEnabled.On:
                    if (column.GradientMode != LabelGradientMode.None)
                    {
                        useGradientBG = true;
                    }
                    break;
            }

            // A gradient brush is only built for a rectangle that has area; anything else falls
            // back to a solid brush.
            if (useGradientBG && 0 < columnRectCopy.Height && 0 < columnRectCopy.Width)
            {
                // The brush is created per column and disposed right after the fill.
                using (Brush gradient = DefaultLabelStyle.CreateGradientBrush(
                    column.GradientMode, columnRectCopy, paintColor))
                {
                    graph.FillRectangle(gradient, columnRectCopy);
                }
            }
            else
            {
                using (SolidBrush paint = new SolidBrush(paintColor))
                {
                    graph.FillRectangle(paint, columnRectCopy);
                }
            }
        }

		/// <summary>
		/// 指定行・列のセル群を描画する
		/// </summary>
		/// <param name="graph">描画先</param>
		/// <param name="column">描く列</param>
		/// <param name="columnRect">列矩形</param>
		/// <param name="rowIndex">行インデックス</param>
		/// <param name="isAltStyle">代替スタイルか</param>
		/// <param name="isRowStyle">行優先スタイルかどうか</param>
        private void DrawCellsToBuffer(Graphics graph, TormetoColumn column, Rectangle columnRect,
            int rowIndex, bool isAltStyle, bool isRowStyle)
        {
            // One rectangle is reused for each cell of the column, and its location and size are
            // reset on every pass.
            Rectangle cellRect = new Rectangle();
            foreach (TormetoCell cell in column.Cells)
            {
                //初期値
                TormetoColumnStyle style = cell.InternalStyle;
                TormetoColumnStyle altStyle = cell.InternalAltStyle;
                TormetoCellStyle cellStyle = cell.CellStyle;
                // Starts as enabled and is replaced only by a row's or the insert row's per-cell
                // setting. Head and foot rows keep true.
                bool? rowCellEnabled = true;

                //行よりスタイル
                if (isRowStyle && 0 <= rowIndex)
                {
                    // Maps the visible slot to a data row in the same way as the column pass,
                    // including the insert-row shift.
                    int viewRowIndex = ViewRowStart + rowIndex;
                    if (IsInsertingRow)
                    {
                        if (InsertRowIndex == viewRowIndex)
                        {
                            //挿入行の場合、さらに下の行と同じスタイルにする
                            viewRowIndex = -1;
                        }
                        else if (InsertRowIndex < viewRowIndex)
                        {
                            viewRowIndex--;
                        }
                    }
                    if (0 <= viewRowIndex && Rows.ExistStyle(viewRowIndex))
                    {
                        TormetoRow row = Rows[viewRowIndex];
                        // The style is resolved at the column level first and then at the cell
                        // level. If the cell adds no background color of its own, BackColor
                        // becomes Color.Empty. DrawCellBackColor then fills with a fully
                        // transparent brush, leaving the column background, such as a gradient,
                        // showing through.
                        TormetoColumnStyle backupColumnStyle = row.GetFinalStyle(style, column.Name);
                        TormetoColumnStyle backupColumnAltStyle = row.GetFinalStyle(altStyle, column.Name);
                        style = row.GetFinalStyle(style, column.Name, cell.Name);
                        altStyle = row.GetFinalStyle(altStyle, column.Name, cell.Name);
                        cellStyle = row.GetFinalCellStyle(cellStyle, column.Name, cell.Name);
                        rowCellEnabled = row.GetRowCellEnabled(column.Name, cell.Name);
                        if (backupColumnStyle.BackColor == style.BackColor)
                        {
                            style.BackColor = Color.Empty;
                        }
                        if (backupColumnAltStyle.BackColor == altStyle.BackColor)
                        {
                            altStyle.BackColor = Color.Empty;
                        }
                    }
                    if (InsertRow != null && viewRowIndex == -1)
                    {
                        // For the insert row, the column-level comparison starts from the column's
                        // own styles rather than the cell's. The empty-color rule is then applied
                        // the same way.
                        TormetoColumnStyle backupColumnStyle = InsertRow.GetFinalStyle(column.InternalStyle, column.Name);
                        TormetoColumnStyle backupColumnAltStyle = InsertRow.GetFinalStyle(column.InternalAltStyle, column.Name);
                        style = InsertRow.GetFinalStyle(style, column.Name, cell.Name);
                        altStyle = InsertRow.GetFinalStyle(altStyle, column.Name, cell.Name);
                        cellStyle = InsertRow.GetFinalCellStyle(cellStyle, column.Name, cell.Name);
                        rowCellEnabled = InsertRow.GetRowCellEnabled(column.Name, cell.Name);
                        if (backupColumnStyle.BackColor == style.BackColor)
                        {
                            style.BackColor = Color.Empty;
                        }
                        if (backupColumnAltStyle.BackColor == altStyle.BackColor)
                        {
                            altStyle.BackColor = Color.Empty;
                        }
                    }
                }

                // Head and foot rows resolve only the normal style. DrawCellBackColor always uses
                // that style for negative row indices, so the alternate style is left untouched.
                if (rowIndex == -1 && HeadRow != null)
                {
                    TormetoColumnStyle backupColumnStyle = HeadRow.GetFinalStyle(style, column.Name);
                    style = HeadRow.GetFinalStyle(style, column.Name, cell.Name);
                    cellStyle = HeadRow.GetFinalCellStyle(cellStyle, column.Name, cell.Name);
                    if (backupColumnStyle.BackColor == style.BackColor)
                    {
                        style.BackColor = Color.Empty;
                    }
                }

                if (rowIndex == -2 && FootRow != null)
                {
                    TormetoColumnStyle backupColumnStyle = FootRow.GetFinalStyle(style, column.Name);
                    style = FootRow.GetFinalStyle(style, column.Name, cell.Name);
                    cellStyle = FootRow.GetFinalCellStyle(cellStyle, column.Name, cell.Name);
                    if (backupColumnStyle.BackColor == style.BackColor)
                    {
                        style.BackColor = Color.Empty;
                    }
                }

                // Cell location and size are relative to the column. A cell width or height of 0
                // or less falls back to the column's width or height. Example: a column at x 80, a
                // cell at (0, 20) with width 0 and column width 60 span x 80 to 140 from y 20.
                cellRect.Location = cell.ResizingLocation;
                cellRect.Width = 0 < cell.ResizingWidth ? cell.ResizingWidth : column.ResizingWidth;
                cellRect.Height = 0 < cell.Height ? cell.Height : columnRect.Height;
                cellRect.Offset(columnRect.Location);
                Rectangle cellRectCopy = cellRect;
                // Clipping to the column keeps a cell from painting into its neighbours, and cells
                // fully outside the column are skipped.
                cellRectCopy.Intersect(columnRect);
                if (0 < cellRectCopy.Height && 0 < cellRectCopy.Width)
                {
                    // A cell's background is painted only when it has a border or fits its column.
                    // Other cells leave the column background as it is.
                    if (cellStyle.Border != BorderStyle.None || cell.IsFitColumn)
                    {
                        DrawCellBackColor(graph, rowIndex, isAltStyle, cellRectCopy, style, altStyle, rowCellEnabled);
                    }
                    if (cellStyle.Border == BorderStyle.Fixed3D)
                    {
                        Border3DSide borderSides = 0;
                        // Each CellBorderSide flag maps to the matching Border3DSide, so only the
                        // requested sides get a raised edge.
                        borderSides |= 0 < (cellStyle.BorderSide & CellBorderSide.Left) ? Border3DSide.Left : 0;
                        borderSides |= 0 < (cellStyle.BorderSide & CellBorderSide.Top) ? Border3DSide.Top : 0;
                        borderSides |= 0 < (cellStyle.BorderSide & CellBorderSide.Right) ? Border3DSide.Right : 0;
                        borderSides |= 0 < (cellStyle.BorderSide & CellBorderSide.Bottom) ? Border3DSide.Bottom : 0;

                        ControlPaint.DrawBorder3D(graph, cellRectCopy, Border3DStyle.RaisedInner, borderSides);
                    }
                    else if (cellStyle.Border == BorderStyle.FixedSingle)
                    {
                        this.DrawBorderHelper(graph, cellRectCopy, cellStyle.BorderSide, cellStyle.BorderEx, cellStyle.BorderColor);
                    }
                    // The correction sides are drawn on top of any border, even when Border is
                    // None.
                    if (cellStyle.CorrectBorderSide != CellBorderSide.None)
                    {
                        this.DrawBorderHelper(graph, cellRectCopy, cellStyle.CorrectBorderSide, cellStyle.BorderEx, cellStyle.BorderColor);
                    }
                }
            }
        }
	
		/// <summary>
		/// セルの背景色を描画する
		/// </summary>
		/// <param name="graph">描画先</param>
		/// <param name="rowIndex">行インデックス</param>
		/// <param name="useAltStyle">代替色を使うか</param>
		/// <param name="cellRectCopy">描画する矩形</param>
		/// <param name="style">列スタイル</param>
		/// <param name="altStyle">代替色列スタイル</param>
        /// <param name="rowCellEnabled">行セルが有効かどうか</param>
        private void DrawCellBackColor(Graphics graph, int rowIndex, bool useAltStyle, Rectangle cellRectCopy,
            TormetoColumnStyle style, TormetoColumnStyle altStyle, bool? rowCellEnabled)
        {
            // Starting from Color.Empty means a grayed-out head or foot cell with no color of its
            // own gets a transparent fill.
            Color paintColor = Color.Empty;
            if (!IsAreaGrayout(null, rowCellEnabled))
            {
                // Data rows choose between the normal and alternate color. Head and foot rows
                // always use the normal style.
                if (0 <= rowIndex)
                {
                    paintColor = useAltStyle ? altStyle.BackColor : style.BackColor;
                }
                else
                {
                    paintColor = style.BackColor;
                }
            }
            else
            {
                // When grayed out, data-row cells are always painted with the control color. Head
                // and foot cells are painted only when they have their own color; cells whose
                // color matched the column stay transparent.
                if (0 <= rowIndex || ((rowIndex < 0) && (style.BackColor != Color.Empty)))
                {
                    paintColor = SystemColors.Control;
                }
            }

            using (SolidBrush paint = new SolidBrush(paintColor))
            {
                graph.FillRectangle(paint, cellRectCopy);
            }
        }

        /// <summary>
        /// 指定行の列を先読みする
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="cellName"></param>
        private void Touch(int rowIndex, string cellName)
        {
            // The returned value is discarded; the call is made only to have the data manager
            // fetch the cell ahead of use.
            this.m_DataManager.GetCellValue(rowIndex, cellName);
        }

        #region キー押下時の処理

        /// <summary>
        /// キー押下シ
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Splits the key into its code and its modifiers. Shift+Down, for example, gives code
            // Down and modifiers Shift.
            Keys checkKeyCode = keyData & ~(Keys.Shift | Keys.Control | Keys.Alt);
            Keys checkKeyModifiers = keyData & (Keys.Shift | Keys.Control | Keys.Alt);

            // Returning true consumes the key, so the base class does not act on it, for example
            // by moving focus. Other keys, such as Tab, go to the base class.
            if (IsTargetDialogKey(checkKeyCode))
            {
                ExecuteControlKey(checkKeyCode, checkKeyModifiers);
        
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// 扱う対象のキーかどうか
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        protected bool IsTargetDialogKey(Keys keyCode)
        {
            // Only the four arrows, PageUp, PageDown, Home and End are handled. Every other key is
            // left to default processing.
            switch (keyCode)
            {
                case Keys.PageUp:
				case Keys.PageDown:
					case Keys.End:
						case Keys.Home:
					case Keys.Left:	case Keys.Up:		case Keys.Right:	case Keys.Down:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// キー押下時の挙動を変える
        /// </summary>
        /// <param name="keyCode">キーコード</param>
        /// <param name="keyModifiers">シフトのし過ぎ</param>
        protected void ExecuteControlKey(Keys keyCode, Keys keyModifiers)
		{
            // keyState carries the change amount, the direction, the scroll values and the flags
            // that the handlers below set. This method reads it back at the end.
            ControlKeyState keyState = new ControlKeyState(this, keyCode, keyModifiers);

            // −1 means no correction. correctRight holds a column index, which the checks below
            // fill in.
            int correctTop = -1;
            int correctRight = -1;

            //スクロール処理をしてから使うため
            keyState.ScrollForKey();

            //方向キー処理
            if (keyState.IsUpDownKey)
            {
                //キー押下前の選択位置が見えてなかった場合ジャンプする
                if (this.InputFrameMode && this.InputColumns.IsSelected && false == this.SelectColumnMode)
                {
                    correctTop = InputColumns.Top;
                    correctRight = InputColumns.Left;
                    if (this.SelectColumnsMode && this.SelectedColumns.IsSelected)
                    {
                        correctTop = keyState.IsUpKey ? SelectedColumns.Top : SelectedColumns.Bottom;
                        correctRight = keyState.IsUpKey ? SelectedColumns.Left : SelectedColumns.Right;
                    }
                }
                // Called for every up/down key, including the case where both values are still −1.
                keyState.CorrectChangeTopValue(correctTop, correctRight);

                this.ExecuteUpDownKey(keyState);
            }
            else if (keyState.IsLeftRightKey)
            {
                // This horizontal check uses SelectRowMode, and the correction is applied only
                // inside this branch.
                if (this.InputFrameMode && this.InputColumns.IsSelected && false == this.SelectRowMode)
                {
                    //キー押下前の選択位置が見えてなかった場合ジャンプする
                    correctTop = InputColumns.Top;
                    correctRight = InputColumns.Left;
                    if (this.SelectColumnsMode && this.SelectedColumns.IsSelected)
                    {
                        correctRight = keyState.IsLeftKey ? SelectedColumns.Left : SelectedColumns.Right;
                        correctTop = keyState.IsLeftKey ? SelectedColumns.Top : SelectedColumns.Bottom;
                    }
                    keyState.CorrectChangeRightValue(correctTop, correctRight);
                }
                this.ExecuteLeftRightKey(keyState);
            }

            // A single-step move that the handler marked as leaving the rows sends focus to the
            // next control, or the previous one when the step is negative. Auto-repeat is ignored,
            // so holding the key down does not carry focus out. The early return skips all
            // scrolling.
            if (keyState.OutOfViewRows
                && 1 == Math.Abs(keyState.ChangeValueOriginal))
            {
                if (false == IsRepeatingKey(keyCode))
                {
                    TORMETO.BaseFramework.ControlTool.SelectNextControl(this,  0 < keyState.ChangeValueOriginal);
                }
                return;
            }

            //ジャンプスクロール処理
			if(keyState.NeedJumpScroll) {
				if(this.SelectColumnsMode) {
					this.JumpScrollHelper(
						this.SelectedColumns.SelectEnd, ref keyState.VScrollValue, ref keyState.HScrollValue);
				} else if(this.InputFrameMode) {
					this.JumpScrollHelper(
						this.InputColumns.SelectEnd, ref keyState.VScrollValue, ref keyState.HScrollValue);
				}
				// A whole-row selection sets the horizontal value to −1 and a whole-column
				// selection sets the vertical value to −1. A scroll bar is assigned only when
				// IsSafeRange accepts the value.
				if((this.SelectColumnsMode && this.SelectedColumns.IsRowAll)
					|| (this.InputFrameMode && this.InputColumns.IsRowAll)
				) {
					keyState.HScrollValue = -1;
				} else if(this.SelectColumnsMode && this.SelectedColumns.IsColumnAll
					|| (this.InputFrameMode && this.InputColumns.IsColumnAll)
				) {
					keyState.VScrollValue = -1;
				}
				// The whole body is repainted, because the selection has moved.
				this.InvalidateHelper(this.ViewBodyRectangle);
			}

			// The scroll values are applied last, after the handlers and the jump scroll have
			// settled them.
			if( this.VScrollBar.IsSafeRange(keyState.VScrollValue)) {
				this.VScrollBar.Value = keyState.VScrollValue;
			}

			if(HScrollBar.IsSafeRange(keyState.HScrollValue)) {
				this.HScrollBar.Value = keyState.HScrollValue;
			}
		}

        private void ExecuteUpDownKey(ControlKeyState keyState)
        {
            // The mode pair picks the behavior. Shift grows the selection, Ctrl only scrolls, and
            // a plain key moves the selection, or the input frame, with the selection.
            if (this.SelectColumnsMode && this.InputFrameMode)
            {
                //列選択かつ入力枠
                if (keyState.Modifiers == Keys.Shift
                    && this.SelectedColumns.IsSelected
                    && this.InputColumns.IsSelected)
                {
                    //行のみ増やす
                    if (this.SelectedColumns.InflateRows(keyState.ChangeValueOriginal))
                    {
                        //矩形全消し
                        this.RemoveIntersectRegion();
                        // Growing by ChangeValueOriginal removes stored regions that overlap the
                        // selection, requests a jump scroll and ends any row insertion.
                        keyState.NeedJumpScroll = true;

                        //挿入行モードなら抜ける
                        this.RollbackInsertRowHelper();
                    }
                }
                else if (keyState.Modifiers == Keys.Control)
                {
                    // Ctrl+Up or Ctrl+Down scrolls without changing the selection.
                    keyState.VScrollValue = 
                        this.ChangeVScroll(keyState.Increase, keyState.ChangeType);
                }
                else
                {
                    //列選択モードで選択列の移動
                    if (this.SelectedColumns.MoveColumns(0, keyState.ChangeValue, true))      
                    {
                        //入力枠と選択列が一緒に移動
                        InputColumns.SetSelectedColumns(this.SelectedColumns.SelectStart, this.SelectedColumns.SelectEnd);
                        // The input frame is set to the moved selection so both stay in step, and
                        // stored extra regions are dropped.
                        this.SelectedRegion.Clear();
                        keyState.NeedJumpScroll = true;
                        
                        //挿入行モードなら抜ける
                        this.RollbackInsertRowHelper();
                    }
                    else
                    {
                        //列選択モードなら移動はしない
                        //ただし選択している行についてのスクロールバーの動作があるので、
                        //移動しない場合は、範囲外の行、と知らせる
                        if (false == this.SelectColumnMode)
                        {
                            // The move failed at an edge, so the flag makes ExecuteControlKey
                            // consider moving focus to another control.
                            keyState.OutOfViewRows = true;
                        }
                    }
                }
            }
            else if (this.SelectColumnsMode)
            {
                if (keyState.Modifiers == Keys.Shift && this.SelectedColumns.IsSelected)
                {
                    if (this.SelectedColumns.InflateRows(keyState.ChangeValueOriginal))
                    {
                        //矩形全消し
                        this.RemoveIntersectRegion();
                        keyState.NeedJumpScroll = true;

                        //挿入行モードなら抜ける
                        this.RollbackInsertRowHelper();
                    }
                }
                else
                {
                    //列選択モードのカーソル移動に今までと互換性をもたせる場合
                    if ((keyState.Modifiers == 0 && false == this.UseCompatibleKeyMoving)
                        || (keyState.Modifiers == Keys.Control && this.UseCompatibleKeyMoving))
                    {
                        if (false == this.SelectColumnMode)
                        {
                            //列選択モードで列移動
                            if (this.SelectedColumns.MoveColumns(0, keyState.ChangeValue, false))
                            {
                                this.SelectedRegion.Clear();
                                keyState.NeedJumpScroll = true;

                                //挿入行モードなら抜ける
                                this.RollbackInsertRowHelper();
                            }
                            // Returning here skips the scroll fallback below, whether or not the
                            // move succeeded.
                            return;
                        }
                    }
                    // Scrolls only when the object is exactly TormetoView; derived types get no
                    // scrolling here.
                    if (this.GetType() == typeof(TormetoView))
                    {
                        //列選択モードの場合フォーカスを移動させない
                        keyState.VScrollValue = this.ChangeVScroll(keyState.Increase, keyState.ChangeType);
                    }
                }
            }
            else if (this.InputFrameMode)
            {
                // Inside the input frame, Ctrl scrolls and any other key moves the frame.
                if (keyState.Modifiers == Keys.Control)
                {
                    keyState.VScrollValue = this.ChangeVScroll(keyState.Increase, keyState.ChangeType);
                }
                else
                {
                    if (this.InputColumns.MoveColumns(0, keyState.ChangeValue, true))
                    {
                        keyState.NeedJumpScroll = true;

                        //挿入行モードなら抜ける
                        this.RollbackInsertRowHelper();
                    }
                    else
                    {
                        if (false == this.SelectColumnMode)
                        {
                            //列選択モードでなく、最上下にカーソルがある場合、他のコントロールに移動する
                            keyState.OutOfViewRows = true;
                        }
                    }
                }
            }
            else
            {
                // With no selection mode active, only the base type scrolls.
                if (this.GetType() == typeof(TormetoView))
                {
                    keyState.VScrollValue = this.ChangeVScroll(keyState.Increase, keyState.ChangeType);
                }
            }
        }

        private void ExecuteLeftRightKey(ControlKeyState keyState)
        {
            // Mirrors the up/down handler along columns. Here, though, no branch ends row
            // insertion or sets OutOfViewRows, so left and right never move focus out.
            if (this.SelectColumnsMode && this.InputFrameMode)
            {
                //列選択かつ入力枠
                if (keyState.Modifiers == Keys.Shift
                    && this.SelectedColumns.IsSelected
                    && this.InputColumns.IsSelected)
                {
                    //列のみ増やす
                    if (this.SelectedColumns.InflateColumns(keyState.ChangeValueOriginal))
                    {
                        //矩形全消し
                        this.RemoveIntersectRegion();
                        keyState.NeedJumpScroll = true;
                    }
                }
                else if (keyState.Modifiers == Keys.Control)
                {
                    keyState.HScrollValue = this.ChangeHScroll(keyState.Increase);
                }
                else
                {
                    //列選択モードで選択列の移動
                    if (this.SelectedColumns.MoveColumns(keyState.ChangeValue, 0, true))
                    {
                        //入力枠と選択列が一緒に移動
                        InputColumns.SetSelectedColumns(this.SelectedColumns.SelectStart, this.SelectedColumns.SelectEnd);
                        this.SelectedRegion.Clear();
                        keyState.NeedJumpScroll = true;
                    }
                }
            }
            else if (this.SelectColumnsMode)
            {
                if (keyState.Modifiers == Keys.Shift && this.SelectedColumns.IsSelected)
                {
                    if (this.SelectedColumns.InflateColumns(keyState.ChangeValueOriginal))
                    {
                        //矩形全消し
                        this.RemoveIntersectRegion();
                        keyState.NeedJumpScroll = true;
                    }
                }
                else
                {
                    //列選択モードのカーソル移動に今までと互換性をもたせる場合
                    if ((keyState.Modifiers == 0 && false == this.UseCompatibleKeyMoving)
                        || (keyState.Modifiers == Keys.Control && this.UseCompatibleKeyMoving))
                    {
                        // This path is guarded by SelectRowMode rather than SelectColumnMode.
                        if (false == this.SelectRowMode)
                        {
                            //列選択モードで列移動
                            if (this.SelectedColumns.MoveColumns(keyState.ChangeValue, 0, false))
                            {
                                this.SelectedRegion.Clear();
                                keyState.NeedJumpScroll = true;
                            }
                            return;
                        }
                    }
                    if (this.GetType() == typeof(TormetoView))
                    {
                        //列選択モードの場合フォーカスを移動させない
                        keyState.HScrollValue = this.ChangeHScroll(keyState.Increase);
                    }
                }
            }
            else if (this.InputFrameMode)
            {
                if (keyState.Modifiers == Keys.Control)
                {
                    keyState.HScrollValue = this.ChangeHScroll(keyState.Increase);
                }
                else
                {
                    if (this.InputColumns.MoveColumns(keyState.ChangeValue, 0, true))
                    {
                        keyState.NeedJumpScroll = true;
                    }
                }
            }
            else
            {
                if (this.GetType() == typeof(TormetoView))
                {
                    keyState.HScrollValue = this.ChangeHScroll(keyState.Increase);
                }
            }
        }
        #endregion

        /// <summary>
        /// 選択された矩形のうち、選択列と重なる矩形を削除する。
        /// </summary>
        private void RemoveIntersectRegion()
        {
            // Drops every stored region that overlaps the current selection, so the grown
            // selection is not drawn twice.
            this.SelectedRegion.RemoveAll((SelectColumns area) =>
            {
                return area.IntersectsWith(this.SelectedColumns);
            });
        }

		/// <summary>
		/// startRowから下方向へスキャンし、
		/// 入力可能とされる行インデックスを返す
		/// </summary>
		/// <param name="startRow">開始行インデックス</param>
		/// <returns>入力可能行を見つからなかった場合は-1</returns>
		protected internal int GetFirstInputRow(int startRow)
		{
			// The scan stops before VScrollableDataRowCount. A row without a stored style counts
			// as enabled. Example: with rows 3 and 4 disabled, starting at 3 returns 5. A start at
			// or past the count returns −1.
			int lastIndex = this.VScrollableDataRowCount;

			for(int i = startRow; i < lastIndex; ++i) {
				if(false == this.Rows.ExistStyle(i) || this.Rows[i].Enabled) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// startRowから上方向へスキャンし、
		/// 入力可能とされる行インデックスを返す
		/// </summary>
		/// <param name="startRow">開始行インデックス</param>
		/// <returns>入力可能行を見つからなかった場合は-1</returns>
		protected internal int GetLastInputRow(int startRow)
		{
			// Scans down to row 0 using the same test as the forward scan. A startRow below 0
			// returns −1 at once.
			for(int i = startRow; 0 <= i; --i) {
				if(!this.Rows.ExistStyle(i) || this.Rows[i].Enabled) {
					return i;
				}
			}
			return -1;
		}

        #region リピート処理
        /// <summary>
        /// キー入力を受け取る
        /// </summary>
        /// <param name="msg">Windows メッセージ</param>
        /// <param name="keyData">キー入力時の情報</param>
        /// <returns>falseでシステム処理に渡す</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            //リピート処理の準備
            if ((((int)msg.LParam) & 0x40000000) != 0)
            {
                // Bit 30 of a key-down message's lParam is set when the key was already down,
                // which means the message is an auto-repeat. The full key data, with modifiers, is
                // kept.
                IsKeyRepeating = true;
                RepeatKey = keyData;
            }
            else
            {
                IsKeyRepeating = false;
                RepeatKey = Keys.None;
            }
            // The base call still runs, so recording the repeat state never consumes the key.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// 渡されたキーデータがリピートしているかどうか
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected bool IsRepeatingKey(Keys keyData)
        {
            // Only a key seen as auto-repeating in the latest ProcessCmdKey call can match.
            if (false == IsKeyRepeating)
            {
                return false;
            }
            //リピート処理でないデータは無視
            if ((keyData & RepeatKey) == 0)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
