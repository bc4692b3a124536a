/*
 * Turns business entities into a drawn graph. Data passes through converters into the painter's
 * series, then through the axis creator, and is finally drawn. CreateGraphPainter has to run
 * before DrawGraph or GetGraphImage, because preparing a draw reads the painter's series
 * collection, and a derived class has to assign AxisCreater or preparation throws. The order is:
 * SetGraphData hands the entity list to every converter, then each draw collects their series,
 * builds axes and lays out the area, and afterwards empties the converter list. Every designer
 * property reads or writes the one shared GraphViewSetting, and that same object is handed to the
 * painter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls
{
	/// <summary>
	/// グラフコントローラーの基底クラス
	/// </summary>
	[DefaultProperty("GraphTitle")]
	public abstract class GraphControllerBase : Component
	{
		/// <summary>
		/// イニシャライザです。
		/// </summary>
		public GraphControllerBase()
		{
			// この呼び出しはデザイナーで必要です。
			InitializeComponent();
		}

		#region 画家（ペインター）
		/// <summary>
		/// グラフを描く画家
		/// </summary>
		private GraphPainter m_Painter;

		/// <summary>
		/// グラフを描く画家
		/// </summary>
		[Browsable(false)]
		protected GraphPainter Painter
		{
			get { return m_Painter; }
			set { m_Painter = value; }
		}

		/// <summary>
		/// 画家を初期化します
		/// </summary>
		/// <param name="targetGraphBox">グラフを描くグラフボックス</param>
		public virtual void CreateGraphPainter(TormetoGraphBox targetGraphBox)
		{
			// カラーを再び設定する
			GraphViewTools.ResetRandom();

			// The box size is written into the shared setting before the painter is built or
			// rebound, so the painter starts from the box's current size.
			m_GraphViewSetting.GraphSize = targetGraphBox.Size;
			if (m_Painter == null)
			{
				m_Painter = new GraphPainter(targetGraphBox, m_GraphViewSetting);
			}
			else
			{
				// An existing painter is rebound rather than replaced, so mouse forwarding keeps
				// working on the same painter instance.
				m_Painter.SetSetting(targetGraphBox, m_GraphViewSetting);
			}
		}
		#endregion

		#region システムから呼ばれるメソッド

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// components exists only after InitializeComponent, and when disposing is false (the
			// finalizer path) managed objects must not be touched.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region デザイナサポート

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// デザイナサポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		/// <summary>
		/// グラフ描画のタイミングで実行するメソッド
		/// </summary>
		protected virtual void DrawGraph()
		{
			// Preparation has to come first, because Draw relies on the series, axes and layout it
			// produces.
			PrevDrawGraph();

			Painter.Draw(GraphImageType.Main);

			// This empties the converter list itself, not just their data. A later draw without
			// adding converters again has no series to show.
			m_ConverterCollection.Clear();
		}
		/// <summary>
		/// グラフ画像を作成する前の処理
		/// </summary>
		private void PrevDrawGraph()
		{
			// The check runs before anything is cleared, so a throw here leaves the painter's
			// previous series untouched.
			if (m_AxisCreater == null)
			{
				throw new Exception("軸を作成する機能が設定されていません。");
			}

			// Series are rebuilt on every draw so earlier data does not pile up. For example, two
			// converters that each return 3 series give exactly 6 series, not 6 added to the last
			// draw's total.
			this.m_Painter.SeriesCollection.Clear();

			// グラフの変換コレクションからデータを取得する
			m_ConverterCollection.ForEach((IGraphConverter converter) =>
				{
					this.m_Painter.SeriesCollection.AddRange(converter.ToGraphData());
				});

			// The axis creator gets the same collection instance the painter will draw, so the
			// axis ranges follow exactly those series.
			m_AxisCreater.SetGraphData(this.m_Painter.SeriesCollection);
			m_AxisCreater.CreateAxis();

			// グラフを右クリックしたときの処理を登録
			m_GraphViewSetting.RightClick = new GraphViewSetting.RightClickAction(GraphValueRightClick);

			// Layout runs last because it depends on the axes just created.
			Painter.InitializeGraphArea();
		}
		/// <summary>
		/// グラフを右クリックしたときの動作
		/// </summary>
		/// <returns></returns>
		public abstract ContextMenuStrip GraphValueRightClick();
		/// <summary>
		/// 引数からグラフのデータを設定します
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="businessEntityCollection">グラフのデータを作成するためのビジネスエンティティのコレクション</param>
		public virtual void SetGraphData<T>(List<T> businessEntityCollection) where T : class
		{
			// グラフの変換クラスにグラフのデータを設定する
			m_ConverterCollection.ForEach((IGraphConverter converter) =>
				{
					// Every converter receives the same list reference. With no converters nothing
					// happens, and the data is only held by the converters until the next draw
					// collects it.
					converter.SetGraphdata(businessEntityCollection);
				});
		}


		/// <summary>
		/// イメージを取得する
		/// </summary>
		/// <param name="imageType">画像の種類（メイン画像または印刷用画像）</param>
		public virtual Image GetGraphImage(GraphImageType imageType)
		{
			// The preparation is the same as in DrawGraph, so an image request also rebuilds
			// series and axes from the current converters.
			PrevDrawGraph();
			Image image = null;
			Painter.Draw(imageType);
			// For any imageType other than Main or Print, image stays null and null is returned.
			switch (imageType)
			{
				case GraphImageType.Main:
					// The main image is read back from the graph box after Draw has painted into
					// it.
					image = Painter.TargetGraph.Image;
					break;
				case GraphImageType.Print:
					image = Painter.PrintImage;
					break;
			}

			// The converter list is cleared only after the image has been taken, the same as at
			// the end of DrawGraph.
			m_ConverterCollection.Clear();

			return image;
		}

		/// <summary>
		/// Hidden keeps the designer from writing the converter list into generated code. The
		/// setter replaces the list reference outright.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		/// <summary>
		/// グラフのデータ変換クラスのコレクション
		/// </summary>
		/// <remarks>コントロールからデザイン時に表示させたくないため、シリアライズ属性をHiddenにしている。</remarks>
		public List<IGraphConverter> ConverterCollection
		{
			get { return m_ConverterCollection; }
			set { m_ConverterCollection = value; }
		}
		/// <summary>
		/// The list is created up front so SetGraphData and drawing can enumerate it before
		/// anything is assigned.
		/// </summary>
		private List<IGraphConverter> m_ConverterCollection = new List<IGraphConverter>();

		#region クリックイベント

		/// <summary>
		/// グラフをクリックしたときの動作
		/// </summary>
		/// <param name="clickPoint"></param>
		/// <param name="mouseButton"></param>
		internal void GraphMouseClick(Point clickPoint, MouseButtons mouseButton)
		{
			// 画家がいない場合は終了
			if (m_Painter == null)
			{
				// Mouse events that arrive before CreateGraphPainter are dropped silently.
				return;
			}

			// The click goes to the painter. The right-click menu it may use is wired into the
			// setting during draw preparation.
			m_Painter.GraphMouseClick(clickPoint, mouseButton);
		}
		#endregion

		#region マウス移動イベント
		/// <summary>
		/// マウスカーソルが移動したときのイベント
		/// </summary>
		/// <param name="cursorPoint"></param>
		internal void GraphMouseMove(Point cursorPoint)
		{
			// 画家がいない場合は終了
			if (m_Painter == null)
			{
				return;
			}

			// Cursor movement is forwarded unchanged. Whether a tip appears depends on the painter
			// and TipType.
			m_Painter.GraphMouseMove(cursorPoint);
		}
		#endregion

		#region マウスカーソルがグラフ外に移動したときのイベント
		/// <summary>
		/// マウスカーソルがグラフ外に移動したときのイベント
		/// </summary>
		internal void GraphMouseLeave()
		{
			// 画家がいない場合は終了
			if (m_Painter == null)
			{
				return;
			}

			// Leaving the graph area is forwarded so the painter can react. With no painter it is
			// ignored.
			m_Painter.GraphMouseLeave();
		}
		#endregion

		#region 軸を作成する機能


		/// <summary>
		/// 軸を作成する機能
		/// </summary>
		/// <remarks>グラフで使用する軸を作成する機能を登録します</remarks>
		[Browsable(false)]
		protected IAxisCreater AxisCreater
		{
			// Derived classes are expected to assign this before drawing, because preparation
			// throws when it is null.
			get { return m_AxisCreater; }
			set { m_AxisCreater = value; }
		}
		private IAxisCreater m_AxisCreater;
		#endregion

		#region グラフ表示設定

		/// <summary>
		/// グラフの表示設定
		/// </summary>
		protected GraphViewSetting ViewSetting
		{
			// All designer properties below read through this field, so swapping the object swaps
			// every value at once. In the code shown, the painter receives it only through
			// CreateGraphPainter.
			get { return m_GraphViewSetting; }
			set { m_GraphViewSetting = value; }
		}
		/// <summary>
		/// グラフの表示設定
		/// </summary>
		private GraphViewSetting m_GraphViewSetting = new GraphViewSetting();
		/// <summary>
		/// グラフのタイトルを取得/設定
		/// </summary>
		[DefaultValue("")]
		[Description("グラフのタイトルを設定します。")]
		[Category("グラフ設定")]
		public string GraphTitle
		{
			// This and the properties below have no storage of their own. The DefaultValue
			// attributes only tell the designer which values to skip when serializing; the real
			// starting values come from GraphViewSetting.
			get { return m_GraphViewSetting.GraphTitle; }
			set { m_GraphViewSetting.GraphTitle = value; }
		}
		/// <summary>
		/// タイトルを使用するかの設定
		/// </summary>
		[DefaultValue(true)]
		[Description("グラフのタイトルの表示・非表示を設定します。")]
		[Category("グラフ設定")]
		public bool UseGraphTitle
		{
			get { return m_GraphViewSetting.UseGraphTitle; }
			set { m_GraphViewSetting.UseGraphTitle = value; }
		}
		/// <summary>
		/// グラフのタイトルのフォント
		/// </summary>
		[DefaultValue(typeof(Font), "ＭＳ ゴシック, 10pt,style=Regular")]
		[Description("グラフのタイトルのフォントを設定します。")]
		[Category("グラフ設定")]
		public Font GraphTitleFont
		{
			get { return m_GraphViewSetting.GraphTitleFont; }
			set { m_GraphViewSetting.GraphTitleFont = value; }
		}
		/// <summary>
		/// グラフのタイトルのフォントのカラー
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[Description("グラフのタイトルのフォントカラーを設定します。")]
		[Category("グラフ設定")]
		public Color GraphTitleFontColor
		{
			get { return m_GraphViewSetting.GraphTitleFontColor; }
			set { m_GraphViewSetting.GraphTitleFontColor = value; }
		}
		/// <summary>
		/// グラフの背景色
		/// </summary>
		[DefaultValue(typeof(Color), "White")]
		[Description("グラフの背景色を設定します。")]
		[Category("グラフ設定")]
		public Color GraphBackColor
		{
			get { return m_GraphViewSetting.GraphBackColor; }
			set { m_GraphViewSetting.GraphBackColor = value; }
		}

		/// <summary>
		/// 左の値軸のタイトル
		/// </summary>
		[DefaultValue("")]
		[Description("グラフの左縦軸タイトルを設定します。")]
		[Category("グラフ設定")]
		public string PrimaryVerticalTitle
		{
			// Axis titles are written into the nested axis objects of the setting, so those axis
			// objects must exist.
			get { return m_GraphViewSetting.PrimaryVerticalAxis.Title; }
			set { m_GraphViewSetting.PrimaryVerticalAxis.Title = value; }
		}

		/// <summary>
		/// 下の項目軸のタイトル
		/// </summary>
		[DefaultValue("")]
		[Description("グラフの横軸タイトルを設定します。")]
		[Category("グラフ設定")]
		public string PrimaryHorizontalTitle
		{
			get { return m_GraphViewSetting.PrimaryHorizontalAxis.Title; }
			set { m_GraphViewSetting.PrimaryHorizontalAxis.Title = value; }
		}

		/// <summary>
		/// 右の値軸のタイトル
		/// </summary>
		[DefaultValue("")]
		[Description("グラフの右縦軸タイトルを設定します。")]
		[Category("グラフ設定")]
		public string SecondaryVerticalTitle
		{
			get { return m_GraphViewSetting.SecondaryVerticalAxis.Title; }
			set { m_GraphViewSetting.SecondaryVerticalAxis.Title = value; }
		}

		/// <summary>
		/// 凡例の表示場所
		/// </summary>
		[DefaultValue(ExplanatoryPlaceType.Bottm)]
		[Description("凡例の表示位置を設定します。")]
		[Category("グラフ設定")]
		public ExplanatoryPlaceType ExplanatoryPlaceType
		{
			// The property and its enum share one name, and the value maps to the setting's
			// ExplanatoryType field.
			get { return m_GraphViewSetting.ExplanatoryType; }
			set { m_GraphViewSetting.ExplanatoryType = value; }
		}
		/// <summary>
		/// 凡例部分の背景色
		/// </summary>
		[DefaultValue(typeof(Color), "White")]
		[Description("凡例エリアの背景色を設定します。")]
		[Category("グラフ設定")]
		public Color ExplanatoryBackColor
		{
			get { return m_GraphViewSetting.ExplanatoryBackColor; }
			set { m_GraphViewSetting.ExplanatoryBackColor = value; }
		}

		/// <summary>
		/// 領域の境界線を表示するときの色
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[Description("領域の境界線を表示するときの色を取得または設定します。")]
		[Category("グラフ設定")]
		public Color AreaBorderColor
		{
			get { return m_GraphViewSetting.AreaBorderColor; }
			set { m_GraphViewSetting.AreaBorderColor = value; }
		}

		/// <summary>
		/// グラフ全体に使用する基本のフォント
		/// </summary>
		[DefaultValue(typeof(Font), "ＭＳ ゴシック, 10pt,style=Regular")]
		[Description("グラフで使用する共通のフォントを設定します。")]
		[Category("グラフ設定")]
		public Font GraphFont
		{
			get { return m_GraphViewSetting.GraphFont; }
			set { m_GraphViewSetting.GraphFont = value; }
		}

		/// <summary>
		/// グラフ全体に使用する基本の前景色
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[Description("グラフのテキストを表示するのに使用される、グラフの共通の前景色を設定します。")]
		[Category("グラフ設定")]
		public Color GraphForeColor
		{
			get { return m_GraphViewSetting.GraphForeColor; }
			set { m_GraphViewSetting.GraphForeColor = value; }
		}

		/// <summary>
		/// プロットエリアの背景色
		/// </summary>
		[DefaultValue(typeof(Color), "White")]
		[Description("グラフのプロットエリアの背景色を設定します。")]
		[Category("グラフ設定")]
		public Color PlotAreaBackColor
		{
			get { return m_GraphViewSetting.PlotAreaBackColor; }
			set { m_GraphViewSetting.PlotAreaBackColor = value; }
		}

		/// <summary>
		/// グラフの枠の色
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[Description("グラフ枠の色を設定します。")]
		[Category("グラフ設定")]
		public Color GraphLineColor
		{
			get { return m_GraphViewSetting.GraphLineColor; }
			set { m_GraphViewSetting.GraphLineColor = value; }
		}

		/// <summary>
		/// グラフにマウスを置いたときの値を表示する方法
		/// </summary>
		[DefaultValue(ValueTipType.Click)]
		[Description("グラフの詳細データを表示する動作を設定します。")]
		[Category("グラフ設定")]
		public ValueTipType TipType
		{
			get { return m_GraphViewSetting.TipType; }
			set { m_GraphViewSetting.TipType = value; }
		}
		/// <summary>
		/// 左の値軸の単位
		/// </summary>
		[DefaultValue("")]
		[Description("左縦軸の単位を設定します。")]
		[Category("グラフ設定")]
		public string PrimaryVerticalUnitText
		{
			// Unit text is stored two levels down, in the axis's unit label.
			get { return m_GraphViewSetting.PrimaryVerticalAxis.UnitLabel.Text; }
			set { m_GraphViewSetting.PrimaryVerticalAxis.UnitLabel.Text = value; }
		}
		/// <summary>
		/// 右の値軸の単位
		/// </summary>
		[DefaultValue("")]
		[Description("右縦軸の単位を設定します。")]
		[Category("グラフ設定")]
		public string SecondaryVerticalUnitText
		{
			get { return m_GraphViewSetting.SecondaryVerticalAxis.UnitLabel.Text; }
			set { m_GraphViewSetting.SecondaryVerticalAxis.UnitLabel.Text = value; }
		}

		/// <summary>
		/// 下の項目軸の単位
		/// </summary>
		[DefaultValue("")]
		[Description("下横軸の単位を設定します。")]
		[Category("グラフ設定")]
		public string PrimaryHorizontalUnitText
		{
			get { return m_GraphViewSetting.PrimaryHorizontalAxis.UnitLabel.Text; }
			set { m_GraphViewSetting.PrimaryHorizontalAxis.UnitLabel.Text = value; }
		}

		/// <summary>
		/// 上の項目軸の単位
		/// </summary>
		[DefaultValue("")]
		[Description("上横軸の単位を設定します。")]
		[Category("グラフ設定")]
		public string SecondaryHorizontalUnitText
		{
			get { return m_GraphViewSetting.SecondaryHorizontalAxis.UnitLabel.Text; }
			set { m_GraphViewSetting.SecondaryHorizontalAxis.UnitLabel.Text = value; }
		}

		/// <summary>
		/// 左の値軸の値ラベルを右にシフトする桁数
		/// </summary>
		[DefaultValue(0)]
		[Description("左縦軸の値ラベルを右にシフトする桁数を設定します。")]
		[Category("グラフ設定")]
		public int PrimaryVerticalValueShift
		{
			// The shift count is passed through with no range check, so any int, including a
			// negative one, reaches the axis as given.
			get { return m_GraphViewSetting.PrimaryVerticalAxis.ValueShift; }
			set { m_GraphViewSetting.PrimaryVerticalAxis.ValueShift = value; }
		}
		/// <summary>
		/// 右の値軸の値ラベルを右にシフトする桁数
		/// </summary>
		[DefaultValue(0)]
		[Description("右縦軸の値ラベルを右にシフトする桁数を設定します。")]
		[Category("グラフ設定")]
		public int SecondaryVerticalValueShift
		{
			get { return m_GraphViewSetting.SecondaryVerticalAxis.ValueShift; }
			set { m_GraphViewSetting.SecondaryVerticalAxis.ValueShift = value; }
		}
		/// <summary>
		/// グラフのデータをカラーで表示するかモノクロで表示するか
		/// </summary>
		[DefaultValue(GraphColorType.Color)]
		[Description("グラフをカラーで表示するかモノクロで表示するかを設定します。")]
		[Category("グラフ設定")]
		public GraphColorType GraphColorType
		{
			// The color or monochrome choice is stored only in the setting. Nothing here redraws
			// when it changes.
			get { return m_GraphViewSetting.GraphColorType; }
			set { m_GraphViewSetting.GraphColorType = value; }
		}

		/// <summary>
		/// グラフの詳細データを表示するまでに経過する時間（ミリ秒）
		/// </summary>
		[DefaultValue(500)]
		[Description("マウスホバーでグラフのデータ詳細を表示するまでに経過する時間を設定します。（ミリ秒）")]
		[Category("グラフ設定")]
		public int TipInitialDelay
		{
			// The delay in milliseconds is stored without validation. The designer default is 500.
			get { return m_GraphViewSetting.TipInitialDelay; }
			set { m_GraphViewSetting.TipInitialDelay = value; }
		}

		#endregion
	}
}
