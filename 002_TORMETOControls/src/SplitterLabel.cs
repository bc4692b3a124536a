/*
 * Turns a Label into a narrow vertical splitter handle. A left-button press starts a drag and
 * captures the mouse, and raises DragStart. Mouse moves during the drag raise DragSlide, and the
 * release clears capture and raises DragStop. StopCapture ends a drag from outside without raising
 * DragStop. Painting adds a dark one-pixel border so the label looks like a splitter.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace TORMETO.Controls
{
    /// <summary>
    /// Splitterライクにふるまうラベル
    /// </summary>
    internal class SplitterLabel : Label
    {
        /// <summary>
        /// Set only by a qualifying mouse down and cleared by mouse up or StopCapture; it gates
        /// DragSlide and DragStop.
        /// </summary>
        private bool m_Dragging;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SplitterLabel()
        {
            // A five-pixel strip with the vertical split cursor marks it as a drag handle.
            this.Width = 5;
            this.Cursor = Cursors.VSplit;
            BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// スプリッタのドラッグが開始されたときに発生する
        /// </summary>
        public event EventHandler<MouseEventArgs> DragStart;

        /// <summary>
        /// スプリッタのドラッグが完了したときに発生する
        /// </summary>
        public event EventHandler<MouseEventArgs> DragStop;

        /// <summary>
        /// スプリッタをドラッグ中にマウスが移動したときに発生する
        /// </summary>
        public event EventHandler<MouseEventArgs> DragSlide;

        /// <summary>
        /// スプリッタをドラッグ中かどうかを示す
        /// </summary>
        public bool IsDragging
        {
            get { return m_Dragging; }
        }

        /// <summary>
        /// ドラッグ中のキャプチャを無効にします
        /// </summary>
        public void StopCapture()
        {
            // Capture is released only when held; the drag flag is cleared in every case, and no
            // DragStop is raised.
            if (Capture)
            {
                Capture = false;
            }

            m_Dragging = false;
        }

        /// <summary>
        /// カーソルをドラッグしたときにキャプチャを行う
        /// </summary>
        /// <param name="e">発生したイベント</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A drag starts only for the left button with at least one click and no wheel
            // movement.
            if (e.Button == MouseButtons.Left
                && 0 < e.Clicks
                && e.Delta == 0)
            {
                m_Dragging = true;
                // Capturing keeps move and up events coming to this label even after the pointer
                // leaves its bounds.
                Capture = true;

                if (DragStart != null)
                {
                    DragStart(this, e);
                }
            }
        }

        /// <summary>
        /// ドラッグが完了した際にキャプチャを解除する
        /// </summary>
        /// <param name="e">発生したイベント</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // A mouse up with no drag in progress raises nothing.
            if (m_Dragging)
            {
                Capture = false;
                m_Dragging = false;

                if (DragStop != null)
                {
                    DragStop(this, e);
                }
            }
        }

        /// <summary>
        /// ドラッグ中にマウスが移動した場合は通知する
        /// </summary>
        /// <param name="e">発生したイベント</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Moves are forwarded only during a drag; hovering raises no event.
            if (m_Dragging && DragSlide != null)
            {
                DragSlide(this, e);
            }
        }

        /// <summary>
        /// ラベルをスプリッタに見せるようにPaint時に枠を描画する
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle rect = this.ClientRectangle;

            // DrawRectangle covers width + 1 by height + 1 pixels, so shrinking by one keeps the
            // right and bottom edges inside the client area.
            rect.Width--;
            rect.Height--;

            e.Graphics.DrawRectangle(SystemPens.ControlDark, rect);
        }

    }
}
