/*
 * Shows a fixed-size dialog that removes the installed game from this machine. After the user
 * confirms, it deletes the desktop shortcut, the matching per-user uninstall registry entries and,
 * if the checkbox is ticked, the AppData save folder. It then starts a hidden cmd.exe that waits
 * about a second and deletes the folder the executable runs from, and the form closes. Program
 * only starts the message loop, UninstallForm builds its layout in the constructor and does all
 * removal in Uninstall, and UninstallArt is an owner-drawn decorative side panel.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AssemblerCasinoUninstaller
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs the UI thread to run in a single-threaded apartment, for example for
        /// its dialogs.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This has to run before the first window is created, otherwise it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new UninstallForm());
        }
    }

    internal sealed class UninstallForm : Form
    {
        private readonly Color bg = Color.FromArgb(15, 12, 10);
        private readonly Color panel = Color.FromArgb(28, 22, 18);
        private readonly Color gold = Color.FromArgb(236, 186, 75);
        private readonly Color red = Color.FromArgb(164, 26, 32);
        private readonly Color text = Color.FromArgb(245, 236, 205);
        /// <summary>
        /// BaseDirectory normally ends in a backslash, so "C:\Games\Casino\" becomes
        /// "C:\Games\Casino". Without the trim, Directory.GetParent would return the install folder
        /// itself rather than its parent.
        /// </summary>
        private readonly string installDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
        private CheckBox removeSaves;
        private Button uninstallButton;

        public UninstallForm()
        {
            Text = "Uninstall Assembler Casino";
            // Any failure to extract the icon is ignored, and the default form icon stays.
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(680, 390);
            BackColor = bg;
            Font = new Font("Segoe UI", 10F);

            // The art panel docks to the left 220 px, so the content panel starts at 242, which
            // leaves a 22 px gap.
            var art = new UninstallArt { Dock = DockStyle.Left, Width = 220 };
            Controls.Add(art);

            var content = new Panel { Left = 242, Top = 28, Width = 400, Height = 250, BackColor = panel };
            // Draws a 2 px translucent gold frame. The Width - 1 and Height - 1 keep the right and
            // bottom edges inside the panel.
            content.Paint += delegate(object sender, PaintEventArgs e) {
                using (Pen pen = new Pen(Color.FromArgb(88, gold), 2)) e.Graphics.DrawRectangle(pen, 0, 0, content.Width - 1, content.Height - 1);
            };
            Controls.Add(content);

            AddLabel(content, "Удаление казино", 28, 26, 340, 38, 21, FontStyle.Bold);
            AddLabel(content, "Игра будет удалена из этой папки:", 30, 82, 340, 26, 10.5F, FontStyle.Regular);
            AddLabel(content, installDir, 30, 112, 340, 46, 9.5F, FontStyle.Regular);
            AddLabel(content, "Ярлык на рабочем столе и запись в списке программ тоже будут убраны.", 30, 160, 340, 42, 10F, FontStyle.Regular);

            removeSaves = new CheckBox { Text = "Также удалить сохранения аккаунтов из AppData", Left = 30, Top = 208, Width = 345, Height = 26, BackColor = Color.Transparent, ForeColor = text };
            content.Controls.Add(removeSaves);

            uninstallButton = MakeButton("Удалить");
            uninstallButton.Left = 386;
            uninstallButton.Top = 312;
            uninstallButton.Click += delegate(object sender, EventArgs e) { Uninstall(); };
            Controls.Add(uninstallButton);

            var cancel = MakeButton("Отмена");
            cancel.Left = 514;
            cancel.Top = 312;
            cancel.Click += delegate(object sender, EventArgs e) { Close(); };
            Controls.Add(cancel);
        }

        /// <summary>
        /// Places a transparent label in the shared text colour at the given position and size,
        /// using Segoe UI at the given point size and style.
        /// </summary>
        private void AddLabel(Control parent, string caption, int x, int y, int w, int h, float size, FontStyle style)
        {
            parent.Controls.Add(new Label { Text = caption, Left = x, Top = y, Width = w, Height = h, ForeColor = text, BackColor = Color.Transparent, Font = new Font("Segoe UI", size, style) });
        }

        private Button MakeButton(string caption)
        {
            var b = new Button { Text = caption, Width = 108, Height = 38, FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(62, 43, 20), ForeColor = text, Font = new Font("Segoe UI", 10F, FontStyle.Bold), Cursor = Cursors.Hand };
            b.FlatAppearance.BorderColor = gold;
            b.FlatAppearance.MouseOverBackColor = Color.FromArgb(94, 61, 24);
            b.FlatAppearance.MouseDownBackColor = Color.FromArgb(120, 71, 22);
            return b;
        }

        /// <summary>
        /// Each helper catches its own errors, so only GetParent or Process.Start can reach the
        /// catch below. The folder is deleted by a separate process after a one-second timeout
        /// because this executable runs from inside it. Close ends the application so that process
        /// can remove its files.
        /// </summary>
        private void Uninstall()
        {
            DialogResult r = MessageBox.Show(this, "Удалить Assembler Casino?", "Assembler Casino", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (r != DialogResult.Yes) return;
            // Turning the button off blocks a second run while work is in progress. The catch
            // turns it back on.
            uninstallButton.Enabled = false;
            try
            {
                TryDeleteShortcut();
                TryDeleteRegistry();
                if (removeSaves.Checked) TryDeleteSaves();
                DirectoryInfo parent = Directory.GetParent(installDir);
                string cmd = "/c timeout /t 1 /nobreak >nul & rmdir /s /q \"" + installDir + "\"";
                // The working directory is the parent folder so cmd.exe is not holding the folder
                // it deletes as its current directory. For a drive root, GetParent returns null
                // and the desktop is used instead.
                Process.Start(new ProcessStartInfo { FileName = "cmd.exe", Arguments = cmd, WorkingDirectory = parent == null ? Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) : parent.FullName, CreateNoWindow = true, WindowStyle = ProcessWindowStyle.Hidden });
                Close();
            }
            catch (Exception ex)
            {
                // The button is turned back on so the user can retry after reading the error.
                uninstallButton.Enabled = true;
                MessageBox.Show(this, ex.Message, "Ошибка удаления", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Only a shortcut with exactly this file name on the current user's desktop is removed.
        /// Any error is ignored.
        /// </summary>
        private void TryDeleteShortcut()
        {
            try
            {
                string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                string p = Path.Combine(desktop, "Assembler Casino.lnk");
                if (File.Exists(p)) File.Delete(p);
            }
            catch { }
        }

        /// <summary>
        /// Opens the per-user uninstall list for writing and deletes every subkey whose name begins
        /// with the prefix, ignoring case. For example, "assemblercasino_x" matches.
        /// </summary>
        private void TryDeleteRegistry()
        {
            try
            {
                using (RegistryKey root = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall", true))
                {
                    // OpenSubKey returns null when the key does not exist, so there is nothing to
                    // remove.
                    if (root == null) return;
                    foreach (string name in root.GetSubKeyNames())
                    {
                        if (!name.StartsWith("AssemblerCasino", StringComparison.OrdinalIgnoreCase)) continue;
                        // Each key has its own try, so one locked key does not stop the rest.
                        // Passing false means a key that is already gone raises no error.
                        try { root.DeleteSubKeyTree(name, false); } catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Recursively deletes the game's folder under the roaming AppData directory. Errors are
        /// ignored, as in the other helpers.
        /// </summary>
        private void TryDeleteSaves()
        {
            try
            {
                string p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AssemblerCasino");
                if (Directory.Exists(p)) Directory.Delete(p, true);
            }
            catch { }
        }
    }

    /// <summary>
    /// Paints a fixed picture: a vertical gradient, a title, a chip marked X, a card back and a
    /// gold right-edge separator.
    /// </summary>
    internal sealed class UninstallArt : Control
    {
        private readonly Color gold = Color.FromArgb(236, 186, 75);
        private readonly Color red = Color.FromArgb(164, 26, 32);

        public UninstallArt()
        {
            // Double buffering avoids flicker when the control repaints.
            DoubleBuffered = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // An angle of 90 runs the gradient from dark red at the top to near-black at the
            // bottom.
            using (LinearGradientBrush b = new LinearGradientBrush(ClientRectangle, Color.FromArgb(48, 9, 12), Color.FromArgb(12, 12, 12), 90))
                g.FillRectangle(b, ClientRectangle);
            using (Font title = new Font("Georgia", 19, FontStyle.Bold))
            using (SolidBrush gb = new SolidBrush(gold))
                g.DrawString("CASINO", title, gb, 48, 36);
            // The 62 px chip at x 78 has its centre at 109, close to the middle of the 220 px
            // panel.
            DrawChip(g, 78, 112, red, "X");
            DrawCardBack(g, 62, 190);
            // The line at Width - 1 separates the art from the form's content.
            using (Pen border = new Pen(Color.FromArgb(120, gold), 2)) g.DrawLine(border, Width - 1, 0, Width - 1, Height);
        }

        /// <summary>
        /// Draws a 62 px disk, a white ring inset 6 px (50 px across) and a gold rim inset 1 px (60
        /// px). The label is centred on (x + 31, y + 31) by subtracting half of its measured size.
        /// </summary>
        private void DrawChip(Graphics g, int x, int y, Color c, string label)
        {
            using (SolidBrush brush = new SolidBrush(c)) g.FillEllipse(brush, x, y, 62, 62);
            using (Pen p = new Pen(Color.White, 4)) g.DrawEllipse(p, x + 6, y + 6, 50, 50);
            using (Pen p2 = new Pen(gold, 2)) g.DrawEllipse(p2, x + 1, y + 1, 60, 60);
            using (Font font = new Font("Segoe UI", 17, FontStyle.Bold))
            using (SolidBrush tb = new SolidBrush(Color.White))
            {
                SizeF s = g.MeasureString(label, font);
                g.DrawString(label, font, tb, x + 31 - s.Width / 2, y + 31 - s.Height / 2);
            }
        }

        /// <summary>
        /// Draws an 88 by 122 card with an inner red frame inset 10 px (68 by 102). The two
        /// diagonals inside it cross to form an X.
        /// </summary>
        private void DrawCardBack(Graphics g, int x, int y)
        {
            Rectangle r = new Rectangle(x, y, 88, 122);
            using (SolidBrush b = new SolidBrush(Color.FromArgb(18, 18, 18))) g.FillRectangle(b, r);
            using (Pen border = new Pen(gold, 3)) g.DrawRectangle(border, r);
            using (Pen p = new Pen(red, 2))
            {
                g.DrawRectangle(p, x + 10, y + 10, 68, 102);
                g.DrawLine(p, x + 18, y + 20, x + 70, y + 102);
                g.DrawLine(p, x + 70, y + 20, x + 18, y + 102);
            }
        }
    }
}
