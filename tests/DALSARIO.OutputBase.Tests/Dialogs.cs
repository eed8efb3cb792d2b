using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.Tests
{
    /// <summary>Answers the file dialogs that the code opens, as a user would.</summary>
    internal static class Dialogs
    {
        private static IEnumerable<System.Windows.Forms.Control> All(System.Windows.Forms.Control parent)
            => parent.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// Runs the action; once a save dialog shows, picks the file type of that position in the
        /// filter (counted from 1), types the path and presses Save.
        /// </summary>
        public static void SaveAs(Action action, string path, int filterIndex)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && All(f).OfType<Button>().Any(b => b.Text.Replace("&", "") == "Save"));
                if (dialog == null) return;
                timer.Stop();
                var combos = All(dialog).OfType<ComboBox>().ToList();
                var types = combos.First(c => c.DropDownStyle == ComboBoxStyle.DropDownList);
                types.SelectedIndex = filterIndex - 1;
                combos.First(c => c != types).Text = path;
                All(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
        }

        /// <summary>Runs the action; once a message box shows, presses the button with that text.</summary>
        public static void Answer(Action action, string button)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && All(f).OfType<Button>().Any(b => b.Text.Replace("&", "") == button));
                if (box == null) return;
                timer.Stop();
                All(box).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
        }

        public static IEnumerable<T> Find<T>(System.Windows.Forms.Control parent) => All(parent).OfType<T>();
    }
}
