/*
 * A small flat yellow-green button that paints a black X and ends the whole application when
 * clicked. It throws away any caption, so only the painted cross shows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObriVex_Color_Extractor
{
    internal class ExitButton : Button
    {
        private const int _PADDING = 5;
        private Pen _linePen = new Pen(Color.Black, 2);

        public ExitButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderColor = Color.Black;
            FlatAppearance.BorderSize = 1;
            Size = new Size(24, 24);
            BackColor = Color.YellowGreen;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // The base handler runs first, so Click subscribers still get the event before the
            // application exits.
            Application.Exit();
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            Point point1 = new Point(_PADDING, _PADDING);
            // With a 24x24 client area, the diagonals run from (5,5) to (19,19) and from (5,19) to
            // (19,5).
            Point point2 = new Point(ClientSize.Width - _PADDING, ClientSize.Height - _PADDING);
            pevent.Graphics.DrawLine(_linePen, point1, point2);

            point1 = new Point(_PADDING, ClientSize.Height - _PADDING);
            point2 = new Point(ClientSize.Width - _PADDING, _PADDING);
            pevent.Graphics.DrawLine(_linePen, point1, point2);
        }

        public override string Text
        {
            // Text always reads as empty and any assigned caption is discarded, so base painting
            // draws no label under the cross.
            get { return string.Empty; }
            set { base.Text = string.Empty; }
        }
    }
}
