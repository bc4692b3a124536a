/*
 * Event data for the tip help button of a cell. On top of the cell position and name from
 * CellEventArgs, it carries the tip text, a Cancel flag and a text-length flag, all of which
 * handlers can set.
 */
using System.Drawing;

namespace TORMETO.Controls
{
    //クライアント側から呼び出される予定のイベント

    /// <summary>
    /// 入力補助チップ ヘルプ ボタンクリックに関連付けられているデータを記憶するクラスです。
    /// </summary>
    public class TipHelpEventArgs : CellEventArgs
    {
        #region 定数

        #endregion

        #region インスタンス変数

        /// <summary>
        /// False until a handler sets Cancel.
        /// </summary>
        private bool m_Cancel;

        /// <summary>
        /// Starts empty, but a constructor stores null when it is passed null.
        /// </summary>
        private string m_TipText = string.Empty;
        #endregion

        #region プロパティ

        #endregion

        #region コンストラクタ

        /// <summary>
        /// TipHelpEventArgs クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="cellName">入力補助を行うセル名を指定します。</param>
        internal TipHelpEventArgs(Point point, string cellName, string tipText)
            : base(point, cellName)
        {
            m_TipText = tipText;
        }

        /// <summary>
        /// TipHelpEventArgs クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="cellName">入力補助を行うセル名を指定します。</param>
        internal TipHelpEventArgs(Point point, string cellName, string tipText, ViewElementType elementType)
            : base(point, cellName, elementType)
        {
            m_TipText = tipText;
        }

        #endregion

        #region public メソッド
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool TextLengthLimited { get; set; } = true; 

        public string TipText
        {
            get { return m_TipText; }
            set { m_TipText = value; }
        }

        public bool Cancel
        {
            get { return m_Cancel; }
            set { m_Cancel = value; }
        }
        #endregion

        #region protected メソッド

        #endregion
    }
}
