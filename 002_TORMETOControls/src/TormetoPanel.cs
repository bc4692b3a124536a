/*
 * Docks to fill its parent and starts with uniform padding of ControlSizeUnit.PaddingLength on
 * every side. The Padding shadow only forwards to the base property and declares a designer
 * default of 12 on each side.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// このコントロールを上下左右ピッタリ一杯に広げて、内側に標準のパディングを設定するパネルです。
    /// </summary>
    /// <remarks>
    /// パネルのPaddingを落としたい時は、基底クラスのパネルを利用して下さい。
    /// </remarks>
    [ToolboxBitmap(typeof(Panel))]
    public class TormetoPanel : Panel
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>
        /// 最上位のPcaPanelはデザイナーでドキュメントウィンドウをいっぱいに展開します。
        /// </remarks>
        public TormetoPanel()
        {
            // Set in the constructor, so every instance, including derived panels, fills its
            // parent unless changed later.
            this.Dock = DockStyle.Fill;

            //パディングする
            //ここをデザイン時のアトリビュートで指定できない。初期化時に指定しています。
            this.Padding = new Padding(ControlSizeUnit.PaddingLength);
        }

        /// <summary>
        /// Paddingプロパティの初期値を上書き定義しています。
        /// </summary>
        [DefaultValue(typeof(Padding), "12,12,12,12")]
        public new Padding Padding
        {
            get { return base.Padding; }
            set { base.Padding = value; }
        }
    }

}
