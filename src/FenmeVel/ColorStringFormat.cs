/*
 * Chooses the text form a colour is written in: HSB, RGB or hex.
 */
namespace FenmeVel
{
	public enum ColorStringFormat
	{
		Hsb,
		Rgb,
		Hex
	}
}
