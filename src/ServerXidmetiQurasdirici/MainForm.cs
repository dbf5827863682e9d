/*
 * Generates, but never runs, a Windows command script that creates and configures a service for a
 * ragent.exe server agent. Text boxes in a four-column grid hold the version, service name, ports,
 * port range, account and data folder. Build reads them, writes the script into a read-only
 * monospace box, and sets the status from a digits-only port check. The constructor, the sample
 * button and the screenshot hook all end in Build. Demo refills the fields with the same values
 * the constructor starts them with.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ObleRio.ServerXidmetiQurasdirici
{
    public class MainForm : KyForm
    {
        const string AboutText = "1C server agentini (ragent) Windows xidməti kimi quraşdırmaq üçün lazım olan " +
            "\"sc create\" əmrlərini hazırlayır: port diapazonu, xidmət istifadəçisi, klaster qovluğu və avtomatik başlama.\n\n" +
            "Tətbiq əmrləri yalnız GÖSTƏRİR — heç bir xidmət yaratmır. Əmrləri yoxlayıb özünüz (administrator kimi) icra edirsiniz.";

        /// <summary>
        /// Each box is created here and placed in the grid by Add. Build reads their trimmed text
        /// on every call.
        /// </summary>
        readonly TextBox _ver = new TextBox(), _port = new TextBox(), _range = new TextBox(), _regPort = new TextBox();
        readonly TextBox _user = new TextBox(), _data = new TextBox(), _svcName = new TextBox();
        readonly TextBox _out = new TextBox();

        public MainForm() : base("Server Xidməti Quraşdırıcı", "1C server agentini Windows xidməti kimi qur (sc create önizləmə)", AboutText)
        {
            var grid = new TableLayoutPanel
            {
                Dock = DockStyle.Top, ColumnCount = 4, AutoSize = true, Padding = new Padding(0, 4, 0, 8), BackColor = Ky.Back
            };
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 320));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            // Add fills grid cells in order, so each call takes the next label/box pair and the
            // calls alternate between the left and right pair. The last argument only picks the
            // box width: 300 for 0, 130 otherwise.
            Add(grid, "Platforma vers.:", _ver, "8.3.27.1486", 0);
            Add(grid, "Xidmət adı:", _svcName, "1C:Enterprise 8.3 Server Agent (SRV-1C)", 2);
            Add(grid, "Agent portu:", _port, "1540", 0);
            Add(grid, "Port diapazonu:", _range, "1560:1591", 2);
            Add(grid, "Reg. portu:", _regPort, "1541", 0);
            Add(grid, "Xidmət istifadəçisi:", _user, "DOMAIN\\USR1CV8", 2);
            Add(grid, "Klaster qovluğu:", _data, "D:\\1C\\srvinfo", 0);
            // Only the label shows, because the box is hidden. Build writes start= auto in every
            // script regardless.
            Add(grid, "Avtomatik başlama:", new TextBox { Visible = false }, "", 0);

            // buttons
            var btns = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 42, WrapContents = false, Padding = new Padding(0, 2, 0, 6) };
            btns.Controls.Add(Ky.Btn("⚙  Əmr yarat (göstər)", true, (_, __) => Build()));
            btns.Controls.Add(Ky.Btn("Nümunə", false, (_, __) => { Demo(); Build(); Status = "Nümunə parametrlər yükləndi."; }));
            // The guard skips copying when the box is empty, since Clipboard.SetText throws on an
            // empty string.
            btns.Controls.Add(Ky.Btn("Mətni kopyala", false, (_, __) => { if (_out.TextLength > 0) { Clipboard.SetText(_out.Text); Status = "Əmrlər panoya kopyalandı."; } }));

            _out.Multiline = true; _out.ReadOnly = true; _out.ScrollBars = ScrollBars.Both; _out.WordWrap = false;
            _out.Dock = DockStyle.Fill; _out.Font = Ky.Mono; _out.BackColor = Ky.Dark; _out.ForeColor = Color.White; _out.BorderStyle = BorderStyle.None;

            // _out is added first so it fills the space left after btns and grid dock to the top.
            // The grid, added last, sits at the very top.
            Body.Controls.Add(_out);
            Body.Controls.Add(btns);
            Body.Controls.Add(grid);

            Status = "Parametrləri doldurub \"Əmr yarat\" basın. Əmrlər göstərilir — icra etmir.";
            // Build runs once at start so the output box already shows a script for the default
            // values.
            Build();
        }

        void Demo()
        {
            // These match the constructor's defaults, so the two lists have to be changed together
            // to stay in step.
            _ver.Text = "8.3.27.1486";
            _svcName.Text = "1C:Enterprise 8.3 Server Agent (SRV-1C)";
            _port.Text = "1540";
            _range.Text = "1560:1591";
            _regPort.Text = "1541";
            _user.Text = "DOMAIN\\USR1CV8";
            _data.Text = "D:\\1C\\srvinfo";
        }

        /// <summary>
        /// Builds the whole script from the fields. The version goes into the ragent.exe path. For
        /// example, "8.3.27.1486" gives C:\Program Files\1cv8\8.3.27.1486\bin\ragent.exe. Every sc
        /// line names the service that the _svcName field holds.
        /// </summary>
        void Build()
        {
            string ragent = "C:\\Program Files\\1cv8\\" + _ver.Text.Trim() + "\\bin\\ragent.exe";
            // Quoting is needed because service names, such as the default, contain spaces and
            // parentheses.
            string svc = "\"" + _svcName.Text.Trim() + "\"";
            // binPath cməti: "…ragent.exe" -srvc -agent -regport 1541 -port 1540 -range 1560:1591 -d "D:\1C\srvinfo"
            string bin = "\"\\\"" + ragent + "\\\" -srvc -agent -regport " + _regPort.Text.Trim() + " -port " + _port.Text.Trim() + " -range " + _range.Text.Trim() + " -d \\\"" + _data.Text.Trim() + "\\\"\"";

            var sb = new System.Text.StringBuilder();
            sb.AppendLine("rem ============================================================");
            sb.AppendLine("rem  1C Server Agent — Windows xidməti (admin cmd-də icra edin)");
            sb.AppendLine("rem  DİQQƏT: bu əmrlər sistemdə xidmət yaradır. Əvvəl yoxlayın.");
            sb.AppendLine("rem ============================================================");
            sb.AppendLine();
            sb.AppendLine("rem 1) Klaster qovluğunu yaradın:");
            // The if not exist guard lets the script be rerun without mkdir failing on a folder
            // that already exists.
            sb.AppendLine("if not exist \"" + _data.Text.Trim() + "\" mkdir \"" + _data.Text.Trim() + "\"");
            sb.AppendLine();
            sb.AppendLine("rem 2) Xidməti yaradın:");
            // sc expects a space after "binPath=", "start=" and the other "key=" tokens. Removing
            // that space makes sc reject the argument.
            // The closing "^" carries sc create on to the next line, so obj= and password= belong to it.
            sb.AppendLine("sc create " + svc + " binPath= " + bin + " start= auto ^");
            // <PAROL> is a placeholder that must be replaced with the account's real password
            // before running.
            sb.AppendLine("    obj= \"" + _user.Text.Trim() + "\" password= \"<PAROL>\"");
            sb.AppendLine();
            sb.AppendLine("rem 3) Təsvir və bərpa siyasəti:");
            sb.AppendLine("sc description " + svc + " \"Agent server 1C:Enterprise 8.3, port " + _port.Text.Trim() + "\"");
            // sc resets the failure count after 86400 seconds (one day) and restarts the service
            // after 60000 ms on each of the first three failures.
            sb.AppendLine("sc failure " + svc + " reset= 86400 actions= restart/60000/restart/60000/restart/60000");
            sb.AppendLine();
            sb.AppendLine("rem 4) İstifadəçiyə \"Log on as a service\" hüququ (secpol.msc) və qovluğa tam icazə verin.");
            // netsh takes port ranges with a dash, so "1560:1591" becomes "1560-1591". With the
            // sample values, this gives localport=1540,1541,1560-1591.
            sb.AppendLine("rem 5) Firewall: portları açın (" + _port.Text.Trim() + ", " + _regPort.Text.Trim() + ", " + _range.Text.Trim().Replace(":", "-") + "):");
            sb.AppendLine("netsh advfirewall firewall add rule name=\"1C Server Agent\" dir=in action=allow protocol=TCP localport=" + _port.Text.Trim() + "," + _regPort.Text.Trim() + "," + _range.Text.Trim().Replace(":", "-"));
            sb.AppendLine();
            sb.AppendLine("rem 6) Başladın / vəziyyətə baxın:");
            sb.AppendLine("sc start " + svc);
            sb.AppendLine("sc query " + svc);
            sb.AppendLine();
            sb.AppendLine("rem Silmək üçün (geri):  sc stop " + svc + "   &   sc delete " + svc);

            _out.Text = sb.ToString();

            // The script is written before the check, so invalid ports still produce output and
            // only the status text changes.
            if (!ParsePortsOk())
                Status = "Diqqət: port sahələri rəqəm olmalıdır. Əmrlər yenə də göstərildi (icra edilmədi).";
            else
                Status = "Əmrlər hazırdır — yoxlayıb administrator cmd-də icra edin. Heç nə icra edilmədi.";
        }

        /// <summary>
        /// The agent and registry ports must be non-empty and all digits. The range field is not
        /// checked at all.
        /// </summary>
        bool ParsePortsOk() => new[] { _port.Text.Trim(), _regPort.Text.Trim() }.All(p => p.Length > 0 && p.All(char.IsDigit));

        protected override void PrepareShot()
        {
            // This loads the sample values and builds the script so the screenshot shows filled
            // fields and output.
            Demo();
            Build();
        }

        static void Add(TableLayoutPanel grid, string lbl, TextBox tb, string val, int col = 0)
        {
            tb.Text = val;
            // Left-pair boxes get 300 pixels of their 320-pixel column, and right-pair boxes get
            // 130 pixels in the stretching column.
            tb.Width = col == 0 ? 300 : 130;
            tb.Margin = new Padding(0, 4, 8, 4);
            grid.Controls.Add(new Label { Text = lbl, AutoSize = true, ForeColor = Ky.Gray, Margin = new Padding(0, 8, 6, 0), Anchor = AnchorStyles.Left });
            grid.Controls.Add(tb);
        }
    }

    static class Program
    {
        /// <summary>
        /// Windows Forms and the clipboard need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Ky.Run(() => new MainForm());
        }
    }
}
