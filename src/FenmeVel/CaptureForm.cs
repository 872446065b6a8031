/*
 * A window whose magenta background is also its TransparencyKey, so the client area shows the
 * screen behind it; with KeyPreview on, pressing Enter anywhere in it sets DialogResult to OK.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace FenmeVel
{
	public class CaptureForm : Form
	{
		private IContainer components = null;

		public Point ClientPosition
		{
			get
			{
				// Assumes the left, right and bottom borders are equal. For example, width 458
				// with client width 440 gives a border of 9, and height 291 with client height 244
				// gives a top border of 291 - 244 - 9 = 38.
				int borderWidth = (Width - ClientSize.Width)/2;
				int topFormBorderWidth = Height - ClientSize.Height - borderWidth;
				return new Point(Left + borderWidth, Top + topFormBorderWidth);
			}
		}

		public CaptureForm()
		{
			InitializeComponent();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Enter)
				DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(CaptureForm));
			SuspendLayout();

			AutoScaleDimensions = new SizeF(9F, 20F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.Magenta;
			ClientSize = new Size(440, 244);
			Icon = ((Icon) (resources.GetObject("$this.Icon")));
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "CaptureForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Press Enter to capture";
			TransparencyKey = Color.Magenta;
			ResumeLayout(false);
		}
	}
}
