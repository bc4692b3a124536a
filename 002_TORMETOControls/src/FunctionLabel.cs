/*
 * Draws one function key as an owner-painted label with hover and pressed looks, and raises
 * ButtonClicked with the key and the modifiers held at that moment. CurrentState looks up the
 * States table by the live Control.ModifierKeys on every access, so painting, clicking and
 * UpdateModifiers each follow whatever modifiers are down when they run. The mouse handlers only
 * set two flags and invalidate. OnPaint reads those flags to choose the gradient, the one-pixel
 * press offset and the border. Two helpers search for a colour with a given hue and saturation.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;

namespace TORMETO.Controls
{
    class FunctionLabel : Label
    {
        private System.ComponentModel.Container components;
        /// <summary>
        /// Inset in pixels between the client edge and the image and text area.
        /// </summary>
        private const int m_EdgeLength = 4;
        private bool m_MouseDown;
        private bool m_MouseEnter;

        /// <summary>
        /// Keys must be the modifier value boxed as int; a boxed Keys value would not match, and a
        /// missing combination returns null from the Hashtable.
        /// </summary>
        private Hashtable m_States = new Hashtable();

        private FunctionKey m_Key;

        public FunctionLabel(FunctionKey key) : base()
        {
            InitializeComponent();
            m_Key = key;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        public event FunctionEventHandler ButtonClicked;

        public Hashtable States
        {
            get { return m_States; }
        }

        /// <summary>
        /// 現在の状態のラベルを更新する。
        /// </summary>
        public void UpdateModifiers()
        {
            // Sets the caption from the state that matches the modifiers held at the moment of the
            // call.
            Text = CurrentState.Text;
        }

        /// <summary>
        /// 指定したキーコードを持つボタンがファンクション中ならクリックする。
        /// </summary>
        /// <param name="keyCode"></param>
        public void PerformClick(Keys keyCode)
        {
            // Any key other than this label's function key is ignored, so callers can offer each
            // key press to every label.
            if (keyCode != (Keys)Key)
            {
                return;
            }

            if (ButtonClicked != null)
            {
                // The event carries the modifiers held now, not the ones the state was looked up
                // with.
                FunctionModifierKeys modifierkeys = (FunctionModifierKeys)Control.ModifierKeys;
                ButtonClicked(this, new FunctionEventArgs(Key, modifierkeys));
            }
        }

        /// <summary>
        /// 指定したキーコードを持つボタンがファンクション中ならクリック（使用可能か確認可能）
        /// </summary>
        /// <param name="keyCode"></param>
        public void PerformClick(Keys keyCode, bool checkEnabled)
        {
            // Only this overload checks the state; the single-argument overload raises the event
            // even when the current state is disabled.
            if (checkEnabled
                && CurrentState.Enabled == false)
            {
                return;
            }
            PerformClick(keyCode);
        }

        #region プロパティ

        private FunctionKey Key
        {
            get { return m_Key; }
        }
        /// <summary>
        /// ユーザが設定したこのFunctionButtonの現在の状態
        /// </summary>
        private FunctionState CurrentState
        {
            get
            {
                FunctionState state = null;
                Keys modifierKeys = Control.ModifierKeys;
                state = (FunctionState)m_States[(int)modifierKeys];
                if (state == null)
                {
                    state = NullFanctionState.Value;
                }
                return state;
            }
        }
        #endregion

        /// <summary>
        /// Scans the named colours from index 0 through YellowGreen for ones whose hue and
        /// saturation equal the given colour's. It stops after 15 hits and returns the last hit, or
        /// white if there is none.
        /// </summary>
        private Color SearchMatchingColor2(Color standardColor)
        {
            // それらしい色探す
            Color searchPalette = Color.FromArgb(0);
            // 15色は確保して置く
            KnownColor[] candidateColors = new KnownColor[15];
            int count = 0;
            for (KnownColor idx = 0; (int)idx <= (int)KnownColor.YellowGreen && count < 15; idx++)
            {
                searchPalette = Color.FromKnownColor(idx);
                if (searchPalette.GetHue() == standardColor.GetHue() && 
                    searchPalette.GetSaturation() == standardColor.GetSaturation())
                {
                    candidateColors[count++] = idx;     // 見つけた分入れてく
                }
            }
            if (count == 0)
            {
                return Color.White;
            }
            return Color.FromKnownColor(candidateColors[count - 1]);
        }

        /// <summary>
        /// Runs the same search over packed RGB values 0 to 0xFFFFFF in ascending order. Each
        /// candidate has alpha 0, which hue and saturation ignore. The scan stops at the fifteenth
        /// match, so it can visit up to about 16.7 million values.
        /// </summary>
        private Color SearchMatchingColor(Color standardColor)
        {
            // それらしい色探す
            Color searchPalette = Color.FromArgb(0);
            // 15色は確保して置く
            Color[] candidateColors = new Color[15];
            int count = 0;
            for (int idx = 0; idx <= 0xFFFFFF && count < 15; idx++)
            {
                searchPalette = Color.FromArgb(idx);
                if (searchPalette.GetHue() == standardColor.GetHue() &&
                    searchPalette.GetSaturation() == standardColor.GetSaturation())
                {
                    candidateColors[count++] = searchPalette;   // 見つけた分入れてく
                }
            }
            if( count == 0 )
            {
                return Color.White;
            }
            return candidateColors[count - 1];
        }
        #region 描写
        /// <summary>
        /// Fills the whole client area with a vertical gradient: white to BackColor normally, a
        /// pale-to-orange pair on hover and an orange-to-pale pair while pressed, the latter two
        /// only when the state is enabled.
        /// </summary>
        private void PaintBackground(PaintEventArgs e)
        {
            //  ボタンの背景
            Color startColor = Color.White;    // デフォルトの開始色
            Color endColor = this.BackColor;    // デフォルトの終了色

            // ボタン指定時は白 → オレンジ
            if (m_MouseEnter && CurrentState.Enabled)
            {
                if (m_MouseDown)
                {
                    startColor =Color.FromArgb(251, 106, 0);
                    endColor = Color.FromArgb(255, 220, 200);
                }
                else
                {
                    startColor = Color.FromArgb(255, 240, 230);
                    endColor = Color.FromArgb(255, 193, 132);
                }
            }

            // ボタンの色グラデーション作成
            using (System.Drawing.Drawing2D.LinearGradientBrush lgb = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle, startColor, endColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(lgb, ClientRectangle);
            }
        }

        private Rectangle PaintImage(PaintEventArgs e, Rectangle thisRect)
        {
            // The image sits at the inset left edge and is centred on the full control height,
            // e.g. a 16-pixel image on a 24-pixel label starts at y 4.
            Rectangle imageRect = new Rectangle(thisRect.Left, (Height - Image.Height) / 2, Image.Width, Image.Height);
            //  画像
            if (CurrentState.Enabled && Parent.Enabled)
            {
                // A disabled state or a disabled parent draws the image greyed.
                e.Graphics.DrawImage(Image, imageRect);
            }
            else
            {
                ControlPaint.DrawImageDisabled(e.Graphics, Image, imageRect.Left, imageRect.Top, Color.Empty);
            }
            return imageRect;
        }

        private void PaintText(PaintEventArgs e, Rectangle thisRect)
        {
            // 文字列表示設定
            StringFormat sf = new StringFormat();
            sf.FormatFlags |= StringFormatFlags.NoWrap;     // 改行しない
            sf.Trimming = StringTrimming.None;              // 省略しない
            sf.Alignment = StringAlignment.Near;            // 左寄せ
            sf.LineAlignment = StringAlignment.Center;      // 中央位置
            //文字列矩形設定
            Rectangle textRect = new Rectangle(thisRect.Left + Image.Width, thisRect.Top, Width - (thisRect.Left + Image.Width), thisRect.Height);

            //  文字列
            using (Brush textBrush = new SolidBrush(ForeColor))
            {
                // The text starts right after the image width and runs to the control's right edge
                // rather than the inset; it greys out under the same two conditions as the image.
                if (CurrentState.Enabled && Parent.Enabled)
                {
                    e.Graphics.DrawString(Text, Font, textBrush, textRect, sf);
                }
                else
                {
                    ControlPaint.DrawStringDisabled(e.Graphics, Text, Font, BackColor, textRect, sf);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            PaintBackground(pe);
            Rectangle thisRect = ClientRectangle;
            // Shrinks the area by 4 on every side, e.g. a 100×30 label gives 92×22 at (4, 4); a
            // pressed, hovered and enabled label then shifts one pixel right and down.
            thisRect.Inflate(-m_EdgeLength, -m_EdgeLength);
            if (m_MouseDown && m_MouseEnter && CurrentState.Enabled)
            {
                thisRect.Offset(1, 1);
            }

            Rectangle imageRect = PaintImage(pe, thisRect);

            PaintText(pe, thisRect);

            //  ボタンの縁
            if (m_MouseEnter && CurrentState.Enabled)
            {
                Rectangle edgeRect = ClientRectangle;
                // DrawRectangle draws one pixel beyond its size, so shrinking by one keeps the
                // right and bottom lines inside the client area.
                edgeRect.Height -= 1;
                edgeRect.Width -= 1;
                using (Pen edgePen = new Pen(Color.Black))
                {
                    pe.Graphics.DrawRectangle(edgePen, edgeRect);
                }
            }
        }
        #endregion

        #region マウスイベント
        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_MouseDown = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_MouseDown = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            m_MouseEnter = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_MouseEnter = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // While the left button is held, the hover flag follows a hit test, so dragging
                // off the label drops the pressed look and dragging back restores it.
                m_MouseEnter = ClientRectangle.Contains(e.X, e.Y);
                Invalidate();
            }
            base.OnMouseMove(e);
        }
        #endregion

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (CurrentState.Enabled)
            {
                // The click goes through PerformClick with this label's own key, so the key check
                // passes, and the modifiers are read again there.
                PerformClick((Keys)Key);
            }
        }
    }
}
