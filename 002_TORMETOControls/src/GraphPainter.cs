/*
 * Renders a graph into an off-screen bitmap and shows value tooltips for the data points under the
 * mouse. InitializeGraph sizes a canvas from the view setting and builds the plot, title,
 * axis-title and explanatory areas on one shared Graphics. SetAreaSetting then copies fonts,
 * colors, borders and visibility from the setting into those areas. Draw lays the areas out,
 * paints them in a fixed order, and passes a copy of the canvas to the box or keeps it as the
 * print image. Mouse handlers record the data point under the cursor, and a 100 ms timer turns a
 * still cursor into a hover tooltip once the configured delay has passed.
 */
namespace TORMETO.Controls
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Windows.Forms;

    /// <summary>
    /// グラフ描画処理クラス
    /// </summary>
    public class GraphPainter
    {
        #region フィールド

        private GraphArea m_GraphArea;
        private GraphTitleArea m_TitleArea;
        private GraphTitleArea m_PrimaryVerticalTitleArea;
        private GraphTitleArea m_SecondaryVerticalTitleArea;
        private GraphTitleArea m_PrimaryHorizontalTitleArea;
        private GraphTitleArea m_SecondaryHorizontalTitleArea;
        private GraphExplanatoryArea m_ExplanatoryArea;
        /// <summary>
        /// Series shared by reference with the graph area and explanatory area at each draw. Hit
        /// testing and tooltip titles also search this collection, so a replacement set through the
        /// property is used from the next draw or mouse move.
        /// </summary>
        private GraphDataSeriesCollection m_SeriesCollection = new GraphDataSeriesCollection();
        private GraphViewSetting m_ViewSetting;
        private TormetoGraphBox m_TargetGraph;
        /// <summary>
        /// Off-screen canvas that every area draws on through m_MainGraphics. InitializeGraphArea
        /// disposes it and replaces it.
        /// </summary>
        private Image m_TargetImage;
        /// <summary>
        /// Only Draw with GraphImageType.Print sets this, so it stays null until a print draw has
        /// run.
        /// </summary>
        private Image m_PrintImage;
        /// <summary>
        /// Graphics over m_TargetImage. Every area is constructed with this instance in
        /// InitializeGraph, so it is recreated together with them rather than swapped alone.
        /// </summary>
        private Graphics m_MainGraphics;
        private ToolTip m_ValueTip = new ToolTip();
        private Timer m_HoverTimer = new Timer();
        /// <summary>
        /// Data point currently under the cursor. GraphMouseMove sets it and GraphMouseLeave clears
        /// it. While it is null, click handling and hover tooltips do nothing.
        /// </summary>
        private GraphData m_TargetData;
        /// <summary>
        /// Last cursor position in control coordinates; the hover tooltip is anchored here.
        /// </summary>
        private Point m_HoverPoint = new Point();
        /// <summary>
        /// Milliseconds the cursor has stayed still. Each timer tick adds to it and every mouse
        /// move resets it to 0.
        /// </summary>
        private int m_HoverTime = 0;

        #endregion

        #region プロパティ

        /// <summary>
        /// グラフ描画用エリアを取得または設定します。
        /// </summary>
        protected GraphArea GraphArea
        {
            get { return this.m_GraphArea; }
            set { this.m_GraphArea = value; }
        }

        /// <summary>
        /// タイトル描画用エリアを取得または設定します。
        /// </summary>
        /// <value>
        /// タイトル描画用エリア
        /// </value>
        protected GraphTitleArea TitleArea
        {
            get { return this.m_TitleArea; }
            set { this.m_TitleArea = value; }
        }

        /// <summary>
        /// 主縦軸の縦書きのタイトル描画用エリアを取得または設定します。
        /// </summary>
        /// <value>
        /// 主縦軸の縦書きのタイトル描画用エリア
        /// </value>
        protected GraphTitleArea PrimaryVerticalTitleArea
        {
            get { return this.m_PrimaryVerticalTitleArea; }
            set { this.m_PrimaryVerticalTitleArea = value; }
        }

        /// <summary>
        /// 副縦軸の縦書きのタイトル描画用エリアを取得または設定します。
        /// </summary>
        /// <value>
        /// 副縦軸の縦書きのタイトル描画用エリア
        /// </value>
        protected GraphTitleArea SecondaryVerticalTitleArea
        {
            get { return this.m_SecondaryVerticalTitleArea; }
            set { this.m_SecondaryVerticalTitleArea = value; }
        }

        /// <summary>
        /// 主横軸のタイトル描画用エリアを取得または設定します。
        /// </summary>
        /// <value>
        /// 主横軸のタイトル描画用エリア
        /// </value>
        protected GraphTitleArea PrimaryHorizontalTitleArea
        {
            get { return this.m_PrimaryHorizontalTitleArea; }
            set { this.m_PrimaryHorizontalTitleArea = value; }
        }

        /// <summary>
        /// 副横軸のタイトル描画用エリアを取得または設定します。
        /// </summary>
        /// <value>
        /// 副横軸のタイトル描画用エリア
        /// </value>
        protected GraphTitleArea SecondaryHorizontalTitleArea
        {
            get { return this.m_SecondaryHorizontalTitleArea; }
            set { this.m_SecondaryHorizontalTitleArea = value; }
        }

        /// <summary>
        /// 説明エリア描画用エリアを取得または設定します。
        /// </summary>
        protected GraphExplanatoryArea ExplanatoryArea
        {
            get { return this.m_ExplanatoryArea; }
            set { this.m_ExplanatoryArea = value; }
        }

        /// <summary>
        /// 表示設定を取得または設定します。
        /// </summary>
        protected GraphViewSetting ViewSetting
        {
            get { return this.m_ViewSetting; }
            set { this.m_ViewSetting = value; }
        }

        /// <summary>
        /// 系列情報を保持するコレクション
        /// </summary>
        /// <value>
        /// 系列情報を保持するコレクション
        /// </value>
        public GraphDataSeriesCollection SeriesCollection
        {
            get { return this.m_SeriesCollection; }
            // The areas receive the new collection only when the next draw assigns it to them.
            set { this.m_SeriesCollection = value; }
        }

        /// <summary>
        /// 画像を取得または設定します。
        /// </summary>
        protected Image TargetImage
        {
            get { return this.m_TargetImage; }
            set { this.m_TargetImage = value; }
        }

        /// <summary>
        /// 印刷用画像を取得します。
        /// </summary>
        public Image PrintImage
        {
            // Null until Draw(GraphImageType.Print) has run. After that it holds a bitmap separate
            // from the live canvas.
            get { return this.m_PrintImage; }
        }

        /// <summary>
        /// 描画先のグラフィッククラスを取得または設定します。
        /// </summary>
        public Graphics MainGraphics
        {
            get { return this.m_MainGraphics; }
            // The areas were constructed with the previous instance, so setting this alone does
            // not redirect their drawing.
            set { this.m_MainGraphics = value; }
        }

        /// <summary>
        /// グラフ描画対象を取得または設定します。
        /// </summary>
        public TormetoGraphBox TargetGraph
        {
            get { return this.m_TargetGraph; }
            set { this.m_TargetGraph = value; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="GraphPainter"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public GraphPainter(TormetoGraphBox targetGraph, GraphViewSetting viewSetting)
        {
            // InitializeGraph reads both fields: GraphSize from the setting and Padding from the
            // box. Both must therefore be stored, and non-null, before it is called.
            this.m_TargetGraph = targetGraph;
            this.m_ViewSetting = viewSetting;

            // The 100 ms interval is also the step added to m_HoverTime on each tick, so the hover
            // delay is resolved in 100 ms steps.
            this.m_HoverTimer.Interval = 100;
            this.m_HoverTimer.Tick += HoverTimer_Tick;
            // The timer runs from construction onward, but a tick does nothing until a data point
            // is hovered.
            this.m_HoverTimer.Start();

            // グラフ描画に必要なクラスをインスタンス化
            this.InitializeGraph();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// グラフの描画情報をセットします。
        /// </summary>
        /// <param name="targetGraph">対象グラフ</param>
        /// <param name="viewSetting">描画情報</param>
        public void SetSetting(TormetoGraphBox targetGraph, GraphViewSetting viewSetting)
        {
            // Only the references change. The areas keep the styles and size from the previous
            // setting until InitializeGraph or InitializeGraphArea runs. Restarting the timer
            // covers the case where a tick stopped it after the previous box was disposed.
            this.m_TargetGraph = targetGraph;
            this.m_ViewSetting = viewSetting;
            this.m_HoverTimer.Start();
        }

        /// <summary>
        /// ホバーエフェクト用タイマーのイベントを処理します。
        /// </summary>
        /// <param name="sender">イベント発行元のオブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void HoverTimer_Tick(object sender, EventArgs e)
        {
            // Once the control is gone the timer has nothing left to serve, so it is stopped;
            // SetSetting starts it again for the next box.
            if (this.m_TargetGraph.IsDisposed)
            {
                this.m_HoverTimer.Stop();
                return;
            }

            // With TipInitialDelay at 500, the tip first appears on the sixth tick after the last
            // mouse move, when the total reaches 600 and so exceeds 500.
            this.m_HoverTime += this.m_HoverTimer.Interval;

            // 初期遅延時間の経過後、ホバー中のデータのツールチップを表示
            if ((this.m_ViewSetting.TipType & ValueTipType.Hover) != ValueTipType.None
                && this.m_HoverTime > this.m_ViewSetting.TipInitialDelay
                && this.m_TargetData != null)
            {
                // When no series in the current collection owns the hovered point, the tip is
                // hidden instead of being shown without a title.
                if (this.m_SeriesCollection.FindParent(this.m_TargetData) == null)
                {
                    // Hide is only called while the control still exists.
                    if (!this.m_TargetGraph.IsDisposed)
                    {
                        this.m_ValueTip.Hide(this.m_TargetGraph);
                    }

                    return;
                }

                // Show is called again on every tick while the conditions hold. The tip sits half
                // a cursor width left of the pointer and one cursor height below it. Unlike the
                // click tip, the hover text carries no unit label.
                this.m_ValueTip.ToolTipTitle = this.m_SeriesCollection.FindParent(this.m_TargetData).Name;
                this.m_ValueTip.Show(this.m_TargetData.Value.ToString(this.ToolTipFormat),
                    this.m_TargetGraph,
                    this.m_HoverPoint.X - this.m_TargetGraph.Cursor.Size.Width / 2,
                    this.m_HoverPoint.Y + this.m_TargetGraph.Cursor.Size.Height);
            }
        }

        /// <summary>
        /// ツールチップ表示のフォーマットを取得します。
        /// </summary>
        private string ToolTipFormat
        {
            get
            {
                // Builds a grouped number format with one "0" per decimal place. With DecimalPlace
                // 2 the format is "#,##0.00", so 1234.567 becomes "1,234.57".
                string tipFormat = "#,##0.";
                for (int i = 0; i < this.m_TargetGraph.DecimalPlace; i++)
                {
                    tipFormat += "0";
                }

                return tipFormat;
            }
        }

        /// <summary>
        /// マウス カーソルがコントロールの境界をポイントします。
        /// </summary>
        internal void GraphMouseLeave()
        {
            // With the target cleared, the tick's null check blocks any pending hover tooltip from
            // reappearing after the cursor has left.
            this.m_TargetData = null;

            // ツールチップ非表示
            this.m_ValueTip.Hide(this.m_TargetGraph);
        }

        /// <summary>
        /// コントロールでマウスのクリック操作を行います。
        /// </summary>
        /// <param name="clickPoint">カーソル位置</param>
        /// <param name="mouseButton">マウスの操作タイプを指定します。</param>
        internal virtual void GraphMouseClick(Point clickPoint, MouseButtons mouseButton)
        {
            // アイテム取得
            if (this.m_TargetData == null)
            {
                // Clicks on empty space, including right clicks, are ignored.
                return;
            }

            // ツールチップ表示
            if (mouseButton == MouseButtons.Left && (this.m_ViewSetting.TipType & ValueTipType.Click) != ValueTipType.None)
            {
                // A left click with the Click flag shows the tip and returns without reaching the
                // right-click branch.
                this.ShowGraphDataToolTip(clickPoint);

                return;
            }

            // 右クリックメニューの編集
            if (mouseButton == MouseButtons.Right && this.m_ViewSetting.RightClick != null)
            {
                // The menu this delegate returns is not used here. DrawGraphImage is the place
                // that assigns its result to the box's ContextMenuStrip.
                this.m_ViewSetting.RightClick();
            }
        }

        /// <summary>
        /// グラフデータのツールチップ表示を行います。
        /// </summary>
        /// <param name="clickPoint">カーソル位置</param>
        protected virtual void ShowGraphDataToolTip(Point clickPoint)
        {
            if (this.m_TargetData == null)
            {
                return;
            }

            // The owning series supplies both the title and the axis whose unit label is appended.
            GraphDataSeries selectSeries = this.m_SeriesCollection.FindParent(this.m_TargetData);

            // ツールチップ表示の要求
            this.m_ValueTip.ToolTipTitle = selectSeries.Name;

            // A series on the Primary axis takes the primary vertical unit label, and any other
            // TargetAxis value takes the secondary one. For example, 1234.5 with one decimal place
            // and unit "kg" shows as "1,234.5kg".
            string unitLabel = selectSeries.TargetAxis == TargetAxisType.Primary ? this.m_GraphArea.PrimaryVerticalAxis.UnitLabel.Text : this.m_GraphArea.SecondaryVerticalAxis.UnitLabel.Text;

            this.m_ValueTip.Show(this.m_TargetData.Value.ToString(this.ToolTipFormat) + unitLabel,
                this.m_TargetGraph,
                clickPoint.X - this.m_TargetGraph.Cursor.Size.Width / 2,
                clickPoint.Y + this.m_TargetGraph.Cursor.Size.Height);
        }

        /// <summary>
        /// コントロール上でのマウス移動を行います。
        /// </summary>
        /// <param name="cursorPoint">カーソル位置</param>
        protected internal virtual void GraphMouseMove(Point cursorPoint)
        {
            // Any movement restarts the hover delay, even when the cursor stays on the same point.
            this.m_HoverTime = 0;

            // When neither tooltips nor a context menu are in use, hit testing is skipped, and the
            // cursor and target are left unchanged.
            if (this.m_ViewSetting.TipType == ValueTipType.None
                && this.m_TargetGraph.ContextMenuStrip == null)
            {
                return;
            }

            this.m_HoverPoint = cursorPoint;
            GraphData targetData = this.m_SeriesCollection.GetData(cursorPoint);

            // マウスポインタがほかのデータの項目に当たった場合を考慮
            if (targetData != this.m_TargetData)
            {
                // The tip is hidden when the pointer moves onto a different point or off all
                // points. Staying on the same point leaves a shown tip in place.
                this.m_ValueTip.Hide(this.m_TargetGraph);
            }

            if (targetData == null)
            {
                this.m_TargetData = null;
                // The default cursor signals empty space.
                this.m_TargetGraph.Cursor = Cursors.Default;
                return;
            }

            // The hand cursor marks a point that can be clicked.
            this.m_TargetGraph.Cursor = Cursors.Hand;
            this.m_TargetData = targetData;
        }

        /// <summary>
        /// グラフ描画で使用するクラスをインスタンス化します。
        /// </summary>
        public virtual void InitializeGraph()
        {
            // A new bitmap is made on every call. InitializeGraphArea disposes the previous one
            // first, but a direct call to this method does not.
            this.m_TargetImage = new Bitmap(this.m_ViewSetting.GraphSize.Width, this.m_ViewSetting.GraphSize.Height);
            this.m_MainGraphics = Graphics.FromImage(this.m_TargetImage);
            // Anti-aliasing is used for both text and shapes on the canvas.
            this.m_MainGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            this.m_MainGraphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Every area shares the one Graphics, so all of them draw onto m_TargetImage.
            this.m_GraphArea = new GraphArea(this.m_MainGraphics);
            this.m_TitleArea = new GraphTitleArea(this.m_MainGraphics);

            this.m_PrimaryVerticalTitleArea = new GraphTitleArea(this.m_MainGraphics);
            // Titles beside the vertical axes are marked vertical; the two horizontal-axis titles
            // keep the default.
            this.m_PrimaryVerticalTitleArea.IsDirectionVertical = true;
            this.m_SecondaryVerticalTitleArea = new GraphTitleArea(this.m_MainGraphics);
            this.m_SecondaryVerticalTitleArea.IsDirectionVertical = true;

            this.m_PrimaryHorizontalTitleArea = new GraphTitleArea(this.m_MainGraphics);
            this.m_SecondaryHorizontalTitleArea = new GraphTitleArea(this.m_MainGraphics);

            // The explanatory area gets the canvas width minus the box's left and right padding
            // minus 12. For example, 800 - 10 - 10 - 12 = 768.
            this.m_ExplanatoryArea = new GraphExplanatoryArea(this.m_MainGraphics, this.m_ViewSetting.GraphSize.Width - this.m_TargetGraph.Padding.Left - this.m_TargetGraph.Padding.Right - 12);

            // Styles are applied only after every area exists, because SetAreaSetting writes into
            // all of them.
            this.SetAreaSetting();
        }

        /// <summary>
        /// 描画クラスの情報をセットします。
        /// </summary>
        protected virtual void SetAreaSetting()
        {
            // The graph area and its plot area take bar spacing, the four axes, fonts and colors
            // from the setting.
            this.m_GraphArea.BarInterval = this.m_ViewSetting.BarInterval;
            this.m_GraphArea.PrimaryVerticalAxis = this.m_ViewSetting.PrimaryVerticalAxis;
            this.m_GraphArea.SecondaryVerticalAxis = this.m_ViewSetting.SecondaryVerticalAxis;
            this.m_GraphArea.PrimaryHorizontalAxis = this.m_ViewSetting.PrimaryHorizontalAxis;
            this.m_GraphArea.SecondaryHorizontalAxis = this.m_ViewSetting.SecondaryHorizontalAxis;
            this.m_GraphArea.StandardFont = this.m_ViewSetting.GraphFont;
            this.m_GraphArea.StandardFontColor = this.m_ViewSetting.GraphForeColor;
            this.m_GraphArea.BorderColor = this.m_ViewSetting.AreaBorderColor;
            this.m_GraphArea.BackColor = this.m_ViewSetting.GraphBackColor;
            this.m_GraphArea.PlotArea.BorderStyle = this.m_ViewSetting.PlotAreaBorderStyle;
            this.m_GraphArea.PlotArea.LineColor = this.m_ViewSetting.GraphLineColor;
            this.m_GraphArea.PlotArea.BackColor = this.m_ViewSetting.PlotAreaBackColor;
            this.m_GraphArea.PlotArea.ColorType = this.m_ViewSetting.GraphColorType;
            this.m_GraphArea.PlotArea.StandardFont = this.m_ViewSetting.GraphFont;
            this.m_GraphArea.PlotArea.StandardFontColor = this.m_ViewSetting.GraphForeColor;
            this.m_GraphArea.PlotArea.BorderColor = this.m_ViewSetting.AreaBorderColor;

            // GraphArrange reads Place later to decide which edge of the canvas to reserve for
            // this area.
            this.m_ExplanatoryArea.BorderStyle = this.m_ViewSetting.ExplanatoryAreaBorderStyle;
            this.m_ExplanatoryArea.Place = this.m_ViewSetting.ExplanatoryType;
            this.m_ExplanatoryArea.BackColor = this.m_ViewSetting.ExplanatoryBackColor;
            this.m_ExplanatoryArea.ColorType = this.m_ViewSetting.GraphColorType;
            this.m_ExplanatoryArea.StandardFont = this.m_ViewSetting.GraphFont;
            this.m_ExplanatoryArea.StandardFontColor = this.m_ViewSetting.GraphForeColor;
            this.m_ExplanatoryArea.BorderColor = this.m_ViewSetting.AreaBorderColor;

            this.m_TitleArea.TitleText = this.m_ViewSetting.GraphTitle;
            this.m_TitleArea.BorderStyle = this.m_ViewSetting.GraphTitleBorderStyle;
            this.m_TitleArea.StandardFont = this.m_ViewSetting.GraphTitleFont;
            this.m_TitleArea.StandardFontColor = this.m_ViewSetting.GraphTitleFontColor;
            this.m_TitleArea.BorderColor = this.m_ViewSetting.AreaBorderColor;

            // Each axis title takes its text and border style from its own axis, and shares the
            // graph font, fore color and border color.
            this.m_PrimaryVerticalTitleArea.TitleText = this.m_ViewSetting.PrimaryVerticalAxis.Title;
            this.m_PrimaryVerticalTitleArea.BorderStyle = this.m_ViewSetting.PrimaryVerticalAxis.TitleBorderStyle;
            this.m_PrimaryVerticalTitleArea.StandardFont = this.m_ViewSetting.GraphFont;
            this.m_PrimaryVerticalTitleArea.StandardFontColor = this.m_ViewSetting.GraphForeColor;
            this.m_PrimaryVerticalTitleArea.BorderColor = this.m_ViewSetting.AreaBorderColor;

            this.m_PrimaryHorizontalTitleArea.TitleText = this.m_ViewSetting.PrimaryHorizontalAxis.Title;
            this.m_PrimaryHorizontalTitleArea.BorderStyle = this.m_ViewSetting.PrimaryHorizontalAxis.TitleBorderStyle;
            this.m_PrimaryHorizontalTitleArea.StandardFont = this.m_ViewSetting.GraphFont;
            this.m_PrimaryHorizontalTitleArea.StandardFontColor = this.m_ViewSetting.GraphForeColor;
            this.m_PrimaryHorizontalTitleArea.BorderColor = this.m_ViewSetting.AreaBorderColor;

            this.m_SecondaryVerticalTitleArea.TitleText = this.m_ViewSetting.SecondaryVerticalAxis.Title;
            this.m_SecondaryVerticalTitleArea.BorderStyle = this.m_ViewSetting.SecondaryVerticalAxis.TitleBorderStyle;
            this.m_SecondaryVerticalTitleArea.StandardFont = this.m_ViewSetting.GraphFont;
            this.m_SecondaryVerticalTitleArea.StandardFontColor = this.m_ViewSetting.GraphForeColor;
            this.m_SecondaryVerticalTitleArea.BorderColor = this.m_ViewSetting.AreaBorderColor;

            this.m_SecondaryHorizontalTitleArea.TitleText = this.m_ViewSetting.SecondaryHorizontalAxis.Title;
            this.m_SecondaryHorizontalTitleArea.BorderStyle = this.m_ViewSetting.SecondaryHorizontalAxis.TitleBorderStyle;
            this.m_SecondaryHorizontalTitleArea.StandardFont = this.m_ViewSetting.GraphFont;
            this.m_SecondaryHorizontalTitleArea.StandardFontColor = this.m_ViewSetting.GraphForeColor;
            this.m_SecondaryHorizontalTitleArea.BorderColor = this.m_ViewSetting.AreaBorderColor;

            // GraphArrange positions every area whatever these flags say.
            this.m_ExplanatoryArea.Visible = this.m_ViewSetting.UseExplanatory;
            this.m_TitleArea.Visible = this.m_ViewSetting.UseGraphTitle;
            this.m_PrimaryHorizontalTitleArea.Visible = this.m_ViewSetting.PrimaryHorizontalAxis.UseTitle;
            this.m_PrimaryVerticalTitleArea.Visible = this.m_ViewSetting.PrimaryVerticalAxis.UseTitle;
            this.m_SecondaryHorizontalTitleArea.Visible = this.m_ViewSetting.SecondaryHorizontalAxis.UseTitle;
            this.m_SecondaryVerticalTitleArea.Visible = this.m_ViewSetting.SecondaryVerticalAxis.UseTitle;
        }

        /// <summary>
        /// 描画クラスをクリアします。
        /// </summary>
        public void InitializeGraphArea()
        {
            // The image and its Graphics are disposed together. Both are rebuilt, along with all
            // areas, by the call below.
            if (this.m_TargetImage != null)
            {
                this.m_TargetImage.Dispose();
                this.m_MainGraphics.Dispose();
            }

            // グラフ描画に必要なクラスをインスタンス化
            this.InitializeGraph();
        }

        /// <summary>
        /// グラフを描画します。
        /// </summary>
        /// <param name="imageType">画像の種類を指定</param>
        public void Draw(GraphImageType imageType)
        {
            // The canvas is wiped with the graph area's back color before any area draws, so
            // nothing from the previous frame remains.
            this.m_MainGraphics.Clear(this.GraphArea.BackColor);

            switch (imageType)
            {
                // メイン画像
                case GraphImageType.Main:
                    // new Bitmap copies the canvas, so the box's image is not altered by later
                    // redraws into m_TargetImage.
                    this.m_TargetGraph.Image = new Bitmap(this.DrawGraphImage());
                    break;

                // 印刷用画像
                case GraphImageType.Print:
                    // The print copy is kept separately from the on-screen image. For any other
                    // imageType value the canvas is cleared and nothing else happens.
                    this.m_PrintImage = new Bitmap(this.DrawGraphImage());
                    break;
            }
        }

        /// <summary>
        /// 画像を生成します。
        /// </summary>
        protected virtual Image DrawGraphImage()
        {
            // Assigned before arranging, so the explanatory area has the current series when it is
            // placed and drawn.
            this.m_ExplanatoryArea.SeriesCollection = this.m_SeriesCollection;

            // グラフ各オブジェクトの配置決定とサイズ更新
            this.GraphArrange();

            // タイトルエリアの描画
            this.DrawTitleArea();

            // 説明表エリアの描画
            this.DrawExplanatoryArea();

            // グラフエリアの描画
            this.DrawGraphArea();

            // グラフの描画
            this.DrawGraph();

            // The context menu is rebuilt from the delegate on every draw.
            if (this.m_ViewSetting.RightClick != null)
            {
                this.m_TargetGraph.ContextMenuStrip = this.m_ViewSetting.RightClick();
            }

            // Returns the live shared canvas, which Draw copies before handing it out.
            return this.m_TargetImage;
        }

        /// <summary>
        /// グラフ配置を行います。
        /// </summary>
        protected virtual void GraphArrange()
        {
            // Centres the main title horizontally at its top margin. With a width of 800 and a
            // title width of 200, x is 400 - 100 = 300.
            this.m_TitleArea.Location = new PointF(
                this.m_ViewSetting.GraphSize.Width / 2 - this.m_TitleArea.AreaRectangle.Width / 2,
                this.m_TitleArea.AreaMargin.Top);

            // Starts at zero on all sides. Only the edge named by Place gets a value: the area's
            // size plus both of its margins. For Top with height 40 and margins 5/5, Top is 50. An
            // unmatched Place reserves nothing.
            Padding arrangePadding = new Padding();

            switch (this.m_ExplanatoryArea.Place)
            {
                // 上
                case ExplanatoryPlaceType.Top:
                    this.m_ExplanatoryArea.Location = new PointF(
                        this.m_ViewSetting.GraphSize.Width / 2 - this.m_ExplanatoryArea.Width / 2,
                        this.m_TitleArea.AreaRectangle.Bottom + this.m_TitleArea.AreaMargin.Bottom + this.m_ExplanatoryArea.AreaMargin.Top);

                    arrangePadding.Top = (int)this.m_ExplanatoryArea.Height + this.m_ExplanatoryArea.AreaMargin.Top
                        + this.m_ExplanatoryArea.AreaMargin.Bottom;
                    break;

                // 下
                case ExplanatoryPlaceType.Bottm:

                    // With height 600, box top padding 10, bottom margin 5 and area height 40, y
                    // is 600 - 10 - 5 - 40 - 6 = 539.
                    this.m_ExplanatoryArea.Location = new PointF(this.m_ViewSetting.GraphSize.Width / 2 - this.m_ExplanatoryArea.Width / 2,
                        this.m_ViewSetting.GraphSize.Height - this.m_TargetGraph.Padding.Top - this.m_ExplanatoryArea.AreaMargin.Bottom
                            - this.m_ExplanatoryArea.Height - 6);

                    arrangePadding.Bottom = (int)this.m_ExplanatoryArea.Height + this.m_ExplanatoryArea.AreaMargin.Top
                        + this.m_ExplanatoryArea.AreaMargin.Bottom;
                    break;

                // 左
                case ExplanatoryPlaceType.Left:
                    // Placed at the left edge and centred vertically on the canvas.
                    this.m_ExplanatoryArea.Location = new PointF(
                        this.m_TargetGraph.Padding.Right + this.m_ExplanatoryArea.AreaMargin.Left,
                        this.m_ViewSetting.GraphSize.Height / 2 - this.m_ExplanatoryArea.Height / 2);

                    arrangePadding.Left = (int)this.m_ExplanatoryArea.Width + this.m_ExplanatoryArea.AreaMargin.Left
                        + this.m_ExplanatoryArea.AreaMargin.Right;
                    break;

                // 右
                case ExplanatoryPlaceType.Right:
                    // The right-side counterpart of the bottom case: x is measured back from the
                    // canvas width, including the extra 6, and the area is centred vertically.
                    this.m_ExplanatoryArea.Location = new PointF(
                        this.m_ViewSetting.GraphSize.Width - this.m_TargetGraph.Padding.Left - this.m_ExplanatoryArea.AreaMargin.Right
                            - this.m_ExplanatoryArea.Width - 6,
                        this.m_ViewSetting.GraphSize.Height / 2 - this.m_ExplanatoryArea.Height / 2);

                    arrangePadding.Right = (int)this.m_ExplanatoryArea.Width + this.m_ExplanatoryArea.AreaMargin.Left
                        + this.m_ExplanatoryArea.AreaMargin.Right;
                    break;
            }

            // First pass. The vertical titles get their X now but keep their current Y. Their Y
            // depends on the graph area and is recomputed further down.
            this.m_PrimaryVerticalTitleArea.Location = new PointF(
                arrangePadding.Left + this.m_PrimaryVerticalTitleArea.AreaMargin.Left,
                this.m_PrimaryVerticalTitleArea.Y);

            // The secondary vertical title sits 12 px plus its margin inside the right reserve.
            this.m_SecondaryVerticalTitleArea.Location = new PointF(
                this.m_ViewSetting.GraphSize.Width - arrangePadding.Right - this.m_SecondaryVerticalTitleArea.AreaRectangle.Width
                    - this.m_SecondaryVerticalTitleArea.AreaMargin.Right - 12,
                this.m_SecondaryVerticalTitleArea.Y);

            // The primary horizontal title is pinned above the bottom reserve. Its X is settled
            // only after the graph area is known.
            this.m_PrimaryHorizontalTitleArea.Location = new PointF(
                this.m_PrimaryHorizontalTitleArea.X,
                this.m_ViewSetting.GraphSize.Height - arrangePadding.Bottom - this.m_PrimaryHorizontalTitleArea.AreaRectangle.Height - this.m_PrimaryHorizontalTitleArea.AreaMargin.Bottom);
            // Placed below the main title and the top reserve. Its X is borrowed from the primary
            // title for now and recentred at the end.
            this.m_SecondaryHorizontalTitleArea.Location = new PointF(
                this.m_PrimaryHorizontalTitleArea.X,
                this.m_TitleArea.Height + this.m_TitleArea.AreaMargin.Bottom + arrangePadding.Top + this.m_SecondaryHorizontalTitleArea.AreaMargin.Top);

            // The graph area's top-left corner lies just right of the primary vertical title and
            // just below the secondary horizontal title, margins included.
            this.m_GraphArea.Location = new PointF(
                this.m_PrimaryVerticalTitleArea.X + this.m_PrimaryVerticalTitleArea.Width + this.m_PrimaryVerticalTitleArea.AreaMargin.Right + this.m_GraphArea.AreaMargin.Left,
                this.m_SecondaryHorizontalTitleArea.Y + this.m_SecondaryHorizontalTitleArea.Height + this.m_SecondaryHorizontalTitleArea.AreaMargin.Bottom + this.m_GraphArea.AreaMargin.Top);

            // The size fills the gap up to the secondary vertical title and the primary horizontal
            // title. For example, X 60 with the secondary title at 740 and margins 5 + 5 gives a
            // width of 670.
            this.m_GraphArea.AreaRectangle = new RectangleF(
                this.m_GraphArea.X,
                this.m_GraphArea.Y,
                this.m_SecondaryVerticalTitleArea.X - this.m_SecondaryVerticalTitleArea.AreaMargin.Left - this.m_GraphArea.AreaMargin.Right - this.m_GraphArea.X,
                this.m_PrimaryHorizontalTitleArea.Y - this.m_PrimaryHorizontalTitleArea.AreaMargin.Top - this.m_GraphArea.AreaMargin.Bottom - this.m_GraphArea.Y);

            // Second pass. Now that the graph area's height is known, both vertical titles are
            // centred on it. This is why the graph area has to be computed between the two passes.
            this.m_PrimaryVerticalTitleArea.Location = new PointF(this.m_PrimaryVerticalTitleArea.X, this.m_GraphArea.Y + this.m_GraphArea.Height / 2 - this.m_PrimaryVerticalTitleArea.Height / 2);
            this.m_SecondaryVerticalTitleArea.Location = new PointF(this.m_SecondaryVerticalTitleArea.X, this.m_GraphArea.Y + this.m_GraphArea.Height / 2 - this.m_SecondaryVerticalTitleArea.Height / 2);

            // Both horizontal titles are centred on the graph area's width.
            this.m_PrimaryHorizontalTitleArea.Location = new PointF(
                this.m_GraphArea.X + this.m_GraphArea.Width / 2 - this.m_PrimaryHorizontalTitleArea.Width / 2,
                this.m_PrimaryHorizontalTitleArea.Y);

            this.m_SecondaryHorizontalTitleArea.Location = new PointF(
                this.m_GraphArea.X + this.m_GraphArea.Width / 2 - this.m_SecondaryHorizontalTitleArea.Width / 2,
                this.m_SecondaryHorizontalTitleArea.Y);
        }

        /// <summary>
        /// タイトルエリアの描画を行います。
        /// </summary>
        private void DrawTitleArea()
        {
            // Every title is drawn onto the shared canvas, using the positions set by
            // GraphArrange.
            this.m_TitleArea.Draw();
            this.m_PrimaryVerticalTitleArea.Draw();
            this.m_SecondaryVerticalTitleArea.Draw();
            this.m_PrimaryHorizontalTitleArea.Draw();
            this.m_SecondaryHorizontalTitleArea.Draw();
        }

        /// <summary>
        /// 説明表エリアの描画を行います。
        /// </summary>
        private void DrawExplanatoryArea()
        {
            this.m_ExplanatoryArea.Draw();
        }

        /// <summary>
        /// グラフエリアの描画を行います。
        /// </summary>
        protected virtual void DrawGraphArea()
        {
            // The graph area receives the series on every draw, just before painting.
            this.m_GraphArea.SeriesCollection = this.m_SeriesCollection;
            this.m_GraphArea.Draw();
        }

        /// <summary>
        /// グラフの描画を行います。
        /// </summary>
        protected void DrawGraph()
        {
            // Each series draws itself into the plot area through its own GraphDraw object, in
            // collection order. Where series overlap, later ones paint over earlier ones.
            this.m_SeriesCollection.ForEach((series) => series.GraphDraw.GraphDraw(series, this.m_GraphArea.PlotArea));
        }

        #endregion
    }
}
