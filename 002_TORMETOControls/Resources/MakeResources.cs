// Generates the .resources files of this folder (the sources hold no .resx): run once with
//   mcs -r:System.Drawing -r:System.Windows.Forms MakeResources.cs && mono MakeResources.exe
// Images: the tree list view expanders (minus / plus boxes and arrows) are drawn here; the function bar
// faces and the help mark are plain placeholders (no art exists in the project).
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

static class MakeResources
{
    static Bitmap Glyph(int size, string kind)
    {
        var bmp = new Bitmap(size, size);
        using (var g = Graphics.FromImage(bmp))
        using (var pen = new Pen(Color.DimGray))
        {
            g.Clear(Color.Transparent);
            int m = size / 2, e = size - 1;
            switch (kind)
            {
                case "minus": case "plus":
                    g.FillRectangle(Brushes.White, 0, 0, e, e);
                    g.DrawRectangle(pen, 0, 0, e - 1, e - 1);
                    g.DrawLine(Pens.Black, 2, m - 1, e - 3, m - 1);
                    if (kind == "plus") g.DrawLine(Pens.Black, m - 1, 2, m - 1, e - 3);
                    break;
                case "expand":
                    g.FillPolygon(Brushes.DimGray, new[] { new Point(size / 4, size / 4), new Point(size * 3 / 4, size / 4), new Point(m, size * 3 / 4) });
                    break;
                case "collapse":
                    g.FillPolygon(Brushes.DimGray, new[] { new Point(size / 4, size / 4), new Point(size * 3 / 4, m), new Point(size / 4, size * 3 / 4) });
                    break;
                case "help":
                    g.FillEllipse(Brushes.SteelBlue, 0, 0, e, e);
                    using (var f = new Font(FontFamily.GenericSansSerif, size * 0.55f, FontStyle.Bold, GraphicsUnit.Pixel))
                    using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                        g.DrawString("?", f, Brushes.White, new RectangleF(0, 0, size, size), sf);
                    break;
            }
        }
        return bmp;
    }

    static ImageListStreamer Stream(int size, params Image[] images)
    {
        var list = new ImageList { ImageSize = new Size(size, size), ColorDepth = ColorDepth.Depth32Bit };
        list.Images.AddRange(images);
        var stream = list.ImageStream;
        // Mono's ImageListStreamer leaves its images and image size unset when made from an image list.
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        typeof(ImageListStreamer).GetField("image_size", flags).SetValue(stream, list.ImageSize);
        typeof(ImageListStreamer).GetField("images", flags).SetValue(stream, images);
        return stream;
    }

    static void Main()
    {
        var faces = new Image[24];
        for (int i = 0; i < faces.Length; i++) faces[i] = Glyph(16, "blank");
        using (var w = new ResourceWriter("TORMETO.Controls.TormetoFunctionBar.resources"))
            w.AddResource("m_ImgButtons.ImageStream", Stream(16, faces));
        using (var w = new ResourceWriter("TORMETO.Controls.TormetoTreeListView.resources"))
        {
            w.AddResource("ImageListExpander.ImageStream", Stream(10, Glyph(10, "minus"), Glyph(10, "plus"), Glyph(10, "expand"), Glyph(10, "collapse")));
            w.AddResource("ImageListExpander32.ImageStream", Stream(32, Glyph(32, "expand"), Glyph(32, "collapse")));
        }
        using (var w = new ResourceWriter("TORMETO.Controls.Properties.Resources.resources"))
            w.AddResource("HelpMark", Glyph(16, "help"));
    }
}
