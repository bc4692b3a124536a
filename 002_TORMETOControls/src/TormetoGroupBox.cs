/*
 * Group box whose height can be fitted to a chosen bottom child, and which can instead paint
 * itself as a labeled line in place of the usual frame. The constructor sets default padding and a
 * zero margin. When the handle is created, a ControlSizeUnit is made, and only from then on do
 * LabeledLineVisible and AutoTopMargin push a top margin through TormetoLabeledLine.SetTopMargin.
 * In OnCreateControl, if BottomControl is set and lies anywhere inside the box, AdjustSizeMargin
 * changes Height using BottomMargin and the tops of undocked children.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
	/// <summary>
	/// PCA用のグループボックスです。
	/// </summary>
    [ToolboxBitmap(typeof(GroupBox))]
    public class TormetoGroupBox : GroupBox, ILabeledLine, IAutoTopMargin
	{
        /// <summary>
        /// Null until OnHandleCreated; the setters check it, so no top margin is applied before a
        /// handle exists.
        /// </summary>
        private ControlSizeUnit			m_SizeUnit;
        private Control                 m_BottomControl;
        private bool                    m_LabeledLineVisible    = false;
        private bool                    m_AutoTopMargin         = true;
		
		/// <summary>
		/// <see cref="TormetoGroupBox"/>クラスの新しいインスタンスを作成します。
		/// </summary>
        public TormetoGroupBox()
        {
            this.SetDefaultPadding();
            this.Margin = new Padding();
        }
        private void SetDefaultPadding()
        {
            // Top padding is half the side and bottom length; with PaddingLength 12 this gives
            // 12,6,12,12, which matches the DefaultValue on Padding.
            this.Padding = new Padding(ControlSizeUnit.PaddingLength, ControlSizeUnit.PaddingLength / 2, ControlSizeUnit.PaddingLength, ControlSizeUnit.PaddingLength);
        }
        /// <summary>
        /// コントロール内部のコントロールと枠の間隔を取得または設定する
        /// </summary>
        /// <returns>
        /// コントロール境界線と、そのコントロールに含まれるコントロールとの間隔を表す <see cref="T:System.Windows.Forms.Padding"/>。
        /// </returns>
        /// <filterpriority>1</filterpriority>
        [DefaultValue(typeof(Padding), "12,6,12,12")]
        public new Padding Padding
        {
            // Padding and Margin are redeclared only to carry DefaultValue attributes, which the
            // designer compares against when deciding what to serialize or reset.
            get { return base.Padding; }
            set { base.Padding = value; }
        }
        /// <summary>
        /// コントロール外部の隣接するコントロールと枠の間隔を取得または設定する
        /// </summary>
        /// <returns>
        /// コントロールと、隣接するコントロールとの間隔を表す <see cref="T:System.Windows.Forms.Padding"/>。
        /// </returns>
        /// <filterpriority>1</filterpriority>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }
        /// <summary>
        /// スケーリング時のグループボックスの高さの基準となるコントロールを取得または設定する
        /// </summary>
        [Category("TORMETO"), Browsable(true), Description("スケーリング時にグループボックスの高さの基準となるコントロールです。デザイン時にグループボックス内で一番下に配置されるコントロールを指定してください。")]
        public Control BottomControl
        {
            get { return m_BottomControl; }
            set
            {
                // Null clears the reference. A control docked or anchored to the bottom edge is
                // rejected because it moves when the box's height changes.
                if (value != null)
                {
                    if (value.Dock == DockStyle.Bottom)
                        throw new ArgumentException("下端にドッキングしているコントロールは指定できません。");
                    if ((value.Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
                        throw new ArgumentException("下端にアンカー設定しているコントロールは指定できません。");
                }
                m_BottomControl = value;
            }
        }
        private int BottomMargin
        {
            get
            {
                if (this.BottomControl == null)
                    return 0;

                // Measures in pixels from the bottom of BottomControl down to the highest top
                // among bottom-docked children, or down to the client bottom if there are none.
                // Both points go through screen coordinates because BottomControl may sit in a
                // nested container, so it must have a Parent. Example: client bottom 200, a docked
                // panel at top 170 and BottomControl ending at 150 give 20.
                int top = this.ClientRectangle.Bottom;
                //グループボックス内に下配置されているコントロールをすべて取得する
                foreach (Control control in this.Controls)
                    if (control.Dock == DockStyle.Bottom)
                        top = Math.Min(top, control.Bounds.Top);

                var groupbox = this.PointToScreen(new Point(0, top));
                var bottomControlRect = this.BottomControl.Parent.RectangleToScreen(this.BottomControl.Bounds);
                return groupbox.Y - bottomControlRect.Bottom;
            }
        }
        /// <summary>
        /// TormetoLabeledLine風に描画するかどうかを取得および設定します。
        /// </summary>
        [Category("PCA表示"), Description("TormetoLabeledLine風に描画するかどうかを取得および設定します。"), DefaultValue(typeof(bool), "false")]
        public virtual bool LabeledLineVisible
        {
            get { return m_LabeledLineVisible; }
            set
            {
                if (m_LabeledLineVisible == value)
                    return;

                m_LabeledLineVisible = value;

                // Labeled-line mode uses tight padding of 6,8,0,0. Turning it off restores the
                // defaults and discards any custom padding.
                if (m_LabeledLineVisible)
                    Padding = new Padding(6, 8, 0, 0);
                else
                    SetDefaultPadding();

                if (m_SizeUnit != null)
                    TormetoLabeledLine.SetTopMargin(this, m_SizeUnit.BaseHeight);
                Invalidate();
            }
        }

        [Category("PCA配置"), Description("自動でTopマージン値を設定するかどうかを取得または設定します。"), DefaultValue(typeof(bool), "true")]
        public virtual bool AutoTopMargin
        {
            // Reports true only while LabeledLineVisible is also true. The stored flag is kept, so
            // it applies again when labeled-line mode comes back.
            get { return LabeledLineVisible && m_AutoTopMargin; }
            set
            {
                if (m_AutoTopMargin == value)
                    return;
                
                m_AutoTopMargin = value;

                if (m_SizeUnit != null)
                    TormetoLabeledLine.SetTopMargin(this, m_SizeUnit.BaseHeight);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // From here on, the LabeledLineVisible and AutoTopMargin setters also update the top
            // margin.
            m_SizeUnit = new ControlSizeUnit(this);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_LabeledLineVisible)
            {
                var dark = Application.RenderWithVisualStyles;
                // Replaces the GroupBox frame and caption drawing entirely;
                // Application.RenderWithVisualStyles is passed as the first argument to
                // RenderLabeledLine.
                TormetoLabeledLine.RenderLabeledLine(dark, e.Graphics, this, true);
            }
            else
                base.OnPaint(e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            if (BottomControl != null)
                AdjustSizeMargin();
        }
        private void AdjustSizeMargin()
        {
            if (this.IsHandleCreated == false)
                return;
            if (IsChild(this, BottomControl) == false)
                return;

            // bottom ends as the smallest Top among undocked children, searched through
            // Fill-docked containers and capped by the client bottom. Height then changes by
            // bottom minus BottomMargin: a smallest top of 12 with a BottomMargin of 20 shrinks
            // the box by 8. Tops of controls inside Fill containers are in their own parent's
            // coordinates.
            int bottom = this.ClientRectangle.Bottom;
            foreach (Control control in GetNotDockingControls(this))
                bottom = Math.Min(bottom, control.Bounds.Top);

            this.Height += (bottom - this.BottomMargin);
        }
        private bool IsChild(Control parent, Control target)
        {
            // Depth-first search through every descendant, so BottomControl may sit inside nested
            // panels.
            foreach (Control child in parent.Controls)
            {
                if (child == target)
                    return true;
                if (IsChild(child, target))
                    return true;
            }
            return false;
        }
        private List<Control> GetNotDockingControls(Control parentControl)
        {
            var result = new List<Control>();
            foreach (Control control in parentControl.Controls)
            {
                // Descends only into Fill-docked containers. Undocked children are added without
                // looking inside them, and children docked to an edge are skipped along with their
                // contents.
                if (control.Dock == DockStyle.Fill)
                    result.AddRange(GetNotDockingControls(control));
                else if (control.Dock == DockStyle.None)
                    result.Add(control);
            }
            return result;
        }
    }
}
