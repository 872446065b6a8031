/*
 * Drives each job through the real forms and controls: building the main window, capturing,
 * dropping files, picking by click, typing colour values, the colour dialog, exiting and the
 * colour helpers. Protected handlers such as OnKeyDown or OnDragDrop are called by reflection
 * through Invoke and Drag, and private fields are read through Field. Any modal dialog an action
 * opens is closed by CloseDialogs' timer, so no test waits on a person. Parallel runs are switched
 * off because the tests move the real cursor and scan Application.OpenForms, which all tests
 * share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenmeVel.Controls;
using ObriVex_Color_Extractor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenmeVel.Tests
{
    // One test a job of shared/JOBS.md, through the main window where the job starts there.
    public class JobTests
    {
        [Fact]
        public void StartBuildsTheMainWindow()
        {
            // The CaptureForm is only read for its scale factors, which the expected picker size
            // and scale mode are compared with.
            using (var main = new MainForm())
            using (var capture = new CaptureForm())
            {
                ImageColorPicker picker = Picker(main);
                Assert.True(picker.ShowHoveredColor);
                Assert.True(picker.AllowDrop);
                // Scaled from CaptureForm's 9x20 design font like the dialog: 442x246 there holds a
                // 440x244 capture inside the 1-pixel border.
                SizeF font = capture.CurrentAutoScaleDimensions;
                // For example, a 10.5x24 font gives 442 * 10.5 / 9 = 515.67 and 246 * 24 / 20 =
                // 295.2, which round to 516x295.
                Assert.Equal(Size.Round(new SizeF(442 * font.Width / 9, 246 * font.Height / 20)), picker.Size);
                Assert.Single(main.Controls.OfType<ColorInfoDisplay>());
                Assert.Single(main.Controls.OfType<Button>(), b => b.Text == "Capture");
                Assert.Single(main.Controls.OfType<ExitButton>());
                // The same scale mode keeps the picker and the dialog scaling together, so a
                // capture still fits the picker.
                Assert.Equal(capture.AutoScaleMode, main.AutoScaleMode);
            }
        }

        [Fact]
        public void CaptureCopiesTheScreenUnderTheDialogAfterEnter()
        {
            using (var capture = new CaptureForm())
            {
                capture.Show();
                // Assumes equal left and right borders: a form 460 wide with a 444-wide client
                // area gives side 8.
                int side = (capture.Width - capture.ClientSize.Width) / 2;
                // The client origin is measured up from the bottom because the title bar only adds
                // height at the top.
                Assert.Equal(new Point(capture.Left + side, capture.Bottom - capture.ClientSize.Height - side),
                             capture.ClientPosition);
                // Escape must leave the dialog open, with no result set, while Enter accepts it
                // with OK.
                Invoke(capture, "OnKeyDown", new KeyEventArgs(Keys.Escape));
                Assert.Equal(DialogResult.None, capture.DialogResult);
                Invoke(capture, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Assert.Equal(DialogResult.OK, capture.DialogResult);
            }

            using (var main = new MainForm())
            {
                main.Show();
                Button captureButton = main.Controls.OfType<Button>().Single(b => b.Text == "Capture");
                Size clientSize = Size.Empty;
                // Records the dialog's client size before Enter closes it, since the capture
                // bitmap is sized from it.
                List<Form> seen = CloseDialogs(f =>
                {
                    clientSize = f.ClientSize;
                    Invoke(f, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                }, captureButton.PerformClick);
                // Exactly one modal form must open per Capture click, and it must be the
                // CaptureForm.
                Assert.IsType<CaptureForm>(seen.Single());
                Image captured = Picker(main).BackgroundImage;
                Assert.Equal(clientSize, captured.Size);

                // Closing without Enter gives a result other than OK, so the earlier capture must
                // stay as the very same image instance.
                CloseDialogs(f => f.Close(), captureButton.PerformClick);
                Assert.Same(captured, Picker(main).BackgroundImage);
            }
        }

        [Fact]
        public void DropLoadsImageFilesAndRefusesOthers()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // The upper-case extension must still be accepted; broken.gif has an image extension
            // but holds text.
            string png = Path.Combine(dir, "two.PNG"), broken = Path.Combine(dir, "broken.gif");
            using (var bmp = new Bitmap(3, 2))
                bmp.Save(png, ImageFormat.Png);
            File.WriteAllText(broken, "not an image");

            using (var main = new MainForm())
            {
                ImageColorPicker picker = Picker(main);
                // b.jpeg does not exist, so the drag-enter answer must depend on the file names
                // only; every name has an image extension here.
                Assert.Equal(DragDropEffects.All, Drag(picker, "OnDragEnter", new DataObject(DataFormats.FileDrop, new[] { png, "b.jpeg" })));
                // One non-image file among the names refuses the whole drop.
                Assert.Equal(DragDropEffects.None, Drag(picker, "OnDragEnter", new DataObject(DataFormats.FileDrop, new[] { png, "notes.txt" })));

                Drag(picker, "OnDragDrop", new DataObject(DataFormats.FileDrop, new[] { png }));
                Assert.Equal(new Size(3, 2), picker.BackgroundImage.Size);

                var dropped = new Bitmap(5, 4);
                // A dropped bitmap is used as it is, not copied, which Assert.Same checks.
                Drag(picker, "OnDragDrop", new DataObject(DataFormats.Bitmap, dropped));
                Assert.Same(dropped, picker.BackgroundImage);

                // A file that fails to load must raise exactly one modal form, closed here with
                // OK, and it clears the picture to null instead of keeping the previous one.
                List<Form> seen = CloseDialogs(f => f.DialogResult = DialogResult.OK,
                                               () => Drag(picker, "OnDragDrop", new DataObject(DataFormats.FileDrop, new[] { broken })));
                Assert.Single(seen);
                Assert.Null(picker.BackgroundImage);
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ClickOnThePicturePicksTheHoveredColour()
        {
            using (var main = new MainForm())
            {
                main.Show();
                ImageColorPicker picker = Picker(main);
                ColorInfoDisplay display = main.Controls.OfType<ColorInfoDisplay>().Single();
                // Left half red and right half blue; the fill runs past the right edge and is
                // clipped to the bitmap.
                var bmp = new Bitmap(picker.Width, picker.Height);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Red);
                    g.FillRectangle(Brushes.Blue, picker.Width / 2, 0, picker.Width, picker.Height);
                }
                // Off the picture, so no ring is drawn into the snapshot that the picture change takes.
                Cursor.Position = Point.Empty;
                picker.BackgroundImage = bmp;

                // A quarter of the way across lands on red and three quarters lands on blue.
                Assert.Equal(Color.Red.ToArgb(), ClickAt(picker, picker.Width / 4, picker.Height / 2, display));
                Assert.Equal(Color.Blue.ToArgb(), ClickAt(picker, picker.Width * 3 / 4, picker.Height / 2, display));
                // On the left edge the display stays blue, the previous pick, not the red of the
                // image's left half.
                Assert.Equal(Color.Blue.ToArgb(), ClickAt(picker, 0, picker.Height / 2, display));
            }
        }

        [Fact]
        public void TypedRgbHexAndUpDownsSetTheColourAndBadTextReverts()
        {
            using (var main = new MainForm())
            {
                ColorInfoDisplay display = main.Controls.OfType<ColorInfoDisplay>().Single();
                TextBox rgb = Field<TextBox>(display, "txtRGB"), hex = Field<TextBox>(display, "txtHex");

                // Uneven spacing must be accepted on Enter and written back in the normal "r, g,
                // b" form.
                rgb.Text = "12, 34,56";
                Invoke(rgb, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Assert.Equal(new[] { 12m, 34m, 56m }, new[] { "nudRed", "nudGreen", "nudBlue" }.Select(n => Field<NumericUpDown>(display, n).Value));
                Assert.Equal("12, 34, 56", rgb.Text);
                // 12, 34 and 56 are 0C, 22 and 38 in hex.
                Assert.Equal("#0C2238", hex.Text);
                // Traced from 12, 34, 56: max 56 and min 12 give hue 60 * (12 - 34) / 44 + 240 =
                // 210, saturation 44 / 68 ≈ 65 and brightness (56 + 12) / 2 / 255 ≈ 13.
                Assert.Equal("210, 65, 13", Field<TextBox>(display, "txtHSB").Text);
                Assert.Equal(Color.FromArgb(12, 34, 56).ToArgb(), Field<Panel>(display, "pnlSelColor").BackColor.ToArgb());

                // Hex without the leading # is accepted, and leaving the box commits it like Enter
                // does.
                hex.Text = "FF8000";
                Invoke(hex, "OnLeave", EventArgs.Empty);
                Assert.Equal("255, 128, 0", rgb.Text);

                // Changing an up-down must update the other fields and SelectedColor straight
                // away, with no Enter or leave.
                Field<NumericUpDown>(display, "nudGreen").Value = 0;
                Assert.Equal("#FF0000", hex.Text);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), display.SelectedColor.ToArgb());

                // A wrong count of parts, a part above 255 and empty text each put back the last
                // good value.
                foreach (string bad in new[] { "1, 2", "300, 0, 0", "" })
                {
                    rgb.Text = bad;
                    Invoke(rgb, "OnLeave", EventArgs.Empty);
                    Assert.Equal("255, 0, 0", rgb.Text);
                }
                // Bad hex digits likewise revert, and the selected colour stays red.
                hex.Text = "#GG0000";
                Invoke(hex, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Assert.Equal("#FF0000", hex.Text);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), display.SelectedColor.ToArgb());
            }
        }

        [Fact]
        public void SwatchClickOpensTheColourDialog()
        {
            using (var main = new MainForm())
            {
                ColorInfoDisplay display = main.Controls.OfType<ColorInfoDisplay>().Single();
                Panel swatch = Field<Panel>(display, "pnlSelColor");
                // The swatch must be enabled, or clicks on it would not reach its handler.
                Assert.True(swatch.Enabled);
                display.SelectedColor = Color.FromArgb(255, 128, 0);

                // Cancel must leave the colour as it was.
                Assert.Single(CloseDialogs(f => f.DialogResult = DialogResult.Cancel, () => Invoke(swatch, "OnClick", EventArgs.Empty)));
                Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), display.SelectedColor.ToArgb());

                // The dialog starts on black, so OK without a choice sets black.
                CloseDialogs(f => f.DialogResult = DialogResult.OK, () => Invoke(swatch, "OnClick", EventArgs.Empty));
                // Black here shows that OK takes the dialog's colour, not the one shown before.
                Assert.Equal(Color.Black.ToArgb(), display.SelectedColor.ToArgb());
            }
        }

        [Fact]
        public void ExitButtonNotifiesSubscribersThenEndsTheProgram()
        {
            // Not in a using block, because the exit button itself must dispose the form.
            var main = new MainForm();
            main.Show();
            bool openWhenNotified = false;
            ExitButton exit = main.Controls.OfType<ExitButton>().Single();
            // Subscribed after the form is built, so it runs after any handler the form set up; it
            // records whether the form was still open when notified.
            exit.Click += (s, e) => openWhenNotified = !main.IsDisposed;
            Invoke(exit, "OnClick", EventArgs.Empty);
            // Takes the quit message that Application.Exit posts, so later tests' dialogs still run.
            Application.DoEvents();
            Assert.True(openWhenNotified);
            Assert.True(main.IsDisposed);
        }

        [Fact]
        public void ChangeBrightnessClampsAtBothEnds()
        {
            Color color = Color.FromArgb(250, 10, 128);
            // Each channel moves by 20 and clamps: 250 + 20 becomes 255, 10 + 20 is 30 and 128 +
            // 20 is 148.
            Assert.Equal(Color.FromArgb(255, 30, 148), color.ChangeBrightness(20));
            // Going down, 10 - 20 clamps to 0, while 250 and 128 drop to 230 and 108.
            Assert.Equal(Color.FromArgb(230, 0, 108), color.ChangeBrightness(-20));
        }

        [Fact]
        public void ToStringGivesHsbRgbAndHex()
        {
            // Red is hue 0, saturation 100 and brightness 50 in the HSB form.
            Assert.Equal("0, 100, 50", Color.Red.ToString(ColorStringFormat.Hsb));
            Assert.Equal("255, 0, 0", Color.Red.ToString(ColorStringFormat.Rgb));
            Assert.Equal("#FF0000", Color.Red.ToString(ColorStringFormat.Hex));
        }

        /// <summary>
        /// Fails through Single unless the main window holds exactly one picker.
        /// </summary>
        private static ImageColorPicker Picker(MainForm main)
        {
            return main.Controls.OfType<ImageColorPicker>().Single();
        }

        /// <summary>
        /// The real cursor is moved first because the picker's hovered colour follows the cursor,
        /// not the event's coordinates. ARGB values are returned because Color equality also
        /// compares names, so Color.Red would not equal the same colour read back.
        /// </summary>
        private static int ClickAt(ImageColorPicker picker, int x, int y, ColorInfoDisplay display)
        {
            Cursor.Position = picker.PointToScreen(new Point(x, y));
            Invoke(picker, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            return display.SelectedColor.ToArgb();
        }

        private static DragDropEffects Drag(Control control, string handler, DataObject data)
        {
            // Allowed effects are All and the effect starts as None, so the returned effect shows
            // whether the handler accepted the data.
            var e = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
            Invoke(control, handler, e);
            return e.Effect;
        }

        private static T Field<T>(object owner, string name)
        {
            // Reads a non-public instance field by name; a wrong name makes GetField return null
            // and the call throw.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static void Invoke(Control control, string handler, EventArgs e)
        {
            // GetMethod with NonPublic also finds protected handlers inherited from Control, so
            // both base and overridden On... methods can be called.
            control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        // Runs action while a timer hands each modal form that opens to close, so no dialog is left open.
        private static List<Form> CloseDialogs(Action<Form> close, Action action)
        {
            var seen = new List<Form>();
            // A Windows Forms timer ticks on the UI thread, so it still fires while a modal
            // dialog's own message loop runs inside action.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // The list is copied before closing, since closing a form can change
                    // Application.OpenForms during the loop; seen keeps a form that is still
                    // closing from being handed to close twice.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !seen.Contains(f)).ToList())
                    {
                        seen.Add(f);
                        close(f);
                    }
                };
                timer.Start();
                // Returns only after any dialog it opened has been closed; if none opened, seen
                // stays empty.
                action();
            }
            return seen;
        }
    }
}
