/*
 * Lays out and draws a whole chart in a fixed order: the area background through the base Draw,
 * then a plot area placed inside it, then axis value labels and unit captions. The four axis
 * objects and the series collection live here and are handed to the plot area on every draw, so
 * changes made between draws are picked up. The plot rectangle is shrunk by the widest and tallest
 * value labels and by the primary unit caption. Those label texts therefore need to be set before
 * Draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TORMETO.Controls
{
    /// <summary>
    /// 図面全体の領域を管理するクラス
    /// </summary>
    public class GraphArea : AreaBase
    {

        #region フィールド

        /// <summary>
        /// Created in the constructor with the same Graphics. BarInterval reads and writes through
        /// this object, so replacing it via PlotArea also changes what BarInterval returns.
        /// </summary>
        private GraphPlotArea m_PlotArea;                   // プロットエリアとそれに付随する情報

        private AxisInfo m_PrimaryVerticalAxis;              // 最も左側の縦軸に対比づける軸情報
        private AxisInfo m_SecondaryVerticalAxis;            // 最も右側の縦軸に対比づける軸情報
        private AxisInfo m_PrimaryHorizontalAxis;            // 最も下側の横軸に対比づける軸情報
        private AxisInfo m_SecondaryHorizontalAxis;          // 最も上側の横軸に対比づける軸情報

        /// <summary>
        /// The constructor does not create this; it stays null until assigned and is passed to the
        /// plot area as it is.
        /// </summary>
        private GraphDataSeriesCollection m_SeriesCollection;  // データシリーズの管理コレクション

        #endregion

        #region プロパティ

        /// <summary>
        /// プロットエリア
        /// </summary>
        public GraphPlotArea PlotArea
        {
            get { return m_PlotArea; }
            set { m_PlotArea = value; }
        }

        /// <summary>
        /// 最も左側の縦軸に対比づける軸情報
        /// </summary>
        public AxisInfo PrimaryVerticalAxis
        {
            get { return m_PrimaryVerticalAxis; }
            set { m_PrimaryVerticalAxis = value; }
        }

        /// <summary>
        /// 最も右側の縦軸に対比づける軸情報
        /// </summary>
        public AxisInfo SecondaryVerticalAxis
        {
            get { return m_SecondaryVerticalAxis; }
            set { m_SecondaryVerticalAxis = value; }
        }

        /// <summary>
        /// 最も下側の横軸に対比づける軸情報
        /// </summary>
        public AxisInfo PrimaryHorizontalAxis
        {
            get { return m_PrimaryHorizontalAxis; }
            set { m_PrimaryHorizontalAxis = value; }
        }

        /// <summary>
        /// 最も上側の横軸に対比づける軸情報
        /// </summary>
        public AxisInfo SecondaryHorizontalAxis
        {
            get { return m_SecondaryHorizontalAxis; }
            set { m_SecondaryHorizontalAxis = value; }
        }

        /// <summary>
        /// データシリーズの管理コレクション
        /// </summary>
        public GraphDataSeriesCollection SeriesCollection
        {
            get { return m_SeriesCollection; }
            set { m_SeriesCollection = value; }
        }

        /// <summary>
        /// 指定した棒グラフの太さ
        /// </summary>
        public float BarInterval
        {
            get { return m_PlotArea.BarInterval; }
            set { m_PlotArea.BarInterval = value; }
        }

        #endregion

        /// <summary>
        /// 図面全体の領域を管理するクラス
        /// </summary>
        /// <param name="graphics">描画処理を行うためのコンバス情報</param>
        public GraphArea(Graphics graphics)
            : base(graphics)
        {
            // All four axes are created up front because CreatePlotArea and
            // CreatePlotAreaRectangle dereference their label collections and unit labels
            // directly.
            m_PrimaryVerticalAxis = new AxisInfo();
            m_SecondaryVerticalAxis = new AxisInfo();
            m_PrimaryHorizontalAxis = new AxisInfo();
            m_SecondaryHorizontalAxis = new AxisInfo();

            m_PlotArea = new GraphPlotArea(graphics);
        }

        /// <summary>
        /// 図形全体を描画する処理
        /// </summary>
        public override void Draw()
        {
            // The base draws the background and any shadow first, so the plot area and labels are
            // painted over it.
            base.Draw();

            // An early return inside the base Draw does not end this method, so visibility is
            // checked again here to skip the plot area and labels.
            if (!Visible) return;

            CreatePlotArea(); // プロットエリアを作成して描画
        }

        /// <summary>
        /// プロットエリアを作成する
        /// </summary>
        protected virtual void CreatePlotArea()
        {
            //プロットエリアの領域を決定
            CreatePlotAreaRectangle();

            //プロットエリアを作成
            m_PlotArea.PrimaryVerticalAxis = m_PrimaryVerticalAxis;
            // The same AxisInfo instances are handed over on every draw, so the plot area and this
            // class share the axis objects rather than copies.
            m_PlotArea.PrimaryHorizontalAxis = m_PrimaryHorizontalAxis;
            m_PlotArea.SecondaryVerticalAxis = m_SecondaryVerticalAxis;
            m_PlotArea.SecondaryHorizontalAxis = m_SecondaryHorizontalAxis;

            m_PlotArea.SeriesCollection = m_SeriesCollection;

            //プロットエリアを描画
            m_PlotArea.Draw();

            //目盛りの描画
            GraphViewTools.DrawLabel(this.TargetGraphics, m_PrimaryVerticalAxis.ValueLabelCollection);
            GraphViewTools.DrawLabel(this.TargetGraphics, m_PrimaryHorizontalAxis.ValueLabelCollection);

            GraphViewTools.DrawLabel(this.TargetGraphics, m_SecondaryVerticalAxis.ValueLabelCollection);

            //文字描画
            //主軸縦軸の単位描画
            if (!String.IsNullOrEmpty(m_PrimaryVerticalAxis.UnitLabel.Text))
            {
                // Centres the caption on the plot area's left edge and lifts it above the plot top
                // by its own height plus top and bottom padding. For example, left X 60, a caption
                // 30 wide and 14 high, plot top 50 and padding 3 give (45, 30). If X falls left of
                // AreaPadding.Right, it is reset to 3 so the caption stays inside the area.
                m_PrimaryVerticalAxis.UnitLabel.Location = new PointF(
                    m_PlotArea.LeftBottomPoint.X - m_PrimaryVerticalAxis.UnitLabel.TextRectangle.Width / 2,
                    m_PlotArea.RightTopPoint.Y - m_PrimaryVerticalAxis.UnitLabel.TextRectangle.Height - AreaPadding.Top - AreaPadding.Bottom);

                //領域の左端からはみ出す場合は位置を補正
                if (m_PrimaryVerticalAxis.UnitLabel.Location.X < AreaPadding.Right)
                    m_PrimaryVerticalAxis.UnitLabel.Location = new PointF(3f, m_PrimaryVerticalAxis.UnitLabel.Location.Y);

                // DrawLabel is given a one-item list so the unit caption is drawn the same way as
                // the value labels.
                GraphViewTools.DrawLabel(TargetGraphics, new List<GraphLabel> { m_PrimaryVerticalAxis.UnitLabel });
            }

            //従縦軸の単位描画
            if (!String.IsNullOrEmpty(m_SecondaryVerticalAxis.UnitLabel.Text) && m_SecondaryVerticalAxis.ScaleCount != 0)
            {
                // The secondary caption needs both text and a nonzero ScaleCount. It is centred on
                // the plot's right edge at the same height as the primary caption, then pulled
                // left so it ends AreaPadding.Left inside the area's right edge. For example, area
                // right 400, padding 3 and a caption 40 wide centred at 380 would end at 420, so X
                // becomes 357.
                m_SecondaryVerticalAxis.UnitLabel.Location = new PointF(
                    m_PlotArea.RightTopPoint.X - m_SecondaryVerticalAxis.UnitLabel.TextRectangle.Width / 2,
                    m_PlotArea.RightTopPoint.Y - m_SecondaryVerticalAxis.UnitLabel.TextRectangle.Height - AreaPadding.Top - AreaPadding.Bottom);

                //領域の右端からはみ出す場合は位置を補正
                if (m_SecondaryVerticalAxis.UnitLabel.Location.X + m_SecondaryVerticalAxis.UnitLabel.TextRectangle.Width > this.AreaRectangle.Right - AreaPadding.Left)
                    m_SecondaryVerticalAxis.UnitLabel.Location = new PointF(AreaRectangle.Right - AreaPadding.Left - m_SecondaryVerticalAxis.UnitLabel.TextRectangle.Width, m_SecondaryVerticalAxis.UnitLabel.Location.Y);

                GraphViewTools.DrawLabel(TargetGraphics, new List<GraphLabel> { m_SecondaryVerticalAxis.UnitLabel });
            }
        }

        /// <summary>
        /// プロットエリアの領域を決定する
        /// </summary>
        protected virtual void CreatePlotAreaRectangle()
        {
            // X adds up, from the area's left: padding, the widest primary vertical value label,
            // padding, margin and the plot's own left margin. Y stacks padding, the primary unit
            // caption height, padding, the tallest secondary horizontal label, margin and the
            // plot's top margin. With defaults of 3, area X 0 and a widest label of 40, X =
            // 3+40+3+3+3 = 52.
            m_PlotArea.Location = new PointF(
                this.AreaRectangle.X + AreaPadding.Right + GraphAreasTools.MaximumLavelWidth(m_PrimaryVerticalAxis.ValueLabelCollection) + AreaPadding.Left + AreaMargin.Right + m_PlotArea.AreaMargin.Left,
                this.AreaRectangle.Y + AreaPadding.Bottom + m_PrimaryVerticalAxis.UnitLabel.TextRectangle.Height + AreaPadding.Bottom + GraphAreasTools.MaximumLavelHeight(m_SecondaryHorizontalAxis.ValueLabelCollection) + AreaMargin.Bottom + m_PlotArea.AreaMargin.Top);

            // Location must be set first because width and height are measured from the plot's new
            // X and Y to the far edges. Margins, padding and the widest secondary vertical or
            // tallest primary horizontal label are then subtracted. For example, area X 0, width
            // 400, plot X 52, secondary labels 30 wide and all margins 3 give 400-52-3-3-3-30-3 =
            // 306.
            m_PlotArea.AreaRectangle = new RectangleF(this.m_PlotArea.X, this.m_PlotArea.Y,
                this.AreaRectangle.X + this.AreaRectangle.Width - this.m_PlotArea.X - this.m_PlotArea.AreaMargin.Right - AreaMargin.Left - AreaPadding.Right - GraphAreasTools.MaximumLavelWidth(m_SecondaryVerticalAxis.ValueLabelCollection) - AreaMargin.Left,
                AreaRectangle.Y + AreaRectangle.Height - m_PlotArea.Y - m_PlotArea.AreaMargin.Bottom - AreaMargin.Top - AreaPadding.Bottom - GraphAreasTools.MaximumLavelHeight(m_PrimaryHorizontalAxis.ValueLabelCollection) - AreaPadding.Top);
        }

    }
}
