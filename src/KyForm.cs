/*
 * Supplies a shared window frame that subclasses fill through the protected Body panel and the
 * HeaderButtons strip. The frame has a white header, a painted two-color stripe and a dark status
 * bar, and the About window opens from the header picture, a header item or F1. The Status
 * property lets subclasses report progress in the bar. When started with a screenshot argument,
 * the constructor hooks Shown to let the subclass prepare content through PrepareShot or
 * PrepareShotAsync. It then captures the chosen window from the screen to a PNG file and exits the
 * application.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObleRio
{
    /// <summary>Bütün ObleRio araçları üçün ortaq pəncərə (başlıq rəngləri + aşağı cizgi + aşağı panel).</summary>
    public class KyForm : Form
    {
        protected readonly Panel Body;
        protected readonly FlowLayoutPanel HeaderButtons;
        readonly Label _status;
        readonly string _title, _subtitle, _aboutText;
        /// <summary>
        /// This is the window captured instead of this form in screenshot mode. ShowCentered sets
        /// it to the last child form it opened.
        /// </summary>
        protected Form ShotTarget;

        public KyForm(string title, string subtitle, string aboutText)
        {
            _title = title; _subtitle = subtitle; _aboutText = aboutText;
            Text = title + " – ObleRio";
            Icon = Ky.AppIcon; Font = Ky.UiFont; BackColor = Ky.Back;
            AutoScaleMode = AutoScaleMode.Dpi;
            StartPosition = FormStartPosition.CenterScreen;
            MinimumSize = new Size(900, 600);
            Size = new Size(1200, 780);

            // Header
            var header = new Panel { Dock = DockStyle.Top, Height = 68, BackColor = Color.White };
            var mark = new PictureBox { Image = Ky.Mark, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(48, 48), Location = new Point(14, 10), Cursor = Cursors.Hand };
            mark.Click += (_, __) => ShowAbout();
            var lblT = new Label { Text = title, Font = Ky.TitleFont, ForeColor = Ky.Dark, AutoSize = true, Location = new Point(70, 9) };
            var lblS = new Label { Text = subtitle, Font = Ky.SubFont, ForeColor = Ky.Gray, AutoSize = true, Location = new Point(72, 40) };
            HeaderButtons = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Padding = new Padding(0, 18, 12, 0), BackColor = Color.White };
            HeaderButtons.Controls.Add(Ky.Btn("ObleRio haqqında", false, (_, __) => ShowAbout()));
            // HeaderButtons is docked right, while the picture and labels use fixed locations
            // measured from the left edge.
            header.Controls.AddRange(new Control[] { HeaderButtons, mark, lblT, lblS });

            // accent stripe 62/38
            var stripe = new Panel { Dock = DockStyle.Top, Height = 4 };
            stripe.Paint += (_, e) =>
            {
                // For a 1200-wide stripe, 1200 * 62 / 100 = 744, so red fills pixels 0–743 and
                // yellow fills the remaining 456 pixels.
                int wRed = stripe.Width * 62 / 100;
                using (var b = new SolidBrush(Ky.Red)) e.Graphics.FillRectangle(b, 0, 0, wRed, 4);
                using (var b = new SolidBrush(Ky.Yellow)) e.Graphics.FillRectangle(b, wRed, 0, stripe.Width - wRed, 4);
            };
            // Paint redraws only invalidated areas. Without a full invalidate on resize, the split
            // point would not be redrawn at the new width.
            stripe.Resize += (_, __) => stripe.Invalidate();

            // bottom bar
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 28, BackColor = Ky.Dark };
            _status = new Label { Dock = DockStyle.Fill, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(10, 0, 0, 0), Text = "Hazırdır" };
            var link = new LinkLabel { Dock = DockStyle.Right, AutoSize = true, TextAlign = ContentAlignment.MiddleRight, Padding = new Padding(0, 6, 10, 0), Text = "ObleRio · 1C proqramlaşdırma və təhsil mərkəzi · oblerio.example", LinkColor = Ky.Yellow, ActiveLinkColor = Color.White, LinkBehavior = LinkBehavior.HoverUnderline };
            // The link area starts at the text length minus the domain's length. Only the trailing
            // domain is clickable, and the rest of the text stays plain.
            link.LinkArea = new LinkArea(link.Text.Length - "oblerio.example".Length, "oblerio.example".Length);
            link.LinkClicked += (_, __) => Ky.OpenUrl("https://oblerio.example");
            bottom.Controls.Add(_status);
            bottom.Controls.Add(link);

            Body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12), BackColor = Ky.Back };

            // Docking is laid out in reverse order of adding. The bottom bar and header claim
            // their edges first, the stripe sits under the header, and Body, added first, fills
            // whatever space is left.
            Controls.Add(Body);
            Controls.Add(stripe);
            Controls.Add(header);
            Controls.Add(bottom);

            // KeyPreview lets the form see F1 before the focused child control consumes it.
            KeyPreview = true;
            KeyDown += (_, e) => { if (e.KeyCode == Keys.F1) { ShowAbout(); e.Handled = true; } };

            // The argument carries the output path after the prefix. Substring(9) below strips
            // exactly the nine characters of "--kyshot=".
            string shot = Array.Find(Environment.GetCommandLineArgs(), a => a.StartsWith("--kyshot="));
            if (shot != null)
            {
                bool about = Array.IndexOf(Environment.GetCommandLineArgs(), "--kyabout") >= 0;
                Shown += async (_, __) =>
                {
                    // CopyFromScreen copies whatever pixels are on screen. These delays give the
                    // window time to finish layout and painting before sample data is loaded, and
                    // again before the capture.
                    await System.Threading.Tasks.Task.Delay(1500);
                    // A failing preparation is swallowed so that a screenshot is still written and
                    // the application still exits.
                    try { await PrepareShotAsync(); } catch { }
                    await System.Threading.Tasks.Task.Delay(1500);
                    Form target = ShotTarget ?? this;
                    if (about)
                    {
                        // With "--kyabout", the About window is shown non-modally, owned by this
                        // form, and becomes the capture target. ShowDialog here would block this
                        // handler until the window closed.
                        var ab = new KyAbout(_title, _subtitle, _aboutText) { StartPosition = FormStartPosition.CenterParent };
                        ab.Show(this);
                        target = ab;
                        await System.Threading.Tasks.Task.Delay(800);
                    }
                    // TopMost, Activate and Refresh bring the target above other windows and paint
                    // it immediately, because the capture reads screen pixels, not the form's own
                    // drawing.
                    target.TopMost = true; target.Activate(); target.Refresh();
                    await System.Threading.Tasks.Task.Delay(600);
                    Rectangle b = target.Bounds;
                    RECT rc;
                    // A return of 0 (S_OK) means the DWM call filled rc, and those bounds replace
                    // Form.Bounds. On any other result, the form bounds are used unchanged.
                    if (DwmGetWindowAttribute(target.Handle, 9, out rc, System.Runtime.InteropServices.Marshal.SizeOf(typeof(RECT))) == 0)
                        b = Rectangle.FromLTRB(rc.L, rc.T, rc.R, rc.B);
                    using (var bmp = new Bitmap(b.Width, b.Height))
                    {
                        using (var g = Graphics.FromImage(bmp)) g.CopyFromScreen(b.Location, Point.Empty, b.Size);
                        bmp.Save(shot.Substring(9), System.Drawing.Imaging.ImageFormat.Png);
                    }
                    // The application exits after saving, so screenshot mode never leaves the
                    // interactive window running.
                    Application.Exit();
                };
            }
        }

        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        static extern int DwmGetWindowAttribute(IntPtr hwnd, int attr, out RECT rect, int size);
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        struct RECT { public int L, T, R, B; }

        /// <summary>Override: ekran görüntüsü üçün hazırlıq (məs. nümunə doldur + nəticə hesabla).</summary>
        protected virtual void PrepareShot() { }
        /// <summary>
        /// The default async hook just runs the synchronous PrepareShot, so a subclass can override
        /// whichever one suits it.
        /// </summary>
        protected virtual System.Threading.Tasks.Task PrepareShotAsync() { PrepareShot(); return System.Threading.Tasks.Task.CompletedTask; }

        /// <summary>Alt-formu valideyn-in ORTASINDA aç (StartPosition-a etibar edilmir).</summary>
        protected void ShowCentered(Form f)
        {
            // Location is set after Show so that f.Width and f.Height are final, and Manual keeps
            // the form from repositioning itself. Example: a parent at Left 100 with Width 1200
            // and a child of Width 400 gives x = 100 + (1200 − 400) / 2 = 500.
            f.StartPosition = FormStartPosition.Manual;
            f.Show(this);
            f.Location = new Point(Left + (Width - f.Width) / 2, Top + (Height - f.Height) / 2);
            ShotTarget = f;
        }

        /// <summary>
        /// Refresh repaints the label at once, so a new status shows even while the UI thread is
        /// still busy and has not returned to the message loop.
        /// </summary>
        public string Status { get { return _status.Text; } set { _status.Text = value; _status.Refresh(); } }

        public void ShowAbout()
        {
            // ShowDialog blocks until the window closes, and the using block disposes the window
            // afterwards.
            using (var a = new KyAbout(_title, _subtitle, _aboutText))
                a.ShowDialog(this);
        }
    }
}
