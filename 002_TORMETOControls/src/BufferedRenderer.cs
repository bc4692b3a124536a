/*
 * Gives callers a fixed-size off-screen bitmap to draw on through the Graphics property, then
 * copies that bitmap onto a target Graphics at the origin or at an offset. Dispose releases both
 * the bitmap and the Graphics drawing on it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace TORMETO.Controls
{
		internal class BufferedRenderer : IDisposable
		{
				private Image m_Image;
				private Graphics m_Graphics;
				private bool m_Disposed = false;

				public Graphics Graphics {
						get { return this.m_Graphics; }
				}

				public BufferedRenderer(int width, int height)
				{
						this.m_Image = new Bitmap(width, height);
						this.m_Graphics = Graphics.FromImage(this.m_Image);
				}
				public void Render(Graphics g)
				{
						g.DrawImage(this.m_Image, Point.Empty);
				}
				/// <summary>
				/// Shifts the target by (x, y), draws at its origin, then applies the opposite
				/// shift so the caller's transform is restored. For example, x=5 and y=3 place the
				/// image's top-left corner at (5,3).
				/// </summary>
				public void Render(Graphics g, float x, float y)
				{
						g.TranslateTransform(x, y);
						this.Render(g);
						g.TranslateTransform(-1.0f * x, -1.0f * y);
				}

				#region Dispose
				~BufferedRenderer()
				{
						Dispose(false);
				}
				public void Dispose()
				{
						this.Dispose(true);
						GC.SuppressFinalize(this);
				}
				/// <summary>
				/// Only the explicit Dispose path frees the Graphics and then the bitmap it draws
				/// on; the finalizer path marks the object disposed without touching either.
				/// </summary>
				protected virtual void Dispose(bool disposing)
				{
						if (!m_Disposed) {
								if (disposing) {
										this.m_Graphics.Dispose();
										this.m_Graphics = null;
										this.m_Image.Dispose();
										this.m_Image = null;
								}
						}
						this.m_Disposed = true;
				}
				#endregion
		}
}
