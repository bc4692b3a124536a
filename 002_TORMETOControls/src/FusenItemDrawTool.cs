using System.Drawing;
using System.Windows.Forms;


namespace TORMETO.Controls
{
  /// <summary>
  /// 付箋描画クラスです
  /// </summary>
  internal static class FusenItemDrawTool
  {
    /// <summary>
    /// アイテムの輪郭のピクセルサイズ
    /// </summary>
    private const int OutLinePixel = 1;

    /// <summary>
    /// テキストを描画します。
    /// </summary>
    /// <param name="graphics">描画対象のグラフィックスオブジェクト</param>
    /// <param name="text">描画文字列</param>
    /// <param name="textBounds">描画位置とサイズ</param>
    /// <param name="font">描画フォント</param>
    /// <param name="foreColor">描画文字列色</param>
    public static void DrawText(Graphics graphics, string text, Rectangle textBounds, Font font, Color foreColor)
    {
      // NoPrefix keeps '&' as a literal character instead of an access-key underline, and
      // VerticalCenter centers the text in the bounds.
      TextRenderer.DrawText( graphics, text, font, textBounds, foreColor, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter );
    }


    /// <summary>
    /// 付箋を描画します。
    /// </summary>
    /// <param name="graphics">描画対象のグラフィックスオブジェクト</param>
    /// <param name="rectangle">描画位置とサイズ</param>
    /// <param name="fusenColor">描画する付箋の色</param>
    public static void DrawFusenImage(Graphics graphics, Rectangle rectangle, Color fusenColor)
    {
      // With a 1-pixel pen, DrawRectangle covers Width + 1 by Height + 1 pixels. For example,
      // (0,0,10,10) draws the border at x = 0 and x = 10.
      using( Pen borderPen = new Pen( Color.Black ) )
      {
        graphics.DrawRectangle( borderPen, rectangle );
      }

      // 位置とサイズを調整
      rectangle.Offset( 1, 1 );
      // Together with the 1-pixel offset, this keeps the fill inside the border: (0,0,10,10)
      // becomes (1,1,9,9), which fills x = 1..9 and leaves the border lines at 0 and 10.
      rectangle.Width -= OutLinePixel;
      rectangle.Height -= OutLinePixel;

      // The rectangle is a value-type copy, so the adjustments above do not change the caller's
      // bounds.
      using( Brush fillBrush = new SolidBrush( fusenColor ) )
      {
        // 四角を描画
        graphics.FillRectangle( fillBrush, rectangle );

      }
    }
  }
}
