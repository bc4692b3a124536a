/*
 * Provides an obsolete tool strip text box that widens to fill its row. Its preferred width is
 * whatever the owner strip has left after the overflow button and every other visible item. That
 * space is split evenly among all instances of this type that are not on the overflow, and the
 * result is never narrower than DefaultSize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Diagnostics.CodeAnalysis;

namespace TORMETO.Controls
{
    #region ToolStrip用メニュー項目(空白を埋めるように拡大する)
    /// <summary>
    /// PCAメニューバーテキストボックス（サイズ変更可能な）
    /// </summary>
    [Obsolete("TormetoToolStripSpringTextBoxは、TormetoToolStripTextBoxに一本化されます。使用している場合は、TormetoToolStripTextBoxを使用するようにしてください。")]
    [ToolboxBitmap(typeof(TextBox))]
    [SuppressMessage("MicrosoftCodeQuality.Analyzers", "CA1501:Excessive inheritance", Justification = "設計上の継承が深い状態")]
    public class TormetoToolStripSpringTextBox : ToolStripTextBox
    {
        #region コンストラクタ

        /// <summary>
        /// PCAメニューバーテキストボックス（TormetoToolStripSpringTextBox）を初期化
        /// </summary>
        public TormetoToolStripSpringTextBox()
            : base()
        {
        }
        #endregion

        #region ToolStripItem オーバーライド
        /// <summary>
        /// 最小サイズ取得
        /// </summary>
        /// <param name="constrainingSize">最小サイズ</param>
        /// <returns>アイテムが、指定されたレイアウト制約を念頭に置いて占有する最小矩形</returns>
        /// <remarks>TextBoxのDefaultSizeを変更してもこの値が返る</remarks>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            // On the overflow or in a vertical strip, no width is shared out, and the whole
            // DefaultSize, height included, is returned.
            if (this.IsOnOverflow || this.Owner.Orientation == Orientation.Vertical)
            {
                return this.DefaultSize;
            }

            // ToolStripのエリア（Owner）の描画エリアの幅
            int currentWidth = this.Owner.DisplayRectangle.Width;

            // オーバーフロー ボタンが表示されている場合は、その幅を前提条件から引く
            if (this.Owner.OverflowButton.Visible)
            {
                // Example: a 400-pixel display area with a visible 12-pixel overflow button whose
                // margins total 2 leaves 386.
                currentWidth = currentWidth - this.Owner.OverflowButton.Width - this.Owner.OverflowButton.Margin.Horizontal;
            }

            // TextBoxが何個あるか
            int listCount = 0;

            // Ownerにアイテムを指定した場合はその全てを調べて、
            // 本アイテム(TextBox)は別に、Owner上のTextBoxの合計数を数える。
            // また、Ownerにアイテムが直接設定されている場合はその幅を引いていく。
            // アイテムが追加されていない場合は、this.Owner.DisplayRectangle.WidthのToolStripのWidthとなる
            foreach (ToolStripItem item in this.Owner.Items)
            {
                // OverFlow以外の場合
                if (!item.IsOnOverflow)
                {
                    // 自分だった場合は、TextBoxの数をカウントする
                    if (item is TormetoToolStripSpringTextBox)
                    {
                        // Every instance of this type that is not on the overflow is counted, this
                        // one included.
                        listCount++;

                        // MargineにはDefaultSizeが含まれていないので
                        currentWidth = currentWidth - item.Margin.Horizontal;
                    }
                    else
                    {
                        // Other items subtract their current width plus margins; for example, a
                        // 100-pixel button with margins 2 and 2 takes 104.
                        currentWidth = currentWidth - item.Width - item.Margin.Horizontal;
                    }
                }
            }

            // TextBoxの合計数で除算。他にTextBoxしかアイテムがなければ幅を占有する。
            if (listCount > 1)
            {
                // Integer division drops the remainder: 301 pixels shared by two boxes gives each
                // 150.
                currentWidth = currentWidth / listCount;
            }

            // TextBoxのDefaultSizeよりも現在の幅が小さければ
            if (currentWidth < this.DefaultSize.Width)
            {
                // 設定したDefaultSizeにする。
                currentWidth = this.DefaultSize.Width;
            }

            // 縦は既定値のサイズ
            Size validSize = base.GetPreferredSize(constrainingSize);
            // Because of the floor above, boxes can ask for more than the strip has: with 100
            // pixels left and a DefaultSize width of 120, each still asks for 120.
            validSize.Width = currentWidth;
            return validSize;
        }
        #endregion
    }
    #endregion
}
