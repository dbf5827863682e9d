/*
 * Builds an information dialog entirely in code. A two-column top row holds a picture and a stack
 * of wrapped labels. A single-column grid below adds a painted two-color separator, more wrapped
 * labels and a right-aligned button row. The form uses AutoSize with GrowAndShrink, so its final
 * size comes from the grid and not from a set Size.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObleRio
{
    /// <summary>«ObleRio haqqında» pəncərəsi.</summary>
    public class KyAbout : Form
    {
        /// <summary>
        /// Window that sizes itself to its content. The app name, version and app-specific text are
        /// laid out next to the logo, and the ObleRio information is below them.
        /// </summary>
        public KyAbout(string app, string subtitle, string aboutApp)
        {
            Text = "ObleRio haqqında";
            Icon = Ky.AppIcon; Font = Ky.UiFont; BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = false; MinimizeBox = false;
            ShowInTaskbar = false; // kiçik pəncərə — tapşırıqlar panelində qalmasın
            StartPosition = FormStartPosition.CenterParent;
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(20);

            // The grid is not docked. It sits at the same 20-pixel offset as the form padding, and
            // the auto-sizing form grows around it.
            var grid = new TableLayoutPanel { ColumnCount = 1, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Location = new Point(20, 20) };

            var top = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = new Padding(0) };
            var pic = new PictureBox { Image = Ky.Logo, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(200, 200), Margin = new Padding(0, 0, 16, 0) };
            // This keeps the top row as wide as the 640-pixel rows below: 200 (picture) + 16
            // (picture right margin) + 424 = 640.
            int textWidth = 424;
            var txt = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Margin = new Padding(0) };
            txt.Controls.Add(WrapLabel(app, Ky.TitleFont, Ky.Dark, textWidth, new Padding(0, 4, 0, 2)));
            txt.Controls.Add(WrapLabel("Versiya " + Ky.Version + " · pulsuz tətbiq", Ky.SubFont, Ky.Gray, textWidth, new Padding(2, 0, 0, 10)));
            txt.Controls.Add(WrapLabel(aboutApp, Ky.UiFont, Ky.Dark, textWidth, new Padding(2, 0, 0, 0)));
            top.Controls.Add(pic, 0, 0);
            top.Controls.Add(txt, 1, 0);
            grid.Controls.Add(top);

            // üslub 62% qırmızı + 38% sarı
            var sep = new Panel { Size = new Size(640, 3), Margin = new Padding(0, 14, 0, 10) };
            // Integer division gives the split point. For a 640-wide panel, 640 * 62 / 100 = 396,
            // so red covers pixels 0–395 and the second fill starts at 396.
            sep.Paint += (_, e) => { using (var r = new SolidBrush(Ky.Red)) using (var y = new SolidBrush(Ky.Yellow)) { e.Graphics.FillRectangle(r, 0, 0, sep.Width * 62 / 100, 3); e.Graphics.FillRectangle(y, sep.Width * 62 / 100, 0, sep.Width, 3); } };
            grid.Controls.Add(sep);

            grid.Controls.Add(WrapLabel("ObleRio – 1C proqramlaşdırma və təhsil mərkəzi", Ky.UiBold, Ky.Red, 640, new Padding(0, 0, 0, 6)));
            grid.Controls.Add(WrapLabel("ObleRio Bakıda fəaliyyət göstərən komandadır: 1C proqramlaşdırma, sistem inteqrasiyası, n8n əsaslı biznes avtomatlaşdırması və 1C təlimləri (fərdi və korporativ kurslar) üzrə xidmət göstərir.", Ky.UiFont, Ky.Dark, 640, new Padding(0, 0, 0, 8)));
            grid.Controls.Add(WrapLabel("oblerio.example saytında pulsuz 1C emalları, onlayn alətlər (əmək haqqı, kredit, ƏDV kalkulyatorları, QR Studio), 1C xətaları kataloqu, kurs proqramı və məqalələr var. Bu tətbiq ObleRio tərəfindən pulsuz paylanır.", Ky.UiFont, Ky.Dark, 640, new Padding(0, 0, 0, 8)));
            grid.Controls.Add(WrapLabel("Sayt: oblerio.example   ·   Telefon: +000 00 000 00 00", Ky.UiFont, Ky.Gray, 640, new Padding(0, 0, 0, 12)));

            // RightToLeft flow puts the first-added control at the right edge, so the close item
            // ends up rightmost and the web item sits to its left.
            var btns = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Size = new Size(640, 40), Margin = new Padding(0) };
            var close = Ky.Btn("Bağla", false, (_, __) => Close());
            var web = Ky.Btn("oblerio.example saytına keç", true, (_, __) => Ky.OpenUrl("https://oblerio.example"));
            btns.Controls.Add(close);
            btns.Controls.Add(web);
            grid.Controls.Add(btns);

            // Both AcceptButton and CancelButton point at the close item, so Enter and Esc both
            // dismiss the dialog.
            AcceptButton = close; CancelButton = close;
            Controls.Add(grid);
        }

        /// <summary>
        /// A MaximumSize height of 0 leaves the height unbounded. An AutoSize label then wraps at
        /// the given width and grows downward instead of running on as one line.
        /// </summary>
        static Label WrapLabel(string text, Font font, Color color, int width, Padding margin)
        {
            return new Label { Text = text, Font = font, ForeColor = color, AutoSize = true, MaximumSize = new Size(width, 0), Margin = margin };
        }
    }
}
