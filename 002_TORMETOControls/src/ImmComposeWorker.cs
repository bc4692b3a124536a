/*
 * Tracks the kana reading typed through IME composition into a text cell, so it can be given to
 * the partner kana cell named by KanaPartner. CheckTargetCell decides whether a cell qualifies.
 * The constructor starts the reading from the previously confirmed kana, reads the partner cell's
 * length limit and subscribes to the text box's TextChanged and ImeComposed events. Each composed
 * kana is appended and cut down to the limit, and emptying the text box resets the reading.
 * Dispose unsubscribes both handlers, which otherwise keep this worker attached to the text box.
 */
using System;
using System.Text;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    internal class ImmComposeWorker
    {
        #region private メンバー変数
        private TormetoTextBox m_TextBox = null;
        private string m_KanaPartner = null;
        private string m_OriginalKana = null;
        private string m_CurrentKana = null;
        /// <summary>
        /// Stays 0 when the partner kana cell is not found, so any composed kana is then trimmed
        /// until GetStringLength reports no more than 0.
        /// </summary>
        private int m_LimitLength = 0;

        private EventHandler m_TextChangedEventHandler = null;
        private ImeComposedEventHandler m_ImmComposedEventHandler = null;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="table">テーブルオブジェクト</param>
        /// <param name="targetCell">漢字対象のかなのセル</param>
        /// <param name="originalKana">直前に確定されたかな文字列</param>
        public ImmComposeWorker(TormetoTable table, TormetoCell targetCell, string originalKana)
        {
            // The delegates are kept in fields so that Dispose removes exactly the instances that
            // were added.
            m_TextChangedEventHandler = new EventHandler(this.TextBox_TextChanged);
            m_ImmComposedEventHandler = new ImeComposedEventHandler(this.TextBox_ImeComposed);

            // The cast assumes the target cell's control is a TormetoTextBox; CheckTargetCell
            // only checks for a text-type cell.
            m_TextBox = (TormetoTextBox)targetCell.Control;
            m_KanaPartner = targetCell.KanaPartner;
            m_OriginalKana = originalKana;
            m_CurrentKana = originalKana;

            // The limit comes from the partner kana cell, not the target cell, because the
            // collected kana is meant for that cell.
            TormetoCell kanaCell = table.BodyColumns.GetCell(targetCell.KanaPartner);
            if (kanaCell != null)
            {
                m_LimitLength = kanaCell.LimitLength;
            }

            // イベントハンドラを登録
            m_TextBox.TextChanged += m_TextChangedEventHandler;
            m_TextBox.ImeComposed += m_ImmComposedEventHandler;
        }
        #endregion

        #region Public 静的メソッド
        /// <summary>
        /// 漢字かな変換対象のセルかどうかを返す
        /// </summary>
        public static bool CheckTargetCell(TormetoTable table, TormetoCell cell)
        {
            // A cell qualifies only if it is a text cell, names a non-empty KanaPartner, that
            // partner exists in BodyColumns, and the partner is both in edit mode and enabled.
            if (cell.Type != CellType.Text)
            {
                return false;
            }
            if (cell.KanaPartner == null || cell.KanaPartner.Length == 0)
            {
                return false;
            }
            TormetoCell kanaCell = table.BodyColumns.GetCell(cell.KanaPartner);
            if (kanaCell == null)
            {
                return false;
            }
            return kanaCell.EditMode && kanaCell.Enabled;
        }
        #endregion

        #region Public プロパティ
        /// <summary>
        /// 直前に確定されたかな文字列を返却
        /// </summary>
        public string OriginalKana
        {
            get { return m_OriginalKana; }
        }
        /// <summary>
        /// 現在のかな文字列を返却
        /// </summary>
        public string CurrentKana
        {
            get { return m_CurrentKana; }
        }
        /// <summary>
        /// 漢字変換した結果を入力した後にセットするかなセルの名前を取得
        /// </summary>
        public string KanaPartner
        {
            get { return m_KanaPartner; }
        }
        #endregion
        #region Public メソッド
        /// <summary>
        /// 後始末する
        /// </summary>
        public void Dispose()
        {
            // After this call the worker no longer receives text box events, and its handler
            // fields are null.
            m_TextBox.TextChanged -= m_TextChangedEventHandler;
            m_TextChangedEventHandler = null;

            m_TextBox.ImeComposed -= m_ImmComposedEventHandler;
            m_ImmComposedEventHandler = null;
        }
        #endregion
        #region イベント
        /// <summary>
        /// TextChangedを取得
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // Only a fully emptied text box resets the reading; partial deletions leave
            // CurrentKana as it was.
            if (m_TextBox.Text.Length == 0)
            {
                m_CurrentKana = string.Empty;
            }
        }
        /// <summary>
        /// ImeComposedを取得
        /// </summary>
        private void TextBox_ImeComposed(object sender, ImeComposedEventArgs e)
        {
            // Kana from each composition is appended to everything gathered since the original
            // kana, so the reading grows across several conversions.
            m_CurrentKana += e.KanaText;
            if (m_LimitLength < Tool.GetStringLength(m_CurrentKana))
            {
                StringBuilder sb = new StringBuilder(m_CurrentKana);
                // Characters are removed from the end one at a time until GetStringLength no
                // longer exceeds the limit, so the newest kana is what gets cut.
                while (m_LimitLength < Tool.GetStringLength(sb.ToString()))
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                m_CurrentKana = sb.ToString();
            }
        }
        #endregion
    }
}
