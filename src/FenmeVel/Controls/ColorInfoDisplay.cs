/*
 * Shows one colour as a clickable swatch, three 0..255 channel spinners, editable RGB and hex
 * text, and read-only HSB text, and lets the user change it through any of these. Every edit path
 * ends in the SelectedColor setter, which stores the colour and rewrites all the views. When the
 * user presses Enter or leaves a box with unreadable RGB or hex text, the text reverts to the
 * current colour. Clicking the swatch opens a full colour dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenmeVel.Controls
{
	public class ColorInfoDisplay : UserControl
	{
		private IContainer components = null;
		private Color _selectedColor = Color.Empty;
		private TextBox txtHSB;
		private TextBox txtHex;
		private TextBox txtRGB;
		private NumericUpDown nudBlue;
		private NumericUpDown nudGreen;
		private NumericUpDown nudRed;
		private Panel pnlSelColor;

		[Category("Appearance")]
		[Description("The displayed color")]
		[Browsable(false)]
		[DefaultValue(typeof (Color), "Empty")]
		public Color SelectedColor
		{
			get { return _selectedColor; }
			set
			{
				_selectedColor = value;
				// Each spinner change raises ValueChanged, which re-enters this setter through
				// nudRed_ValueChanged with the spinners' current mix of channels. Red is set last,
				// so the final re-entry sees all three new channels.
				nudBlue.Value = value.B;
				nudGreen.Value = value.G;
				nudRed.Value = value.R;
				pnlSelColor.BackColor = value;
				txtHSB.Text = value.ToString(ColorStringFormat.Hsb);
				txtRGB.Text = _selectedColor.ToString(ColorStringFormat.Rgb);
				txtHex.Text = value.ToString(ColorStringFormat.Hex);
			}
		}

		public ColorInfoDisplay()
		{
			InitializeComponent();
		}

		private static Color TryParseColor(string colorStr)
		{
			// Accepts exactly three integers separated by spaces and/or commas, so "12, 34 56"
			// gives (12, 34, 56). A different count, a non-integer or a channel outside 0..255
			// returns Color.Empty.
			string[] rgb = colorStr.Split(new[] {' ', ','}, StringSplitOptions.RemoveEmptyEntries);
			if (rgb.Length != 3)
				return Color.Empty;

			int r, g, b;
			if (!int.TryParse(rgb[0], out r))
				return Color.Empty;

			if (!int.TryParse(rgb[1], out g))
				return Color.Empty;

			if (!int.TryParse(rgb[2], out b))
				return Color.Empty;

			if (r > 255 || g > 255 || b > 255 || r < 0 || g < 0 || b < 0)
				return Color.Empty;

			return Color.FromArgb(r, g, b);
		}

		private void txtRGB_Leave(object sender, EventArgs e)
		{
			SetFromRgb();
		}

		private void txtRGB_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				SetFromRgb();
		}

		private void SetFromRgb()
		{
			Color c = TryParseColor(txtRGB.Text);
			// Color.Empty is the failure signal, so rejected text is replaced with the current
			// colour's RGB text instead of being kept.
			if (c == Color.Empty)
			{
				txtRGB.Text = _selectedColor.ToString(ColorStringFormat.Rgb);
				return;
			}
			
			SelectedColor = c;
		}

		private void nudRed_ValueChanged(object sender, EventArgs e)
		{
			// Shared ValueChanged handler for all three spinners, which rebuilds an opaque colour
			// from their values.
			SelectedColor = Color.FromArgb((int) nudRed.Value, (int) nudGreen.Value, (int) nudBlue.Value);
		}

		private void txtHex_Leave(object sender, EventArgs e)
		{
			SetFromHex();
		}

		private void txtHex_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				SetFromHex();
		}

		private void SetFromHex()
		{
			try
			{
				// Adds the missing prefix so that "FF8000" is read as "#FF8000".
				if (txtHex.TextLength > 0 && txtHex.Text[0] != '#')
					txtHex.Text = "#" + txtHex.Text;

				// Unparsable text throws, and empty text gives Color.Empty; either way the catch
				// restores the current colour's hex.
				Color c = ColorTranslator.FromHtml(txtHex.Text);
				if (c == Color.Empty)
					throw new FormatException();

				SelectedColor = c;
			}
			catch
			{
				txtHex.Text = _selectedColor.ToString(ColorStringFormat.Hex);
			}
		}

		private void pnlSelColor_Click(object sender, EventArgs e)
		{
			using (ColorDialog dlg = new ColorDialog())
			{
				dlg.FullOpen = true;
				if (dlg.ShowDialog() == DialogResult.OK)
					SelectedColor = dlg.Color;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.txtHSB = new System.Windows.Forms.TextBox();
			this.txtHex = new System.Windows.Forms.TextBox();
			this.txtRGB = new System.Windows.Forms.TextBox();
			this.nudBlue = new System.Windows.Forms.NumericUpDown();
			this.nudGreen = new System.Windows.Forms.NumericUpDown();
			this.nudRed = new System.Windows.Forms.NumericUpDown();
			this.pnlSelColor = new System.Windows.Forms.Panel();
			System.Windows.Forms.Label label5;
			System.Windows.Forms.Label label4;
			System.Windows.Forms.Label label1;
			System.Windows.Forms.Label label2;
			System.Windows.Forms.Label label3;
			System.Windows.Forms.Label lblValues;
			label5 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			lblValues = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.nudBlue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudGreen)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRed)).BeginInit();
			this.SuspendLayout();
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.Location = new System.Drawing.Point(11, 210);
			label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(43, 20);
			label5.TabIndex = 47;
			label5.Text = "HSB";
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Location = new System.Drawing.Point(11, 170);
			label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(37, 20);
			label4.TabIndex = 45;
			label4.Text = "Hex";
			// 
			// lblValues
			// 
			lblValues.AutoSize = true;
			lblValues.Location = new System.Drawing.Point(10, 130);
			lblValues.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			lblValues.Name = "lblValues";
			lblValues.Size = new System.Drawing.Size(45, 20);
			lblValues.TabIndex = 43;
			lblValues.Text = "RGB";
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(80, 88);
			label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(41, 20);
			label3.TabIndex = 41;
			label3.Text = "Blue";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(80, 48);
			label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(54, 20);
			label2.TabIndex = 39;
			label2.Text = "Green";
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(80, 8);
			label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(39, 20);
			label1.TabIndex = 37;
			label1.Text = "Red";
			// 
			// txtHSB
			// 
			this.txtHSB.Location = new System.Drawing.Point(66, 205);
			this.txtHSB.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.txtHSB.Name = "txtHSB";
			this.txtHSB.ReadOnly = true;
			this.txtHSB.Size = new System.Drawing.Size(174, 26);
			this.txtHSB.TabIndex = 46;
			// 
			// txtHex
			// 
			this.txtHex.Location = new System.Drawing.Point(66, 165);
			this.txtHex.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.txtHex.Name = "txtHex";
			this.txtHex.Size = new System.Drawing.Size(174, 26);
			this.txtHex.TabIndex = 44;
			this.txtHex.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtHex_KeyDown);
			this.txtHex.Leave += new System.EventHandler(this.txtHex_Leave);
			// 
			// txtRGB
			// 
			this.txtRGB.Location = new System.Drawing.Point(66, 125);
			this.txtRGB.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.txtRGB.Name = "txtRGB";
			this.txtRGB.Size = new System.Drawing.Size(174, 26);
			this.txtRGB.TabIndex = 42;
			this.txtRGB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtRGB_KeyDown);
			this.txtRGB.Leave += new System.EventHandler(this.txtRGB_Leave);
			// 
			// nudBlue
			// 
			this.nudBlue.Location = new System.Drawing.Point(143, 85);
			this.nudBlue.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.nudBlue.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.nudBlue.Name = "nudBlue";
			this.nudBlue.Size = new System.Drawing.Size(97, 26);
			this.nudBlue.TabIndex = 40;
			this.nudBlue.ValueChanged += new System.EventHandler(this.nudRed_ValueChanged);
			// 
			// nudGreen
			// 
			this.nudGreen.Location = new System.Drawing.Point(143, 45);
			this.nudGreen.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.nudGreen.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.nudGreen.Name = "nudGreen";
			this.nudGreen.Size = new System.Drawing.Size(97, 26);
			this.nudGreen.TabIndex = 38;
			this.nudGreen.ValueChanged += new System.EventHandler(this.nudRed_ValueChanged);
			// 
			// nudRed
			// 
			this.nudRed.Location = new System.Drawing.Point(143, 5);
			this.nudRed.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.nudRed.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.nudRed.Name = "nudRed";
			this.nudRed.Size = new System.Drawing.Size(97, 26);
			this.nudRed.TabIndex = 36;
			this.nudRed.ValueChanged += new System.EventHandler(this.nudRed_ValueChanged);
			// 
			// pnlSelColor
			// 
			this.pnlSelColor.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pnlSelColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlSelColor.Location = new System.Drawing.Point(4, 5);
			this.pnlSelColor.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.pnlSelColor.Name = "pnlSelColor";
			this.pnlSelColor.Size = new System.Drawing.Size(66, 44);
			this.pnlSelColor.TabIndex = 35;
			this.pnlSelColor.Click += new System.EventHandler(this.pnlSelColor_Click);
			// 
			// ColorInfoDisplay
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(label5);
			this.Controls.Add(this.txtHSB);
			this.Controls.Add(label4);
			this.Controls.Add(this.txtHex);
			this.Controls.Add(lblValues);
			this.Controls.Add(this.txtRGB);
			this.Controls.Add(label3);
			this.Controls.Add(this.nudBlue);
			this.Controls.Add(label2);
			this.Controls.Add(this.nudGreen);
			this.Controls.Add(label1);
			this.Controls.Add(this.nudRed);
			this.Controls.Add(this.pnlSelColor);
			this.Name = "ColorInfoDisplay";
			this.Size = new System.Drawing.Size(244, 240);
			((System.ComponentModel.ISupportInitialize)(this.nudBlue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudGreen)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRed)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
