/*
 * Lays out and draws a chart legend with one entry per series marked for it. Setting
 * SeriesCollection rebuilds the entries and sizes the area. For left or right placement, entries
 * stack one per line; for top or bottom placement, they wrap into rows that fit the width given at
 * construction. Draw assigns each entry's text position, draws all texts, and asks each series'
 * drawer to paint its symbol left of the text. Place, padding and font must already be set when
 * SeriesCollection is assigned, because only that setter recomputes the layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Linq;

namespace TORMETO.Controls
{
    /// <summary>
    /// グラフ凡例エリアクラス
    /// </summary>
    public class GraphExplanatoryArea : AreaBase
    {
        #region フィールド
        /// <summary>データシリーズコレクション</summary>
        private GraphDataSeriesCollection m_SeriesCollection = null;
        /// <summary>凡例配置</summary>
        private ExplanatoryPlaceType m_Place = ExplanatoryPlaceType.None;
        /// <summary>凡例コレクション</summary>
        private List<Explanatory> m_ExplanatoryCollection = new List<Explanatory>();
        /// <summary>凡例の端から端の横幅</summary>
        private float m_AreaLimitWidth = 0f;
        /// <summary>凡例グループ(キーはステップ、値はその高さにおける凡例コレクション)</summary>
        private Dictionary<Int32, List<Explanatory>> m_StepGroup = null;
        #endregion

        #region プロパティ
        /// <summary>凡例の配置</summary>
        public ExplanatoryPlaceType Place
        {
            get { return m_Place; }
            // Changing the placement alone does not redo the layout or visibility; that happens
            // only when SeriesCollection is assigned.
            set { m_Place = value; }
        }
        public float SymbolLength
        {
            // Symbol width equals the tallest legend text height plus left and right padding, so
            // the marker scales with the font. An empty collection counts as a text height of zero.
            get { return ExplanatoryCollection.Select(explanatory => explanatory.TextRectangle.Height).DefaultIfEmpty().Max() + AreaPadding.Left + AreaPadding.Right; }
        }
        /// <summary>凡例コレクション</summary>
        protected List<Explanatory> ExplanatoryCollection
        {
            get { return m_ExplanatoryCollection; }
            set { m_ExplanatoryCollection = value; }
        }
        /// <summary>データシリーズコレクション</summary>
        public GraphDataSeriesCollection SeriesCollection
        {
            get { return m_SeriesCollection; }
            set
            {
                // Visible is set true before CreateRectangle so that only a None placement, which
                // CreateRectangle checks, hides the legend.
                m_SeriesCollection = value;
                //目安変更は表示する
                Visible = true;
                //目安サイズを再計算する
                CreateRectangle();
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GraphExplanatoryArea(Graphics graphics, float areaLimitWidth)
            : base(graphics)
        {
            // This limit is read only when wrapping entries into rows for top or bottom placement.
            m_AreaLimitWidth = areaLimitWidth;
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// 目安矩形を生成する
        /// </summary>
        private void CreateRectangle()
        {
            //目安が無い場合には、表示しない
            if (m_Place == ExplanatoryPlaceType.None)
            {
                // With no placement, the entries and size are left as they were.
                Visible = false;
                return;
            }

            //目安コレクションを作る
            m_ExplanatoryCollection = CreateExplanatories(m_SeriesCollection);

            float areaWidth = 0;
            float areaHeight = 0;

            //左右に配置の場合は、一行づつ表示
            if (m_Place == ExplanatoryPlaceType.Left
                || m_Place == ExplanatoryPlaceType.Right)
            {
                // SymbolLength is read after the entries were rebuilt, since it is taken from
                // their text heights.
                float symbolLength = SymbolLength;

                m_ExplanatoryCollection.ForEach(explanatory =>
                {
                    //一番長い目安文章を取得する
                    float tempWidth = explanatory.TextRectangle.Width + AreaPadding.Left + AreaPadding.Right + symbolLength;
                    // Example for side placement with padding 5 on every side and symbol 30: texts
                    // of 80×12 and 120×12 give width max(120, 160) = 160 and height 22 + 22 = 44.
                    areaWidth = tempWidth > areaWidth ? tempWidth : areaWidth;
                    //縦幅は足していく
                    areaHeight += explanatory.TextRectangle.Height + AreaPadding.Top + AreaPadding.Bottom;
                });
            }
            //上下に配置の場合は、最大幅を超えたら次の行に表示するため、幅を考慮する
            else
            {
                //目安のステップを作成する
                CreateStepGroup();

                //最大の縦幅を探す
                m_ExplanatoryCollection.ForEach(explanatory =>
                {
                    float tempHeight = explanatory.TextRectangle.Height + AreaPadding.Top + AreaPadding.Bottom;
                    // Every row gets the height of the tallest entry, so the total is that height
                    // times the row count.
                    areaHeight = tempHeight > areaHeight ? tempHeight : areaHeight;
                });
                //１ステップ分の高さにステップ数を掛けた高さにする
                areaHeight *= m_StepGroup.Count;

                //最大の横幅を探す
                for (int dictionaryIndex = 0; dictionaryIndex < m_StepGroup.Count; dictionaryIndex++)
                {
                    float tempWidth = AreaPadding.Right + AreaPadding.Left;
                    float symbolLength = SymbolLength;

                    // The row width uses the same per-entry term as CreateStepGroup, so the widest
                    // row sets the area width.
                    m_StepGroup[dictionaryIndex].ForEach(explanatory =>
                    {
                        //文字列の横幅と記号の幅・間隔、余白を足していく
                        tempWidth += symbolLength + AreaPadding.Right + explanatory.TextRectangle.Width + AreaPadding.Right;
                    });
                    //一番長いステップが横幅
                    areaWidth = tempWidth > areaWidth ? tempWidth : areaWidth;
                }
            }

            // The position is kept; only the size changes.
            AreaRectangle = new RectangleF(AreaRectangle.X, AreaRectangle.Y, areaWidth, areaHeight);
        }

        /// <summary>
        /// 凡例群を作成する
        /// </summary>
        protected virtual List<Explanatory> CreateExplanatories(GraphDataSeriesCollection seriesCollection)
        {
            List<Explanatory> explanatories = new List<Explanatory>();

            // Entries follow the collection order and skip series whose IsExplanatory is false.
            seriesCollection.ForEach(series =>
            {
                if (!series.IsExplanatory)
                {
                    return;
                }

                Explanatory explanatory = new Explanatory(series.Name, StandardFont, StandardFontColor);
                // The pair of series order and drawer type is the key that Draw and the drawers
                // later pass to GetSeries to find this entry's series again.
                explanatory.SeriesId = series.Order;
                explanatory.GraphDraw = series.GraphDraw;
                explanatories.Add(explanatory);
            });

            return explanatories;
        }

        /// <summary>
        /// 目安のステップマップを生成する
        /// </summary>
        private void CreateStepGroup()
        {
            // A fresh dictionary replaces the old rows, keyed 0, 1, 2 and so on by row index,
            // which Draw relies on when it indexes rows by a counter.
            m_StepGroup = new Dictionary<int, List<Explanatory>>();
            List<Explanatory> tempGroup = new List<Explanatory>();

            //グラフの幅（余白を除く）
            float space = m_AreaLimitWidth - AreaMargin.Left - AreaMargin.Right;
            // Space is the limit width minus the left and right margins; each entry adds the
            // symbol, two right paddings and its text width to the running total.
            float totalExplanatoryWidth = AreaPadding.Right + AreaPadding.Left;
            Int32 step = 0;
            float symbolLength = SymbolLength;

            //目安群で回す
            m_ExplanatoryCollection.ForEach(explanatory =>
            {
                //一目安の横幅を求めて、追加する
                totalExplanatoryWidth += symbolLength + AreaPadding.Right + explanatory.TextRectangle.Width + AreaPadding.Right;

                //横幅内ならば、リストに追加
                if (totalExplanatoryWidth < space)
                {
                    // Example: space 300, padding 5, symbol 30 and three 100 px texts. The total
                    // goes 10, 150, 290, so two entries fit; the third makes 430, so it starts row
                    // 1 and the total restarts at 140 without the leading padding term.
                    tempGroup.Add(explanatory);
                    return;
                }

                //横幅外ならば、現在の内容をマップに追加して新しいリストを作る
                m_StepGroup.Add(step++, new List<Explanatory>(tempGroup));
                // The closed row is copied before the shared list is cleared; if the very first
                // entry already overflows, row 0 is added empty.
                tempGroup.Clear();
                //目安の横幅を求めておく
                tempGroup.Add(explanatory);
                // The restarted total counts only this entry; the row still open after the loop is
                // added unconditionally, so at least one row exists even with no entries.
                totalExplanatoryWidth = symbolLength + AreaPadding.Right + explanatory.TextRectangle.Width + AreaPadding.Right;
            });

            //余っていたら最後に追加
            m_StepGroup.Add(step, new List<Explanatory>(tempGroup));
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 描画する
        /// </summary>
        public override void Draw()
        {
            //基本クラスの描画
            base.Draw();

            // The base drawing above runs before this check; only the legend contents are skipped
            // when hidden.
            if (Visible == false)
            {
                return;
            }

            //配置が無しの場合、描画しない
            if (m_Place == ExplanatoryPlaceType.None)
            {
                return;
            }

            // Top or bottom placement reads m_StepGroup, which exists only once SeriesCollection
            // has been assigned while that placement was set.
            if (m_Place == ExplanatoryPlaceType.Left
                || m_Place == ExplanatoryPlaceType.Right)
            {
                float symbolLength = SymbolLength;

                for (int explanatoryIndex = 0; explanatoryIndex < m_ExplanatoryCollection.Count; explanatoryIndex++)
                {
                    // Text starts after the left padding, the symbol and a gap; each line's Y is
                    // its index times its own entry height plus the vertical paddings.
                    m_ExplanatoryCollection[explanatoryIndex].Location
                        = new PointF(
                            AreaRectangle.X + AreaPadding.Right + symbolLength + AreaPadding.Right,
                            AreaRectangle.Y + AreaPadding.Bottom + (AreaPadding.Bottom + m_ExplanatoryCollection[explanatoryIndex].TextRectangle.Height + AreaPadding.Top) * explanatoryIndex
                        );
                }
            }
            else
            {
                float symbolLength = SymbolLength;

                //ステップコレクションを回して、座標を求める
                for (int dictionaryIndex = 0; dictionaryIndex < m_StepGroup.Count; dictionaryIndex++)
                {
                    //横の合計（左余白分は初期値としておく）
                    float stepTotalWidth = AreaRectangle.X + AreaPadding.Right + symbolLength + AreaPadding.Right;

                    // X advances by the same per-entry term used for wrapping, and Y comes from
                    // the row index, so entries of one row share a line.
                    m_StepGroup[dictionaryIndex].ForEach(explanatory =>
                    {
                        //Y座標は縦のステップ数が決まっているので、その値を使って決める
                        explanatory.Location = new PointF(
                            stepTotalWidth, AreaRectangle.Y + AreaPadding.Bottom + (AreaPadding.Bottom + explanatory.TextRectangle.Height + AreaPadding.Top) * dictionaryIndex);

                        //横幅を更新する
                        stepTotalWidth += symbolLength + AreaPadding.Right + explanatory.TextRectangle.Width + AreaPadding.Right;
                    });
                }
            }

            //目安を書く
            GraphViewTools.DrawLabel(
                TargetGraphics,
                m_ExplanatoryCollection.ConvertAll<GraphLabel>(
                        (explanatory) =>
                        {
                            // Monochrome mode sets the text colour to black on the entry objects
                            // themselves, since ConvertAll returns the same references.
                            if (ColorType == GraphColorType.Monochrome)
                                explanatory.TextColor = Color.Black;

                            return explanatory;
                        }
                )
            );

            //系列描画クラスの目安描画メソッドを呼ぶ
            m_ExplanatoryCollection.ForEach(explanatory =>
            {
                // Texts are positioned and drawn before the symbols because each drawer places its
                // symbol relative to the entry's text rectangle.
                m_SeriesCollection.GetSeries(explanatory.SeriesId, explanatory.GraphDraw.GetType()).GraphDraw.ExplanatoryDraw(this, explanatory);
            });
        }
        #endregion

        #region 内部クラス
        /// <summary>
        /// 目安
        /// </summary>
        public class Explanatory : GraphLabel
        {
            #region フィールド
            /// <summary>シリーズID</summary>
            private int m_SeriesId;
            /// <summary>グラフ描画クラス</summary>
            private GraphDrawBase m_GraphDraw;
            #endregion

            #region プロパティ
            /// <summary>シリーズID</summary>
            public int SeriesId
            {
                get { return m_SeriesId; }
                set { m_SeriesId = value; }
            }
            /// <summary>グラフ描画クラス</summary>
            public GraphDrawBase GraphDraw
            {
                get { return m_GraphDraw; }
                set { m_GraphDraw = value; }
            }
            #endregion

            #region コンストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public Explanatory(string seriesName, Font seriesFont, Color seriesFontColor)
                : base(seriesName, seriesFont, seriesFontColor)
            {
            }
            #endregion
        }
        #endregion
    }
}
