/*
 * A control that lets the user pick a colour from what it displays, usually an image dropped onto
 * it as a file or a bitmap. It keeps a bitmap copy of its own rendering, which
 * UpdateDrawingSurface rebuilds whenever the size, the Colors array, the background image or its
 * layout changes. HoveredColor reads the pixel under the cursor from that copy. When
 * ShowHoveredColor is on, every mouse move repaints, and OnPaint draws a ring in the hovered
 * colour around the cursor, edged in its translucent inverse. A one-pixel border is drawn black
 * when enabled and silver when disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FenmeVel.Controls
{
	class ImageColorPicker : Control
	{
		private Bitmap _pickingMap = null;
		private bool _showHoveredColor = false;
		private Color[] _colors = new[] {Color.White, Color.Black};

		protected override Size DefaultSize
		{
			get { return new Size(300, 50); }
		}

		[Description("Determines whether to show the hovered color")]
		[Category("Appearance")]
		[DefaultValue(false)]
		public bool ShowHoveredColor
		{
			get { return _showHoveredColor; }
			set
			{
				_showHoveredColor = value;
				Invalidate();
			}
		}

		[Description("The colors of the gradient")]
		[Category("Appearance")]
		public Color[] Colors
		{
			get { return _colors; }
			set
			{
				// This is a reference comparison: assigning the same array instance again after
				// editing its elements does not rebuild the surface.
				if (_colors == value)
					return;

				_colors = value;
				UpdateDrawingSurface();
				Invalidate();
			}
		}

		[Browsable(false)]
		public Color HoveredColor
		{
			get
			{
				Point cursorPosn = PointToClient(Cursor.Position);
				// The map is two pixels smaller than the control and is indexed with client
				// coordinates directly. For a 300x50 control, only X in 2..297 and Y in 2..47
				// return a pixel; other positions give Color.Empty.
				if (cursorPosn.X <= 1 || cursorPosn.Y <= 1 || cursorPosn.X > _pickingMap.Width - 1 ||
				    cursorPosn.Y > _pickingMap.Height - 1)
					return Color.Empty;

				return _pickingMap.GetPixel(cursorPosn.X, cursorPosn.Y);
			}
		}

		private Color[] DesaturatedColors
		{
			get
			{
				// Builds a new array on each read, one grey per gradient colour.
				Color[] desaturatedColors = new Color[_colors.Length];
				for (int i = 0; i < desaturatedColors.Length; i++)
					desaturatedColors[i] = DesaturateColor(_colors[i]);
				return desaturatedColors;
			}
		}

		public ImageColorPicker()
		{
			ResizeRedraw = true;
			UpdateDrawingSurface();
			SetStyle(ControlStyles.DoubleBuffer, true);
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			// Only the first dropped file is loaded. OnDragEnter has already refused any drop in
			// which some file lacks a listed extension.
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files != null)
				BackgroundImage = Program.LoadImageFromFile(files[0]);
			else
			{
				Bitmap bmp = e.Data.GetData(DataFormats.Bitmap) as Bitmap;
				if (bmp != null)
					BackgroundImage = bmp;
			}
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			var files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files != null)
			{
				bool unsupported = false;
				foreach (string file in files)
				{
					// A case-insensitive suffix match on the whole name, with no dot required
					// before the extension.
					if (!Regex.IsMatch(file, @"(bmp|jpeg|jpg|gif|tiff|png)$", RegexOptions.IgnoreCase))
						unsupported = true;
				}

				// unsupported ends true when any file lacks a listed extension, and then the whole
				// drop is refused.
				e.Effect = !unsupported ? DragDropEffects.All : DragDropEffects.None;
			}
			else
			{
				var bmp = e.Data.GetData(DataFormats.Bitmap) as Bitmap;
				e.Effect = bmp != null ? DragDropEffects.All : DragDropEffects.None;
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			UpdateDrawingSurface();
		}

		private void UpdateDrawingSurface()
		{
			// Too small to leave a one-pixel margin on each side, so the existing map is kept
			// unchanged.
			if (Width <= 2 || Height <= 2)
				return;

			if (_pickingMap != null)
				_pickingMap.Dispose();
			// The previous map is disposed before being replaced by one two pixels narrower and
			// shorter than the control.
			_pickingMap = new Bitmap(Width - 2, Height - 2);
			DrawToBitmap(_pickingMap, new Rectangle(1, 1, Width - 2, Height - 2));
		}

		private static Color DesaturateColor(Color color)
		{
			// GetBrightness is HSL lightness from 0 to 1, so pure red gives 0.5 and a grey level
			// of 127 after truncation.
			int greyLevel = (int) (255*color.GetBrightness());
			return Color.FromArgb(greyLevel, greyLevel, greyLevel);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (_showHoveredColor)
				Invalidate();
		}

		protected override void OnBackgroundImageChanged(EventArgs e)
		{
			base.OnBackgroundImageChanged(e);
			UpdateDrawingSurface();
		}

		protected override void OnBackgroundImageLayoutChanged(EventArgs e)
		{
			base.OnBackgroundImageLayoutChanged(e);
			UpdateDrawingSurface();
		}

		private static Color InvertColor(Color color, int alpha)
		{
			return Color.FromArgb(alpha, 255 - color.R, 255 - color.G, 255 - color.B);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Repaints so that a ring drawn at the last cursor position is cleared.
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Point cursorPosn = PointToClient(Cursor.Position);
			if (_showHoveredColor)
			{
				if (ClientRectangle.Contains(cursorPosn) && !DesignMode && Enabled)
				{
					Color color = HoveredColor;
					if (color != Color.Empty)
					{
						var penColor = new Pen(color, 10);
						// The ring has a 30-pixel diameter centred on the cursor and is drawn with
						// a 10-pixel pen. The two inverse outlines follow its inner edge (offset
						// 5, size 20) and outer edge (offset -5, size 40).
						float x = cursorPosn.X - 15;
						float y = cursorPosn.Y - 15;

						e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
						e.Graphics.DrawEllipse(penColor, x, y, 30, 30);

						// Each channel is inverted at alpha 100, so (255, 128, 0) becomes (0, 127,
						// 255), drawn translucently to stay visible over the ring colour.
						var penInvert = new Pen(InvertColor(color, 100), 1);
						e.Graphics.DrawEllipse(penInvert, x + penColor.Width/2, y + penColor.Width/2,
						                       30 - penColor.Width, 30 - penColor.Width);
						e.Graphics.DrawEllipse(penInvert, x - penColor.Width/2, y - penColor.Width/2,
						                       30 + penColor.Width, 30 + penColor.Width);
						e.Graphics.SmoothingMode = SmoothingMode.Default;
						penInvert.Dispose();
						penColor.Dispose();
					}
				}
			}

			Color b = Enabled ? Color.Black : Color.Silver;
			ControlPaint.DrawBorder(e.Graphics, ClientRectangle, b, ButtonBorderStyle.Solid);
		}
	}
}
