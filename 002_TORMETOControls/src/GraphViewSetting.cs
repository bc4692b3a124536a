using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// グラフ表示するためにコントロール自体のプロパティを管理するクラス
    /// </summary>
    public class GraphViewSetting
    {
        /// <summary>
        /// グラフ全体のサイズ
        /// </summary>
        private Size m_GraphSize;

        /// <summary>
        /// グラフのタイトル
        /// </summary>
        private string m_GraphTitle;

        /// <summary>
        /// グラフのタイトルを使用するかを表す値
        /// </summary>
        bool m_UseGraphTitle = true;

        /// <summary>
        /// グラフのタイトルの表示領域の枠線の種類
        /// </summary>
        private AreaBorderStyle m_GraphTitleBorderStyle;

        /// <summary>
        /// タイトル表示に使用するフォント
        /// </summary>
        Font m_GraphTitleFont = new Font("ＭＳ ゴシック", 10);

        /// <summary>
        /// タイトル表示に使用する文字色
        /// </summary>
        Color m_GraphTitleFontColor = Color.Black;

        /// <summary>
        /// グラフの背景領域の色
        /// </summary>
        Color m_GraphBackColor = Color.White;

        /// <summary>
        /// 領域を区切る線の色
        /// </summary>
        Color m_AreaBorderColor = Color.Black;

        /// <summary>
        /// 0記号で使用するプロパティ
        /// </summary>
        /// 
        /// 一次情報の場合
        /// 横軸が値;  一次情報>  主軸が横軸;  従軸が未使用;  反転グラフ不許可(横軸の値は既に反転済み)
        /// 
        /// 二重円グラフの場合
        /// 横軸が値;  二重円グラフ専用>  対称軸が横軸;  従軸が未使用;  反転グラフ不許可
        private AxisInfo m_PrimaryVerticalAxis = new AxisInfo();


        /// <summary>
        /// 1記号で使用するプロパティ
        /// </summary>
        /// 
        /// 積上げ系の場合
        /// 横軸が値;  積上げ系>  対称軸が縦軸;  従軸が使用できない;  反転グラフ不許可
        /// 
        /// 一次情報の場合
        /// 横軸が値;  一次情報>  主軸が縦軸;  従軸が使用できない;  反転グラフ不許可
        /// 
        /// 二重円グラフの場合
        /// 横軸が値;  二重円グラフ専用>  対称軸が縦軸;  従軸が未使用;  反転グラフ不許可
        private AxisInfo m_SecondaryVerticalAxis = new AxisInfo();

        /// <summary>
        /// 2記号で使用するプロパティ
        /// </summary>
        /// 
        /// 積上げ系の場合
        /// 横軸が値;  積上げ系>  主軸が一次情報;  従軸が比率;  反転グラフ不許可
        /// 
        /// 一次情報の場合
        /// 横軸が値;  一次情報>  主軸が横軸;  従軸が縦軸;  反転グラフ許可;  開始位置設定
        /// 
        /// 二次情報の場合
        /// 横軸が値;  二次情報>  主軸が横軸;  従軸が縦軸;  反転グラフ許可
        /// 
        /// 折れ線の場合
        /// 横軸が不使用;  折れ線>  主軸が項目;  従軸が値;  反転グラフ可;  開始位置設定
        private AxisInfo m_PrimaryHorizontalAxis = new AxisInfo();

        /// <summary>
        /// 3記号で使用するプロパティ
        /// 
        /// 積上げ系の場合
        /// 横軸が値;  積上げ系>  従軸が使用できない;  反転グラフ可
        /// 
        /// 折れ線の場合
        /// 横軸が不使用;  折れ線>  主軸が項目;  従軸が値;  反転グラフ可;  開始位置設定不許可
        /// 
        /// 二次情報の場合
        /// 横軸が値;  二次情報>  主軸が横軸;  従軸が縦軸;  反転グラフ許可
        /// </summary>
        private AxisInfo m_SecondaryHorizontalAxis = new AxisInfo();

        /// <summary>
        /// 説明文の位置
        /// </summary>
        private ExplanatoryPlaceType m_ExplanatoryType = ExplanatoryPlaceType.Bottm;

        /// <summary>
        /// 説明文の背景色
        /// </summary>
        private Color m_ExplanatoryBackColor = Color.White;

        /// <summary>
        /// 説明文表示領域のタイプ
        /// </summary>
        private AreaBorderStyle m_ExplanatoryAreaBorderStyle = AreaBorderStyle.Shadow;

        /// <summary>
        /// グラフの描画領域の文字フォント
        /// </summary>
        private Font m_GraphFont = new Font("ＭＳ ゴシック", 10);

        /// <summary>
        /// グラフの描画領域の目盛線などの色
        /// </summary>
        private Color m_GraphForeColor = Color.Black;

        /// <summary>
        /// プロットエリアの線のタイプ
        /// </summary>
        private AreaBorderStyle m_PlotAreaBorderStyle = AreaBorderStyle.Shadow;

        /// <summary>
        /// プロットエリアの背景色
        /// </summary>
        private Color m_PlotAreaBackColor = Color.White;

        /// <summary>
        /// プロットエリアの線の色
        /// </summary>
        private Color m_GraphLineColor = Color.Black;

        /// <summary>
        /// 補助線を表示する情報
        /// </summary>
        private ValueTipType m_TipType = ValueTipType.Click;

        /// <summary>
        /// 指定した棒グラフの太さ
        /// </summary>
        private float m_BarInterval;

        /// <summary>
        /// ツールチップを表示するまでの秒数
        /// </summary>
        private int m_TipInitialDelay = 500;

        /// <summary>
        /// 右クリックイベントを処理する関数格納する変数
        /// </summary>
        private RightClickAction m_RightClick;

        /// <summary>
        /// グラフの色を指定する
        /// </summary>
        private GraphColorType m_GraphColorType;

        /// <summary>
        /// 右クリック時の動作を定義するデリゲート
        /// </summary>
        public delegate ContextMenuStrip RightClickAction();

        #region コンストラクタ

        /// <summary>
        /// グラフを表示するためにコントロール自体のプロパティを管理するクラス
        /// </summary>
        public GraphViewSetting()
        { }

        #endregion

        #region プロパティ

        /// <summary>
        /// グラフ全体のサイズ
        /// </summary>
        public Size GraphSize
        {
            get { return m_GraphSize; }
            set { m_GraphSize = value; }
        }

        /// <summary>
        /// グラフのタイトル
        /// </summary>
        public string GraphTitle
        {
            get { return m_GraphTitle; }
            set { m_GraphTitle = value; }
        }

        /// <summary>
        /// グラフのタイトルを使用するかを表す値
        /// </summary>
        public bool UseGraphTitle
        {
            get { return m_UseGraphTitle; }
            set { m_UseGraphTitle = value; }
        }

        /// <summary>
        /// グラフのタイトルの表示領域を枠線で囲む
        /// </summary>
        public AreaBorderStyle GraphTitleBorderStyle
        {
            get { return m_GraphTitleBorderStyle; }
            set { m_GraphTitleBorderStyle = value; }
        }

        /// <summary>
        /// グラフのタイトルで使用するフォント
        /// </summary>
        public Font GraphTitleFont
        {
            get { return m_GraphTitleFont; }
            set { m_GraphTitleFont = value; }
        }

        /// <summary>
        /// グラフのタイトルで使用する文字色
        /// </summary>
        public Color GraphTitleFontColor
        {
            get { return m_GraphTitleFontColor; }
            set { m_GraphTitleFontColor = value; }
        }

        /// <summary>
        /// グラフの背景領域の色
        /// </summary>
        public Color GraphBackColor
        {
            get { return m_GraphBackColor; }
            set { m_GraphBackColor = value; }
        }

        /// <summary>
        /// 領域を区切る線の色
        /// </summary>
        public Color AreaBorderColor
        {
            get { return m_AreaBorderColor; }
            set { m_AreaBorderColor = value; }
        }

        /// <summary>
        /// 0記号で使用するプロパティ
        /// 
        /// 一次情報の場合
        /// 横軸が値;  一次情報>  主軸が横軸;  従軸が未使用;  反転グラフ不許可(横軸の値は既に反転済み)
        /// 
        /// 二重円グラフの場合
        /// 横軸が値;  二重円グラフ専用>  対称軸が横軸;  従軸が未使用;  反転グラフ不許可
        /// </summary>
        public AxisInfo PrimaryVerticalAxis
        {
            // The setter replaces the instance, so anything that still holds the previous AxisInfo
            // does not see later changes.
            get { return m_PrimaryVerticalAxis; }
            set { m_PrimaryVerticalAxis = value; }
        }

        /// <summary>
        /// 1記号で使用するプロパティ
        /// 
        /// 積上げ系の場合
        /// 横軸が値;  積上げ系>  対称軸が縦軸;  従軸が使用できない;  反転グラフ不許可
        /// 
        /// 一次情報の場合
        /// 横軸が値;  一次情報>  主軸が縦軸;  従軸が使用できない;  反転グラフ不許可
        /// 
        /// 二重円グラフの場合
        /// 横軸が値;  二重円グラフ専用>  対称軸が縦軸;  従軸が未使用;  反転グラフ不許可
        /// </summary>
        public AxisInfo SecondaryVerticalAxis
        {
            get { return m_SecondaryVerticalAxis; }
            set { m_SecondaryVerticalAxis = value; }
        }

        /// <summary>
        /// 2記号で使用するプロパティ
        /// 
        /// 積上げ系の場合
        /// 横軸が値;  積上げ系>  主軸が一次情報;  従軸が比率;  反転グラフ不許可
        /// 
        /// 一次情報の場合
        /// 横軸が値;  一次情報>  主軸が横軸;  従軸が縦軸;  反転グラフ許可;  開始位置設定
        /// 
        /// 二次情報の場合
        /// 横軸が値;  二次情報>  主軸が横軸;  従軸が縦軸;  反転グラフ許可
        /// 
        /// 折れ線の場合
        /// 横軸が不使用;  折れ線>  主軸が項目;  従軸が値;  反転グラフ可;  開始位置設定
        /// </summary>
        public AxisInfo PrimaryHorizontalAxis
        {
            get { return m_PrimaryHorizontalAxis; }
            set { m_PrimaryHorizontalAxis = value; }
        }

        /// <summary>
        /// 3記号で使用するプロパティ
        /// 
        /// 積上げ系の場合
        /// 横軸が値;  積上げ系>  従軸が使用できない;  反転グラフ可
        /// 
        /// 折れ線の場合
        /// 横軸が不使用;  折れ線>  主軸が項目;  従軸が値;  反転グラフ可;  開始位置設定不許可
        /// 
        /// 二次情報の場合
        /// 横軸が値;  二次情報>  主軸が横軸;  従軸が縦軸;  反転グラフ許可
        /// </summary>
        public AxisInfo SecondaryHorizontalAxis
        {
            get { return m_SecondaryHorizontalAxis; }
            set { m_SecondaryHorizontalAxis = value; }
        }

        /// <summary>
        /// 説明文の位置
        /// </summary>
        public ExplanatoryPlaceType ExplanatoryType
        {
            get { return m_ExplanatoryType; }
            set { m_ExplanatoryType = value; }
        }

        /// <summary>
        /// 説明文を使用するかを示す値を取得する
        /// </summary>
        public bool UseExplanatory
        {
            // Any ExplanatoryType other than the enum's zero value counts as "in use". The
            // default, Bottm, is whatever value that member has, so this depends on the enum's
            // numbering.
            get { return m_ExplanatoryType != 0; }
        }

        /// <summary>
        /// 説明文の背景色
        /// </summary>
        public Color ExplanatoryBackColor
        {
            get { return m_ExplanatoryBackColor; }
            set { m_ExplanatoryBackColor = value; }
        }

        /// <summary>
        /// 説明文表示領域のタイプ
        /// </summary>
        public AreaBorderStyle ExplanatoryAreaBorderStyle
        {
            get { return m_ExplanatoryAreaBorderStyle; }
            set { m_ExplanatoryAreaBorderStyle = value; }
        }

        /// <summary>
        /// グラフの描画領域の文字フォント
        /// </summary>
        public Font GraphFont
        {
            get { return m_GraphFont; }
            set { m_GraphFont = value; }
        }

        /// <summary>
        /// グラフの描画領域の目盛線などの色
        /// </summary>
        public Color GraphForeColor
        {
            get { return m_GraphForeColor; }
            set { m_GraphForeColor = value; }
        }

        /// <summary>
        /// プロットエリアの線のタイプ
        /// </summary>
        public AreaBorderStyle PlotAreaBorderStyle
        {
            get { return m_PlotAreaBorderStyle; }
            set { m_PlotAreaBorderStyle = value; }
        }

        /// <summary>
        /// プロットエリアの背景色
        /// </summary>
        public Color PlotAreaBackColor
        {
            get { return m_PlotAreaBackColor; }
            set { m_PlotAreaBackColor = value; }
        }

        /// <summary>
        /// プロットエリアの線の色
        /// </summary>
        public Color GraphLineColor
        {
            get { return m_GraphLineColor; }
            set { m_GraphLineColor = value; }
        }

        /// <summary>
        /// 補助線を表示する情報
        /// </summary>
        public ValueTipType TipType
        {
            get { return m_TipType; }
            set { m_TipType = value; }
        }

        /// <summary>
        /// 指定した棒グラフの太さ
        /// </summary>
        public float BarInterval
        {
            // The default is 0. The value is passed on unchanged to wherever it is used.
            get { return m_BarInterval; }
            set { m_BarInterval = value; }
        }

        /// <summary>
        /// 右クリック時のイベントを処理するデリゲート
        /// </summary> 
        public RightClickAction RightClick
        {
            // May be null. The delegate returns the menu to show, and it is called only by code
            // that reads this property.
            get { return m_RightClick; }
            set { m_RightClick = value; }
        }

        /// <summary>
        /// グラフの色を指定する
        /// </summary>
        public GraphColorType GraphColorType
        {
            get { return m_GraphColorType; }
            set { m_GraphColorType = value; }
        }

        /// <summary>
        /// ツールチップの初期表示までのタイマー間隔
        /// </summary>
        public int TipInitialDelay
        {
            // The field comment speaks of seconds, but the default is 500. The unit depends on
            // whatever consumes this value.
            get { return m_TipInitialDelay; }
            set { m_TipInitialDelay = value; }
        }

        #endregion

    }
}
