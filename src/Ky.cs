using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ObleRio
{
    /// <summary>Shared look and start-up of the ObleRio tools: colours, fonts, art, buttons, links.</summary>
    public static class Ky
    {
        /// <summary>The 62/38 accent pair, and the text and background colours.</summary>
        public static readonly Color Red = Color.FromArgb(200, 30, 45), Yellow = Color.FromArgb(250, 190, 20),
            Dark = Color.FromArgb(33, 37, 41), Gray = Color.FromArgb(108, 117, 125), Back = Color.FromArgb(245, 246, 248);
        public static readonly Font UiFont = new Font("Segoe UI", 10f), UiBold = new Font("Segoe UI", 10f, FontStyle.Bold),
            TitleFont = new Font("Segoe UI", 16f, FontStyle.Bold), SubFont = new Font("Segoe UI", 9.5f),
            Mono = new Font(FontFamily.GenericMonospace, 10f);
        /// <summary>The art is missing: blank placeholders of the sizes the windows show.</summary>
        public static readonly Image Logo = new Bitmap(200, 200), Mark = new Bitmap(48, 48);
        public static readonly Icon AppIcon = Icon.FromHandle(new Bitmap(32, 32).GetHicon());
        /// <summary>The program's version, as the About window shows it.</summary>
        public static readonly string Version = typeof(Ky).Assembly.GetName().Version.ToString(3);

        /// <summary>A flat button; a primary one gets the red accent.</summary>
        public static Button Btn(string text, bool primary, EventHandler onClick)
        {
            var b = new Button { Text = text, AutoSize = true, FlatStyle = FlatStyle.Flat, Padding = new Padding(8, 2, 8, 2), Margin = new Padding(0, 0, 8, 0),
                BackColor = primary ? Red : Color.White, ForeColor = primary ? Color.White : Dark, Cursor = Cursors.Hand };
            b.FlatAppearance.BorderColor = primary ? Red : Gray;
            b.Click += onClick;
            return b;
        }

        /// <summary>Hands the address to the default browser; where none can be started, nothing happens.</summary>
        public static void OpenUrl(string url)
        {
            try { Process.Start(url); } catch (System.ComponentModel.Win32Exception) { }
        }

        /// <summary>Starts the program: visual styles, then the message loop on the created form.</summary>
        public static void Run(Func<Form> create)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(create());
        }
    }
}
