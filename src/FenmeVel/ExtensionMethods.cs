/*
 * Extension helpers for colours and exceptions: shifting a colour's brightness with clamping,
 * showing an exception's message in an error box, and formatting a colour as HSB, RGB or hex text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FenmeVel
{
	static class ExtensionMethods
	{
		public static Color ChangeBrightness(this Color color, int factor)
		{
			byte r, g, b;
			// Each sum is computed as an int before the byte cast, so it clamps instead of
			// wrapping. For example, R 250 with +10 gives 255, and with -300 gives 0.
			r = color.R + factor > 255 ? (byte)255 : (byte)(color.R + factor);
			g = color.G + factor > 255 ? (byte)255 : (byte)(color.G + factor);
			b = color.B + factor > 255 ? (byte)255 : (byte)(color.B + factor);

			r = color.R + factor < 0 ? (byte)0 : r;
			g = color.G + factor < 0 ? (byte)0 : g;
			b = color.B + factor < 0 ? (byte)0 : b;

			if (r < 0)
				r = 0;
			if (g < 0)
				g = 0;
			if (b < 0)
				b = 0;

			return Color.FromArgb(r, g, b);
		}

		public static void ShowError(this Exception ex)
		{
			MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static string ToString(this Color color, ColorStringFormat format)
		{
			switch (format)
			{
				case ColorStringFormat.Hsb:
					{
						// Hue is in degrees, and saturation and brightness are HSL percentages,
						// each rounded half up. The output order is hue, saturation, brightness,
						// so pure red gives "0, 100, 50".
						int lum = (int)(color.GetBrightness() * 100 + 0.5);
						int hue = (int)(color.GetHue() + 0.5);
						var sat = (int)(color.GetSaturation() * 100 + 0.5);
						return string.Format("{0}, {1}, {2}", hue, sat, lum);
					}
				case ColorStringFormat.Rgb:
					return string.Format("{0}, {1}, {2}", color.R, color.G, color.B);
				case ColorStringFormat.Hex:
					// Alpha is dropped; orange gives "#FF8000".
					return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
				default:
					return color.ToString();
			}
		}
	}
}
