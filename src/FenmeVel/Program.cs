/*
 * Starts the program on MainForm with visual styles on, and loads image files for callers, passing
 * any load failure to ShowError and returning null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenmeVel
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}

		public static Image LoadImageFromFile(string fileName)
		{
			try
			{
				return Image.FromFile(fileName);
			}
			catch (Exception ex)
			{
				ex.ShowError();
				return null;
			}
		}
	}
}
