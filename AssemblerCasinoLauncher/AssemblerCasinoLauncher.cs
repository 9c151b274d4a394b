/*
 * Starts bin\poker.exe from the launcher's folder only if the file exists and its SHA-256 digest
 * matches a fixed hex constant. Main calls VerifyGame before Process.Start, so a missing or
 * mismatched file shows an error box and nothing runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace AssemblerCasinoLauncher
{
    internal static class Program
    {
        private const string ExpectedPokerSha256 = "76C4886161218322A5286B48F5542EBF8FBBB78A172EDCA40267148AC0D5EF99";

        [STAThread]
        private static void Main()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string gamePath = Path.Combine(baseDir, "bin", "poker.exe");

            if (!File.Exists(gamePath))
            {
                MessageBox.Show("bin\\poker.exe не найден рядом с лаунчером.", "Assembler Casino", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!VerifyGame(gamePath))
            {
                MessageBox.Show("bin\\poker.exe был изменен или поврежден. Запуск остановлен.", "Assembler Casino", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = gamePath;
            // The working directory is the launcher's folder, not bin.
            psi.WorkingDirectory = baseDir;
            psi.UseShellExecute = false;
            Process.Start(psi);
        }

        private static bool VerifyGame(string gamePath)
        {
            try
            {
                using (SHA256 sha = SHA256.Create())
                using (FileStream fs = File.OpenRead(gamePath))
                {
                    // BitConverter yields dash-separated byte pairs; dropping the dashes gives the
                    // 64-character form compared case-insensitively with the constant.
                    string hash = BitConverter.ToString(sha.ComputeHash(fs)).Replace("-", "");
                    return hash.Equals(ExpectedPokerSha256, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch
            {
                // Any open or read failure counts as a mismatch, so launch is refused.
                return false;
            }
        }
    }
}
