/*
 * Holds the colors, border and font used to draw a column, and raises StyleChanged when a setter
 * changes a value. Two styles are equal when all six properties match, which is what IsDefault
 * checks against a freshly built instance. Merge copies only those fields of another style that
 * hold a usable value, so a style from NewRowStyle, with every field unset, changes nothing until
 * some of its properties are assigned. Clone gives a copy with its own font and, after the copy,
 * no subscribers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls {
    /// <summary>
    /// カラムのスタイルを保持するクラス
    /// </summary>
    public class TormetoColumnStyle : ICloneable {

        /// <summary>
        /// Defaults for the field initializers and so for any fresh instance, which IsDefault
        /// compares against; the colors come from the system palette.
        /// </summary>
        private const BorderStyle DefaultBorderStyle = BorderStyle.Fixed3D;
        private static readonly Color DefaultForeColor = SystemColors.ControlText;
        private static readonly Color DefaultBackColor = SystemColors.Control;

        private static readonly Color DefaultSelectionForeColor = SystemColors.ControlText;
        private static readonly Color DefaultSelectionBackColor = SystemColors.Window;

        public TormetoColumnStyle() {
        }

        public TormetoColumnStyle(Color foreColor, Color backColor) {
            this.ForeColor = foreColor;
            this.BackColor = backColor;
        }

        public TormetoColumnStyle(Color foreColor, Color backColor, BorderStyle border) {
            this.ForeColor = foreColor;
            this.BackColor = backColor;
            this.Border = border;
        }

        public TormetoColumnStyle(Color foreColor, Color backColor, Color selectionForeColor, Color selectionBackColor) {
            this.ForeColor = foreColor;
            this.BackColor = backColor;
            this.SelectionForeColor = selectionForeColor;
            this.SelectionBackColor = selectionBackColor;
        }

        public TormetoColumnStyle(Color foreColor, Color backColor, Color selectionForeColor, Color selectionBackColor, BorderStyle border) {
            this.ForeColor = foreColor;
            this.BackColor = backColor;
            this.SelectionForeColor = selectionForeColor;
            this.SelectionBackColor = selectionBackColor;
            this.Border = border;
        }

        public static TormetoColumnStyle NewRowStyle() {
            // Every field is set to a value Merge ignores: Color.Empty for the colors and -1 for
            // the border, which is none of the three BorderStyle members Merge accepts.
            return new TormetoColumnStyle() {
                ForeColor = Color.Empty,
                BackColor = Color.Empty,
                SelectionForeColor = Color.Empty,
                SelectionBackColor = Color.Empty,
                Border = (BorderStyle)(-1)
            };
        }

        ///<summary>
        ///スタイルの一部が変更されたときに発生します。
        ///</summary>
        internal event EventHandler StyleChanged;

        private Color m_ForeColor = DefaultForeColor;
        /// <summary>
        /// テキストカラーを取得または設定します
        /// </summary>
        public Color ForeColor {
            get { return m_ForeColor; }
            set {
                if(m_ForeColor != value) {
                    m_ForeColor = value;
                    RaiseStyleChangedEvent();
                }
            }
        }

        private Color m_BackColor = DefaultBackColor;
        /// <summary>
        /// 背景色を取得または設定します
        /// </summary>
        public Color BackColor {
            get { return m_BackColor; }
            set {
                if(m_BackColor != value) {
                    m_BackColor = value;
                    RaiseStyleChangedEvent();
                }
            }
        }

        private Color m_SelectionForeColor = DefaultSelectionForeColor;
        /// <summary>
        /// 選択時のテキストカラーを取得または設定します
        /// </summary>
        public Color SelectionForeColor {
            get { return m_SelectionForeColor; }
            set {
                if(m_SelectionForeColor != value) {
                    m_SelectionForeColor = value;
                    RaiseStyleChangedEvent();
                }
            }
        }

        private Color m_SelectionBackColor = DefaultSelectionBackColor;
        /// <summary>
        /// 選択時の背景色を取得または設定します
        /// </summary>
        public Color SelectionBackColor {
            get { return m_SelectionBackColor; }
            set {
                if(m_SelectionBackColor != value) {
                    m_SelectionBackColor = value;
                    RaiseStyleChangedEvent();
                }
            }
        }

        private BorderStyle m_BorderStyle = DefaultBorderStyle;
        /// <summary>
        /// 枠線を取得または設定します
        /// </summary>
        public BorderStyle Border {
            get { return m_BorderStyle; }
            set {
                if(m_BorderStyle != value) {
                    m_BorderStyle = value;
                    RaiseStyleChangedEvent();
                }
            }
        }

        // フォント
        private Font m_Font;


        public Font Font {
            get { return m_Font; }
            // Unlike the other setters, assigning a font always raises StyleChanged, even when the
            // same font is assigned again.
            set {
                m_Font = value;
                RaiseStyleChangedEvent();
            }
        }

        // オブジェクトの等値性
        public override bool Equals(object obj) {
            // Comparing an instance with itself, or with an object that is not a style, falls
            // through to base.Equals, which gives true and false respectively.
            if(this != obj && obj is TormetoColumnStyle) {
                TormetoColumnStyle other = (TormetoColumnStyle)obj;
                if(this.Font != other.Font) {
                    return false;
                }
                if(this.ForeColor != other.ForeColor) {
                    return false;
                }
                if(this.BackColor != other.BackColor) {
                    return false;
                }
                if(this.SelectionForeColor != other.SelectionForeColor) {
                    return false;
                }
                if(this.SelectionBackColor != other.SelectionBackColor) {
                    return false;
                }
                if(this.Border != other.Border) {
                    return false;
                }
                return true;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode() {
            // Combines the same fields that Equals compares, so equal styles hash alike; a null
            // font simply adds nothing.
            int result = this.ForeColor.GetHashCode() ^
                this.BackColor.GetHashCode() ^
                this.SelectionForeColor.GetHashCode() ^
                this.SelectionBackColor.GetHashCode() ^
                this.Border.GetHashCode();
            if(this.Font != null) {
                result ^= this.Font.GetHashCode();
            }
            return result;
        }

        internal bool IsDefault {
            get {
                // Builds a new default instance on every read and compares all fields, so a style
                // changed and later set back to the defaults counts as default again.
                return this.Equals(new TormetoColumnStyle());
            }
        }


        // スタイルをマージします。ダメな設定値はスルーします。
        internal void Merge(TormetoColumnStyle style) {
            // Each accepted value goes through its property setter, so one Merge can raise
            // StyleChanged several times.
            if(style.ForeColor != Color.Empty) {
                this.ForeColor = style.ForeColor;
            }
            if(style.BackColor != Color.Empty) {
                this.BackColor = style.BackColor;
            }
            if(style.SelectionForeColor != Color.Empty) {
                this.SelectionForeColor = style.SelectionForeColor;
            }
            if(style.SelectionBackColor != Color.Empty) {
                this.SelectionBackColor = style.SelectionBackColor;
            }

            // Only the three listed border values are copied; any other value, such as -1 from
            // NewRowStyle, leaves this border unchanged.
            switch(style.Border) {
                case BorderStyle.None:
                case BorderStyle.FixedSingle:
                case BorderStyle.Fixed3D:
                    this.Border = style.Border;
                    break;
            }

            if(style.Font != null) {
                this.Font = style.Font;
            }
        }
        #region "IClonableの実装用プロパティおよびメソッド"

        public TormetoColumnStyle Clone() {
            // MemberwiseClone copies the event delegate along with the fields, so StyleChanged is
            // cleared after the font copy and later changes to the clone do not reach the
            // original's subscribers; the font is cloned so the copy owns a separate Font.
            TormetoColumnStyle result = (TormetoColumnStyle)this.MemberwiseClone();
            if(this.Font != null) {
                result.Font = (Font)this.Font.Clone();
            }
            result.StyleChanged = null;
            return result;
        }

        object ICloneable.Clone() {
            return Clone();
        }
        #endregion

        private void RaiseStyleChangedEvent() {
            if(StyleChanged != null) {
                // The event passes a null sender, so handlers cannot tell from the arguments which
                // style changed.
                StyleChanged(null, EventArgs.Empty);
            }
        }
    }
}
