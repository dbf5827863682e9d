/*
 * These tests drive MainForm, the main window, by finding controls through their visible texts,
 * filling parameter fields, clicking buttons and then checking the read-only output box and the
 * Status text. The helpers walk the whole control tree recursively. Field depends on each label
 * being directly followed by its text box in the parent's child order. The About tests queue a
 * callback with BeginInvoke before clicking the header button, so the callback finds About already
 * open. The last test runs the built program under mono in screenshot mode and compares each saved
 * image's size with the window size measured in-process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ObleRio;
using ObleRio.ServerXidmetiQurasdirici;
using Xunit;

/// <summary>One test a job, through MainForm as Program starts it (needs an X display).</summary>
public class MainFormTests
{
    /// <summary>Text rendering as Ky.Run sets it for the program.</summary>
    static MainFormTests() { Application.EnableVisualStyles(); Application.SetCompatibleTextRenderingDefault(false); }
    /// <summary>
    /// Depth-first: each child comes before its own descendants, and the root control itself is not
    /// included.
    /// </summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));
    /// <summary>
    /// Single throws on zero or several matches, so every button text a test clicks must be unique
    /// across all nested controls.
    /// </summary>
    static Button Btn(Control f, string text) => All(f).OfType<Button>().Single(b => b.Text == text);
    /// <summary>
    /// The script output is found as the only read-only text box. A second one would make Single
    /// throw.
    /// </summary>
    static TextBox Out(Form f) => All(f).OfType<TextBox>().Single(t => t.ReadOnly);
    /// <summary>The field that follows its label in the parameter grid.</summary>
    static TextBox Field(Form f, string label)
    {
        var lbl = All(f).OfType<Label>().Single(c => c.Text == label);
        // This throws when the label is the last child or when the next child is not a TextBox.
        return (TextBox)lbl.Parent.Controls[lbl.Parent.Controls.GetChildIndex(lbl) + 1];
    }
    /// <summary>
    /// Show creates the window handle, which BeginInvoke in WithAbout and the Visible check need.
    /// </summary>
    static MainForm Shown() { var f = new MainForm(); f.Show(); return f; }

    /// <summary>Opens About with the header button, runs <paramref name="act"/> in it, then closes it with Bağla.</summary>
    static void WithAbout(MainForm f, Action<KyAbout> act)
    {
        // The lambda waits in the message queue and only runs once a loop pumps it, after the
        // About button below has been clicked.
        f.BeginInvoke((Action)(() =>
        {
            var a = Application.OpenForms.OfType<KyAbout>().Single();
            // The finally block closes About even when the action's assertion throws, so the click
            // below can return and the failure is reported.
            try { act(a); } finally { Btn(a, "Bağla").PerformClick(); }
        }));
        Btn(f, "ObleRio haqqında").PerformClick();
    }

    [Fact]
    public void StartShowsTheScriptOfTheDefaultValues()
    {
        using (var f = new MainForm())
        {
            Assert.Contains("sc create \"1C:Enterprise 8.3 Server Agent (SRV-1C)\" binPath= \"\\\"C:\\Program Files\\1cv8\\8.3.27.1486\\bin\\ragent.exe\\\" -srvc -agent -regport 1541 -port 1540 -range 1560:1591 -d \\\"D:\\1C\\srvinfo\\\"\" start= auto ^", Out(f).Text);
            Assert.Contains("localport=1540,1541,1560-1591", Out(f).Text);
            Assert.StartsWith("Əmrlər hazırdır", f.Status);
            Assert.Contains(All(f), c => c.Text == "Server Xidməti Quraşdırıcı");
        }
    }

    [Fact]
    public void BuildNamesTheServiceFromTheFieldAndJoinsTheAccountToScCreate()
    {
        using (var f = Shown())
        {
            Field(f, "Xidmət adı:").Text = "Test Agent";
            Field(f, "Xidmət istifadəçisi:").Text = "CORP\\svc1c";
            Field(f, "Platforma vers.:").Text = "8.3.25.1";
            Btn(f, "⚙  Əmr yarat (göstər)").PerformClick();
            string s = Out(f).Text;
            // Seven sc subcommands must each name the service exactly as typed, quotes included.
            Assert.Equal(7, Regex.Matches(s, "sc (create|description|failure|start|query|stop|delete) \"Test Agent\"").Count);
            // The account and the placeholder password sit on the continuation line after the
            // caret. The \r?\n part accepts either newline style.
            Assert.Matches("start= auto \\^\\r?\\n    obj= \"CORP\\\\svc1c\" password= \"<PAROL>\"", s);
            Assert.Contains("1cv8\\8.3.25.1\\bin\\ragent.exe", s);
            Assert.StartsWith("Əmrlər hazırdır", f.Status);
        }
    }

    [Fact]
    public void EmptyOrNonNumericPortWarnsButStillShowsTheScript()
    {
        using (var f = Shown())
        {
            foreach (var bad in new[] { ("Agent portu:", ""), ("Reg. portu:", "15a1") })
            {
                // The sample is reloaded each round so that only one field is bad at a time.
                Btn(f, "Nümunə").PerformClick();
                Field(f, bad.Item1).Text = bad.Item2;
                Btn(f, "⚙  Əmr yarat (göstər)").PerformClick();
                Assert.StartsWith("Diqqət: port sahələri rəqəm olmalıdır", f.Status);
                Assert.Contains("sc create", Out(f).Text);
            }
        }
    }

    [Fact]
    public void SampleLoadsTheValuesAndRebuilds()
    {
        using (var f = Shown())
        {
            Field(f, "Platforma vers.:").Text = "x";
            Field(f, "Agent portu:").Text = "";
            Btn(f, "Nümunə").PerformClick();
            Assert.Equal("8.3.27.1486", Field(f, "Platforma vers.:").Text);
            Assert.Contains("-port 1540 ", Out(f).Text);
            Assert.Equal("Nümunə parametrlər yükləndi.", f.Status);
        }
    }

    [Fact]
    public void CopyPutsTheScriptOnTheClipboardAndSkipsAnEmptyOutput()
    {
        using (var f = Shown())
        {
            Btn(f, "Mətni kopyala").PerformClick();
            Assert.Equal(Out(f).Text, Clipboard.GetText());
            Assert.Equal("Əmrlər panoya kopyalandı.", f.Status);
            // Empty output plus a sentinel status: an unchanged "-" shows that copying did
            // nothing.
            Out(f).Text = ""; f.Status = "-";
            Btn(f, "Mətni kopyala").PerformClick();
            Assert.Equal("-", f.Status);
        }
    }

    [Fact]
    public void AboutShowsItsTextsAndBaglaClosesIt()
    {
        using (var f = Shown())
        {
            string[] texts = null; KyAbout about = null;
            // Enter and Esc both trigger the same button.
            WithAbout(f, a => { about = a; texts = All(a).Select(c => c.Text).ToArray(); Assert.Same(a.AcceptButton, a.CancelButton); });
            Assert.Contains("Server Xidməti Quraşdırıcı", texts);
            Assert.Contains("Versiya 1.0.0 · pulsuz tətbiq", texts);
            Assert.Contains(texts, t => t.StartsWith("1C server agentini (ragent)"));
            Assert.Contains("ObleRio – 1C proqramlaşdırma və təhsil mərkəzi", texts);
            Assert.True(about.IsDisposed);
        }
    }

    [Fact]
    public void OpeningTheSiteWithNoBrowserKeepsTheProgramUp()
    {
        using (var f = Shown())
        {
            Exception error = null;
            // Any exception is captured here rather than escaping the queued callback, which would
            // bypass the assertion.
            WithAbout(f, a => { try { Btn(a, "oblerio.example saytına keç").PerformClick(); } catch (Exception e) { error = e; } });
            Assert.Null(error);
            Assert.True(f.Visible);
        }
    }

    [Fact]
    public void ScreenshotModeSavesTheWindowAndExits()
    {
        Size main, about = Size.Empty;
        using (var f = Shown()) { main = f.Size; WithAbout(f, a => about = a.Size); }
        foreach (var run in new[] { ("", main), (" --kyabout", about) })
        {
            string png = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            // An empty suffix shoots the main window, and " --kyabout" shoots About.
            var p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerXidmetiQurasdirici.exe") + "\" --kyshot=" + png + run.Item1) { UseShellExecute = false });
            Assert.True(p.WaitForExit(60000));
            Assert.Equal(0, p.ExitCode);
            // Disposing the image first releases the file, so the delete below can succeed.
            using (var img = Image.FromFile(png)) Assert.Equal(run.Item2, img.Size);
            File.Delete(png);
        }
    }
}
