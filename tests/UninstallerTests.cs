/*
 * Builds a fake installation for each test: a desktop shortcut, a saves folder, an install folder
 * with poker.exe, and three uninstall registry keys. It then calls the uninstaller form's private
 * Uninstall through reflection and answers its confirmation box. The tests check what Yes removes
 * with and without the saves box ticked, and that No leaves everything in place.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace AssemblerCasino.Tests
{
    // Run with HOME at a fresh folder: the desktop, AppData and Mono's registry are under it.
    public class UninstallerTests
    {
        private const string UninstallKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
        private readonly string shortcut = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "Assembler Casino.lnk");
        private readonly string saves = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AssemblerCasino");
        /// <summary>
        /// xUnit creates a new instance for each test, so the random folder name gives every test
        /// its own install folder.
        /// </summary>
        private readonly string installDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), Path.GetRandomFileName(), "Assembler Casino");

        public UninstallerTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(shortcut));
            File.WriteAllText(shortcut, "");
            Directory.CreateDirectory(saves);
            Directory.CreateDirectory(installDir);
            File.WriteAllText(Path.Combine(installDir, "poker.exe"), "");
            // OtherGame sits beside the two casino keys so the tests can check that only the
            // casino entries are deleted; Dispose just closes each created key.
            foreach (string name in new[] { "AssemblerCasino", "AssemblerCasinoLauncher", "OtherGame" })
                Registry.CurrentUser.CreateSubKey(UninstallKey + "\\" + name).Dispose();
        }

        private string Uninstall(bool removeSaves, DialogResult answer)
        {
            Type type = Type.GetType("AssemblerCasinoUninstaller.UninstallForm, AssemblerCasinoUninstaller");
            BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
            using (var form = (Form)Activator.CreateInstance(type))
            {
                // The private fields are set before Uninstall runs, so it works on this test's
                // folder and checkbox state rather than the form's defaults.
                type.GetField("installDir", own).SetValue(form, installDir);
                ((CheckBox)type.GetField("removeSaves", own).GetValue(form)).Checked = removeSaves;
                return MessageBoxAnswer.Answer(answer, () => type.GetMethod("Uninstall", own).Invoke(form, null));
            }
        }

        private static string[] Keys()
        {
            // Names are lowercased and sorted so the comparisons depend neither on letter case nor
            // on the order the registry returns them in.
            using (RegistryKey root = Registry.CurrentUser.OpenSubKey(UninstallKey))
                return root.GetSubKeyNames().Select(name => name.ToLowerInvariant()).OrderBy(name => name).ToArray();
        }

        [Fact]
        public void YesRemovesShortcutKeysSavesAndFolder()
        {
            // The returned text is the last box shown, so this also confirms which question
            // received the Yes.
            Assert.Equal("Удалить Assembler Casino?", Uninstall(true, DialogResult.Yes));
            Assert.False(File.Exists(shortcut));
            Assert.Equal(new[] { "othergame" }, Keys());
            Assert.False(Directory.Exists(saves));
            // Unlike the other checks, the install folder is polled up to 100 times at 100 ms,
            // about 10 s, since it may still exist when Uninstall returns.
            for (int i = 0; i < 100 && Directory.Exists(installDir); i++) Thread.Sleep(100);
            Assert.False(Directory.Exists(installDir));
        }

        [Fact]
        public void YesWithoutTheBoxKeepsSaves()
        {
            Uninstall(false, DialogResult.Yes);
            Assert.False(File.Exists(shortcut));
            Assert.True(Directory.Exists(saves));
        }

        [Fact]
        public void NoKeepsEverything()
        {
            Uninstall(true, DialogResult.No);
            Assert.True(File.Exists(shortcut));
            // After No, all three keys remain, listed lowercased and sorted.
            Assert.Equal(new[] { "assemblercasino", "assemblercasinolauncher", "othergame" }, Keys());
            Assert.True(Directory.Exists(saves));
        }
    }
}
