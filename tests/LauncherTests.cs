/*
 * Loads the launcher assembly by name, runs its private static Main through reflection and checks
 * the text of the message box it shows, which the helper closes with OK. One test expects the
 * not-found message when nothing is planted; the other writes a dummy poker.exe and expects the
 * changed-or-damaged message.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AssemblerCasino.Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// The second test creates this folder, plants poker.exe in it and deletes the whole folder
        /// afterwards.
        /// </summary>
        private static readonly string GameDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin");

        private static string RunLauncher()
        {
            MethodInfo main = Type.GetType("AssemblerCasinoLauncher.Program, AssemblerCasinoLauncher").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // Main takes no arguments here, so Invoke gets null; a null result (no box shown)
            // makes Assert.Contains fail.
            return MessageBoxAnswer.Answer(DialogResult.OK, () => main.Invoke(null, null));
        }

        [Fact]
        public void RefusesWhenPokerIsMissing()
        {
            Assert.Contains("не найден", RunLauncher());
        }

        [Fact]
        public void RefusesWhenPokerIsChanged()
        {
            Directory.CreateDirectory(GameDir);
            File.WriteAllText(Path.Combine(GameDir, "poker.exe"), "not the game");
            try { Assert.Contains("был изменен или поврежден", RunLauncher()); }
            finally { Directory.Delete(GameDir, true); }
        }
    }
}
