/*
 * Base for columns and similar units whose pixel width is derived from a text-width count: Width
 * multiplies the count by the SizeUnit's BaseWidth and rounds the result. A separate ResizingWidth
 * can grow beyond Width while CanResize is on. Changes to CanResize or TextWidth raise
 * OnUnitChanged, so subclasses can pass the change up to their owner. UpdateSizeUnit resets the
 * resizing width after the font changes.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// 幅を変更可能なコントロールに提供される基盤クラスです。
    /// </summary>
    public abstract  class ResizableUnit
    {
        private string m_Name;       // 名前
        /// <summary>
        /// Only read while CanResize is true; otherwise ResizingWidth reports Width.
        /// </summary>
        private int m_ResizingWidth = 100;    // リサイズされる表示領域幅（デフォルトは100ピクセル）
        private float m_TextWidth = 5;          // テキストされる横幅単位（デフォルトは5単位幅）
        /// <summary>
        /// Defaults to false, so a new unit reports Width as its resizing width until resizing is
        /// switched on.
        /// </summary>
        private bool m_Resize;   // サイズ調整処理をするかどうか
        private object m_Tag;

        public ResizableUnit(string name)
        {
            m_Name = name;
        }

        /// <summary>
        /// 名前を取得します
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// サイズ調整処理をするかどうかを取得または設定します
        /// </summary>
        public bool CanResize
        {
            get { return m_Resize; }
            set
            {
                // Nothing happens, and no change notification is raised, when the value is
                // unchanged.
                if (m_Resize != value)
                {
                    m_Resize = value;

                    if (!m_Resize)
                    {
                        // Turning resizing off discards any widened size and snaps the stored
                        // width back to the font-derived width.
                        m_ResizingWidth = Width;
                    }

                    OnUnitChanged();
                }
            }
        }

        /// <summary>
        /// リサイズされる横幅を取得または設定する
        /// </summary>
        internal int ResizingWidth
        {
            get
            {
                return CanResize ? m_ResizingWidth : Width;
            }
            set
            {
                // The stored width is never kept below Width. For example, with Width 50, setting
                // 40 stores 50, and setting 80 stores 80 only while CanResize is true.
                if (Width <= value
                    && CanResize)
                {
                    m_ResizingWidth = value;
                }
                else
                {
                    m_ResizingWidth = Width;
                }
            }
        }

        /// <summary>
        /// フォントにより算出された表示領域の幅を取得します
        /// </summary>
        public int Width
        {
            get
            {
                // Without a size unit there is nothing to scale by, so the width is 0.
                if (SizeUnit == null)
                {
                    return 0;
                }

                // For example, BaseWidth 8 and TextWidth 5.5 give 44 pixels.
                return (int)TableTool.RoundOff(SizeUnit.BaseWidth * TextWidth);
            }
        }

        /// <summary>
        /// 横幅単位を取得または設定します。
        /// </summary>
        public virtual float TextWidth
        {
            get
            {
                return m_TextWidth;
            }
            set
            {
                // Zero is accepted; only negative counts are rejected.
                if (value < 0)
                {
                    throw new TormetoArgumentException("0より小さい値を設定することはできません。");
                }

                // 変更された場合にのみ発動する
                if (m_TextWidth != value)
                {
                    m_TextWidth = value;

                    if (SizeUnit != null)
                    {
                        // Assigned directly rather than through ResizingWidth, so the stored width
                        // follows the new text width even when it shrinks. It stays unchanged when
                        // there is no size unit yet.
                        m_ResizingWidth = (int)TableTool.RoundOff(SizeUnit.BaseWidth * m_TextWidth);
                    }

                    OnUnitChanged();
                }
            }
        }

        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// フォントの変更時に呼ばれる
        /// </summary>
        internal virtual void UpdateSizeUnit()
        {
            // Goes through the setter. Because Width <= Width always holds, the stored value
            // becomes the new Width whether or not CanResize is on.
            ResizingWidth = Width;
        }

        /// <summary>
        /// 通知されたプロパティが変更された場合に発生するイベントハンドラです
        /// ColumnCollectionやRowCollectionから親であるColumnおよびRowへ通知する
        /// </summary>
        protected virtual void OnUnitChanged()
        { }

        /// <summary>
        /// 幅単位を取得します
        /// </summary>
        protected abstract ControlSizeUnit SizeUnit { get; }
    }
}
