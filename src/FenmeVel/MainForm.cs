/*
 * Main window for capturing part of the screen and picking colours from it. Capture opens
 * CaptureForm modally, and only on OK does the screen under its client area become the picker's
 * background. A left click on the picker hands the picker's hovered colour, unless it is empty, to
 * the colour display.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenmeVel.Controls;
using ObriVex_Color_Extractor;

namespace FenmeVel
{
	public class MainForm : Form
	{
		private IContainer components = null;
		private ImageColorPicker imageColorPicker;
		private ColorInfoDisplay colorInfoDisplay;
		private Button btnCapture;
		private ExitButton exitButton;

		public MainForm()
		{
			InitializeComponent();
		}

		private void btnCapture_Click(object sender, EventArgs e)
		{
			using (CaptureForm captureForm = new CaptureForm())
			{
				if (captureForm.ShowDialog(this) != DialogResult.OK)
					return;

				// Sized to the dialog's client area, so CopyFromScreen fills the bitmap exactly,
				// starting at ClientPosition.
				Bitmap bmp = new Bitmap(captureForm.ClientSize.Width, captureForm.ClientSize.Height);
				using (Graphics g = Graphics.FromImage(bmp))
					g.CopyFromScreen(captureForm.ClientPosition, Point.Empty, captureForm.ClientSize);
				imageColorPicker.BackgroundImage = bmp;
			}
		}

		private void imageColorPicker_MouseClick(object sender, MouseEventArgs e)
		{
			Color color = imageColorPicker.HoveredColor;
			if (e.Button == MouseButtons.Left && color != Color.Empty)
				colorInfoDisplay.SelectedColor = color;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			imageColorPicker = new ImageColorPicker();
			colorInfoDisplay = new ColorInfoDisplay();
			btnCapture = new Button();
			exitButton = new ExitButton();
			SuspendLayout();

			imageColorPicker.AllowDrop = true;
			imageColorPicker.Location = new Point(12, 12);
			imageColorPicker.Name = "imageColorPicker";
			imageColorPicker.ShowHoveredColor = true;
			imageColorPicker.Size = new Size(442, 246);
			imageColorPicker.MouseClick += new MouseEventHandler(imageColorPicker_MouseClick);

			colorInfoDisplay.Location = new Point(466, 12);
			colorInfoDisplay.Name = "colorInfoDisplay";

			btnCapture.Location = new Point(12, 270);
			btnCapture.Name = "btnCapture";
			btnCapture.Size = new Size(112, 35);
			btnCapture.Text = "Capture";
			btnCapture.Click += new EventHandler(btnCapture_Click);

			exitButton.Location = new Point(686, 276);
			exitButton.Name = "exitButton";

			AutoScaleDimensions = new SizeF(9F, 20F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(722, 317);
			Controls.Add(imageColorPicker);
			Controls.Add(colorInfoDisplay);
			Controls.Add(btnCapture);
			Controls.Add(exitButton);
			Name = "MainForm";
			Text = "FenmeVel";
			ResumeLayout(false);
		}
	}
}
