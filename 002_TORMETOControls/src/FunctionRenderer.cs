/*
 * Paints function buttons on the bar: a boxed background for unselected overflow items, and image
 * and text placed at fixed left margins. Every item is cast to FunctionButton, so the renderer
 * expects no other item type.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    class FunctionRenderer : ToolStripProfessionalRenderer
    {
        private const int DRAWIMAGEMARGINLEFT = 2;
        private const int DRAWTEXTMARGINLEFT = 1;

        private TormetoFunctionBar m_Parent;

        public FunctionRenderer(TormetoFunctionBar parent) : base()
        {
            m_Parent = parent;
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            base.OnRenderButtonBackground(e);

            FunctionButton button = (FunctionButton)e.Item;
            // Only unselected overflow items get the light fill, while selected ones keep the base
            // highlight; the border is drawn one pixel outside the content rectangle.
            if (button.IsOnOverflow && 
                button.Selected==false)
            {
                Rectangle rect = button.ContentRectangle;
                e.Graphics.FillRectangle(SystemBrushes.ControlLight, rect);
                rect.Inflate(1, 1);  // 四方広げる
                e.Graphics.DrawRectangle(SystemPens.ControlDark, rect);
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            FunctionButton button = (FunctionButton)e.Item;
            Rectangle contentRect = button.ContentRectangle;
            // The text starts after the image plus both margins, e.g. a 16-pixel image gives x 19
            // and a width of ContentRectangle.Width minus 19; x is not offset by the content
            // rectangle's left edge.
            Rectangle textRect = new Rectangle(
                (button.Image.Width + DRAWTEXTMARGINLEFT + DRAWIMAGEMARGINLEFT),
                contentRect.Top,
                contentRect.Width - (button.Image.Width + DRAWTEXTMARGINLEFT + DRAWIMAGEMARGINLEFT),
                contentRect.Height);
            e.TextRectangle = textRect;
            // NoClipping lets long captions draw past the rectangle.
            e.TextFormat = TextFormatFlags.NoClipping | TextFormatFlags.VerticalCenter;
            base.OnRenderItemText(e);
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            FunctionButton button = (FunctionButton)e.Item;
            Rectangle imageRect = new Rectangle(
                DRAWIMAGEMARGINLEFT,
                (button.Bounds.Height - e.Image.Height) / 2,
                e.Image.Width,
                e.Image.Height);
            // The image is greyed when either the button or the whole bar is disabled.
            if (button.Enabled && m_Parent.Enabled)
            {
                e.Graphics.DrawImage(e.Image, imageRect);
            }
            else
            {
                ControlPaint.DrawImageDisabled(e.Graphics, e.Image, imageRect.Left, imageRect.Top, Color.Empty);
            }
        }
    }
}
