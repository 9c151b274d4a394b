using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AssemblerCasino.Tests
{
    /// <summary>
    /// OpenForms is process-wide, so parallel tests could answer each other's boxes;
    /// parallelization is disabled for that reason.
    /// </summary>
    internal static class MessageBoxAnswer
    {
        // Runs show, answers each MessageBox it opens (under Mono a Form in Application.OpenForms)
        // and returns the last box's message, or null when none was shown.
        public static string Answer(DialogResult answer, Action show)
        {
            string message = null;
            // A WinForms timer ticks on the UI thread, so it still fires inside the modal loop of
            // the box.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms)
                    {
                        if (box.GetType().Name != "MessageBoxForm") continue;
                        message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        // Setting DialogResult closes the modal box and makes Show return that
                        // answer.
                        box.DialogResult = answer;
                        // Only one box is answered per tick.
                        return;
                    }
                };
                timer.Start();
                show();
            }
            return message;
        }
    }
}
