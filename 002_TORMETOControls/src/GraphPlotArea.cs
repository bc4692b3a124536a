/*
 * Holds the plot rectangle, axes and series of a chart, and supplies the geometry the series
 * drawers read: the corner points, the pixel position of the primary zero value, and the
 * pixels-per-unit ratios of both vertical axes. Draw paints an optional border and grid lines at
 * interior ticks, solid for the zero value and dashed otherwise. It also assigns the positions of
 * the axis value labels without drawing them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TORMETO.Controls
{
    /// <summary>
    /// グラフプロットエリアクラス
    /// </summary>
    public class GraphPlotArea : AreaBase
    {
        #region フィールド
        /// <summary>データ系列</summary>
        private GraphDataSeriesCollection m_SeriesCollection = null;
        /// <summary>線色</summary>
        private Color m_LineColor;
        /// <summary>左軸で使用する目盛りリスト</summary>
        private AxisInfo m_PrimaryVerticalAxis = null;
        /// <summary>右軸で使用する目盛りリスト</summary>
        private AxisInfo m_SecondaryVerticalAxis = null;
        /// <summary>上軸で使用する目盛りリスト</summary>
        private AxisInfo m_PrimaryHorizontalAxis = null;
        /// <summary>下軸で使用する目盛りリスト</summary>
        private AxisInfo m_SecondaryHorizontalAxis = null;
        /// <summary>グラフの棒同士の間隔</summary>
        private float m_BarInterval = 0;
        #endregion

        #region プロパティ

        /// <summary>左軸で使用する目盛りリスト</summary>
        public AxisInfo PrimaryVerticalAxis
        {
            get { return m_PrimaryVerticalAxis; }
            set { m_PrimaryVerticalAxis = value; }
        }

        /// <summary>右軸で使用する目盛りリスト</summary>
        public AxisInfo SecondaryVerticalAxis
        {
            get { return m_SecondaryVerticalAxis; }
            set { m_SecondaryVerticalAxis = value; }
        }
        /// <summary>上軸で使用する目盛りリスト</summary>
        public AxisInfo PrimaryHorizontalAxis
        {
            get { return m_PrimaryHorizontalAxis; }
            set { m_PrimaryHorizontalAxis = value; }
        }
        /// <summary>下軸で使用する目盛りリスト</summary>
        public AxisInfo SecondaryHorizontalAxis
        {
            get { return m_SecondaryHorizontalAxis; }
            set { m_SecondaryHorizontalAxis = value; }
        }
        /// <summary>データ系列</summary>
        public GraphDataSeriesCollection SeriesCollection
        {
            get { return m_SeriesCollection; }
            set { m_SeriesCollection = value; }
        }
        /// <summary>線色</summary>
        public Color LineColor
        {
            get { return m_LineColor; }
            set { m_LineColor = value; }
        }
        /// <summary>左下の座標</summary>
        public PointF LeftBottomPoint
        {
            // Screen Y grows downward, so the bottom edge is Y plus Height.
            get { return new PointF(this.AreaRectangle.X, this.AreaRectangle.Y + this.AreaRectangle.Height); }
        }
        /// <summary>右上の座標</summary>
        public PointF RightTopPoint
        {
            get { return new PointF(this.AreaRectangle.X + this.AreaRectangle.Width, this.AreaRectangle.Y); }
        }
        /// <summary>原点（0から始まらなくても大丈夫）</summary>
        public PointF PrimaryOrigin
        {
            // Scans the primary vertical values for the first exact 0 and returns that tick's
            // position. With values -20, -10, 0, 10, 20 on a 200 px high plot, the tick step is 50
            // and index 2 gives a Y 100 px above the bottom. When no value is 0, the result is the
            // point (0, 0).
            get
            {
                for (int index = 0; index < m_PrimaryVerticalAxis.ValueCollection.Count; index++)
                {
                    if (0 == m_PrimaryVerticalAxis.ValueCollection[index])
                    {
                        // The values are taken to sit one per tick, with index 0 at the bottom
                        // edge.
                        return new PointF(AreaRectangle.X, LeftBottomPoint.Y - (AreaRectangle.Height / (m_PrimaryVerticalAxis.ScaleCount - 1)) * index);
                    }
                }

                return new PointF();
            }
        }
        /// <summary>グラフの棒同士の間隔</summary>
        public float BarInterval
        {
            get { return m_BarInterval; }
            set { m_BarInterval = value; }
        }
        /// <summary>単位に対するグラフの比率</summary>
        public float PrimaryVerticalGraphRatio
        {
            get
            {
                // Pixels per value unit; a 200 px high plot with range -20 to 20 gives 5. Equal
                // maximum and minimum give 0, which draws zero-height bars and flattens lines onto
                // their base.
                float upDownSpace = PrimaryVerticalAxis.MaximumValue - PrimaryVerticalAxis.MinimumValue;

                if (0 == upDownSpace)
                {
                    return 0;
                }

                return AreaRectangle.Height / upDownSpace;
            }
        }

        /// <summary>単位に対するグラフの比率</summary>
        public float SecondaryVerticalGraphRatio
        {
            get
            {
                // Same ratio for the secondary axis, used by line series assigned to it.
                float secondaryUpDownSpace = SecondaryVerticalAxis.MaximumValue - SecondaryVerticalAxis.MinimumValue;

                if (0 == secondaryUpDownSpace)
                {
                    return 0;
                }

                return AreaRectangle.Height / secondaryUpDownSpace;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GraphPlotArea(Graphics graphics)
            : base(graphics)
        {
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

            if (Visible == false)
            {
                return;
            }

            // The stored LineColor is overwritten, so it stays black after a monochrome draw even
            // if the mode is switched back.
            if (ColorType == GraphColorType.Monochrome)
            {
                m_LineColor = Color.Black;
            }

            //プロットエリアの描画
            DrawPlotAreaRectangle();
        }
        #endregion

        #region 描画メソッド

        /// <summary>
        /// プロットエリアを描画する
        /// </summary>
        protected virtual void DrawPlotAreaRectangle()
        {
            // The border is drawn only for FixedSingle, while the grid lines are drawn in every
            // case.
            if (BorderStyle == AreaBorderStyle.FixedSingle)
            {
                //プロットエリア描画
                using (Pen pen = new Pen(LineColor, 1f))
                    TargetGraphics.DrawRectangle(pen, AreaRectangle.X, AreaRectangle.Y, AreaRectangle.Width, AreaRectangle.Height);
            }

            DrawAssistLine();
        }

        /// <summary>
        /// Y軸の補助線を描画する
        /// </summary>
        protected virtual void DrawAssistLine()
        {
            using (Pen assistPen = new Pen(LineColor, 1f))
            using (Pen originPen = new Pen(LineColor, 1f))
            {
                assistPen.DashStyle = DashStyle.Dash;

                // Spacing divides the size by ScaleCount − 1 gaps, so ScaleCount counts the ticks
                // including both ends.
                float verticalScaleSpace = AreaRectangle.Height / (m_PrimaryVerticalAxis.ScaleCount - 1);
                float horizontalScaleSpace = AreaRectangle.Width / (m_PrimaryHorizontalAxis.ScaleCount - 1);

                // 軸描画
                for (int index = 0; index < m_PrimaryVerticalAxis.ScaleCount; index++)
                {
                    // 補助線Y座標
                    float assistPointY = LeftBottomPoint.Y - verticalScaleSpace * index;

                    // 上下端以外に補助線を描く
                    if (index > 0 && index < m_PrimaryVerticalAxis.ScaleCount - 1)
                    {
                        // 軸描画
                        if (m_PrimaryVerticalAxis.ValueCollection[index] != 0)
                        {
                            // Only interior ticks get a line: a non-zero value gets a dashed line
                            // and the zero value a solid one.
                            TargetGraphics.DrawLine(assistPen, LeftBottomPoint.X, assistPointY, RightTopPoint.X, assistPointY);
                        }
                        // 原点描画（メモリが0の時は実線で描画）
                        else
                        {
                            TargetGraphics.DrawLine(originPen, LeftBottomPoint.X, assistPointY, RightTopPoint.X, assistPointY);
                        }
                    }

                    // 左線のメモリ
                    if (m_PrimaryVerticalAxis.ValueLabelCollection.Count > 0)
                    {
                        //近似値で出力
                        GraphLabel leftPrintLabel = m_PrimaryVerticalAxis.ValueLabelCollection[index];
                        // The left label sits outside the plot, offset left by its width, both
                        // horizontal margins and the left padding, and is vertically centred on
                        // the tick.
                        leftPrintLabel.Location = new PointF(LeftBottomPoint.X - leftPrintLabel.TextRectangle.Width - AreaMargin.Left - AreaMargin.Right - AreaPadding.Left, assistPointY - leftPrintLabel.TextRectangle.Height / 2);
                    }

                    // 右線のメモリ
                    if (m_SecondaryVerticalAxis.ValueLabelCollection.Count > 0)
                    {
                        //近似値で出力
                        GraphLabel rightPrintLabel = m_SecondaryVerticalAxis.ValueLabelCollection[index];
                        // The right labels are indexed with the primary tick counter, so a
                        // non-empty secondary label list needs at least as many entries as there
                        // are primary ticks. The secondary axis must be assigned even when unused,
                        // since its label count is read on every tick.
                        rightPrintLabel.Location = new PointF(RightTopPoint.X + AreaMargin.Right + AreaMargin.Left + AreaPadding.Right, assistPointY - rightPrintLabel.TextRectangle.Height / 2);
                    }
                }

                for (int index = 0; index < m_PrimaryHorizontalAxis.ScaleCount; index++)
                {
                    // 補助線X座標
                    float assistPointX = LeftBottomPoint.X + horizontalScaleSpace * index;

                    // ID0と最後だけデータ本数と一致しているので、それ以外は補助線を描く
                    if (index > 0 && index < m_PrimaryHorizontalAxis.ScaleCount - 1)
                    {
                        // Vertical dashed lines go at interior ticks only; the first and last
                        // ticks coincide with the plot's side edges.
                        TargetGraphics.DrawLine(assistPen, assistPointX, LeftBottomPoint.Y, assistPointX, RightTopPoint.Y);
                    }

                    // 描画位置の上のメモリ
                    GraphLabel printLabel = m_PrimaryHorizontalAxis.ValueLabelCollection[index];
                    // Each label is centred under its tick below the bottom edge; the label list
                    // is indexed without a count check, so it must have an entry for every tick.
                    printLabel.Location = new PointF(assistPointX - printLabel.TextRectangle.Width / 2, LeftBottomPoint.Y + AreaMargin.Bottom + AreaMargin.Top + AreaPadding.Bottom);
                }
            }
        }
        #endregion
    }
}
