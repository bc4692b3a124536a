/*
 * Shifts a color on a 0 to 240 hue, lightness and saturation scale, then converts it back to RGB
 * through FromHls and ToByte, keeping alpha.
 */
using System;
using System.Drawing;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 色の計算（HLS は Windows と同じ 0～240 の尺度）。
	/// </summary>
	public static class ColorTool
	{
		#region 定数

		private const int HlsMax = 240;

		#endregion

		#region メソッド

		/// <summary>
		/// 色の色相・明度・彩度をそれぞれ加算した色を返します（0～240 に丸めます）。
		/// </summary>
		public static Color CreateColorHLS(Color color, int hue, int luminance, int saturation)
		{
			float h = color.GetHue() / 360f * HlsMax + hue;
			float l = color.GetBrightness() * HlsMax + luminance;
			float s = color.GetSaturation() * HlsMax + saturation;
			// Hue wraps around instead of being clamped: 230 plus 20 gives 10, and -10 gives 230.
			// Lightness and saturation are clamped to 0..240.
			h = ((h % HlsMax) + HlsMax) % HlsMax;
			l = Math.Max(0, Math.Min(HlsMax, l));
			s = Math.Max(0, Math.Min(HlsMax, s));
			return FromHls(color.A, h / HlsMax, l / HlsMax, s / HlsMax);
		}

		/// <summary>
		/// 色の明るさが指定の値（0～1）より暗いかどうかを返します。
		/// </summary>
		public static bool IsDarker(Color color, float brightness)
		{
			return color.GetBrightness() < brightness;
		}

		private static Color FromHls(int alpha, float h, float l, float s)
		{
			// Zero saturation gives a gray whose level is the lightness; for example, l 0.5 gives
			// 128.
			if (s == 0)
			{
				int gray = (int)Math.Round(l * 255);
				return Color.FromArgb(alpha, gray, gray, gray);
			}
			// q and p are the upper and lower channel bounds of the standard HSL to RGB
			// conversion; red, green and blue read the hue offset by +1/3, 0 and -1/3.
			float q = l < 0.5f ? l * (1 + s) : l + s - l * s;
			float p = 2 * l - q;
			return Color.FromArgb(alpha, ToByte(p, q, h + 1f / 3), ToByte(p, q, h), ToByte(p, q, h - 1f / 3));
		}

		private static int ToByte(float p, float q, float t)
		{
			// Wraps the offset hue back into 0..1 before the piecewise segment is chosen.
			if (t < 0) t += 1;
			if (t > 1) t -= 1;
			float v = t < 1f / 6 ? p + (q - p) * 6 * t
				: t < 0.5f ? q
				: t < 2f / 3 ? p + (q - p) * (2f / 3 - t) * 6
				: p;
			return Math.Max(0, Math.Min(255, (int)Math.Round(v * 255)));
		}

		#endregion
	}
}
