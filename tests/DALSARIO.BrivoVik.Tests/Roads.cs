using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DALSARIO.BrivoVik.Validation;
using Binding = DALSARIO.Library.Mvvm.Bindings.Binding;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.BrivoVik.Tests
{
    /// <summary>
    /// Builds road projects the way the road design window does: a new project file, then IP
    /// points clicked one after another on the current string.
    /// </summary>
    internal static class Roads
    {
        // WPF weak-event managers are not implemented under Mono.
        static Roads() => Binding.WeakEventsAllowed = false;

        /// <summary>A project file path in a new folder of its own.</summary>
        public static string NewPath()
        {
            var dir = Path.Combine(Path.GetTempPath(), "BrivoVik.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "road" + Project.ProjExt);
        }

        public static Project NewProject()
        {
            var project = Project.Create();
            project.NewProject(NewPath());
            return project;
        }

        /// <summary>Clicks the IPs (x, y pairs) on the current string; returns that string.</summary>
        public static RoadString Click(Project project, params double[] xy)
        {
            for (int i = 0; i < xy.Length; i += 2)
                project.AddHzPoint(xy[i], xy[i + 1]);
            return project.CurrentRoadString;
        }

        /// <summary>
        /// A major road (0,0)-(200,0)-(400,200) with a curve at its middle IP and a minor road
        /// from (100,150) that stops on the major road at (100,2), joined by a T.
        /// </summary>
        public static Project WithJunction()
        {
            var project = NewProject();
            Click(project, 0, 0, 200, 0, 400, 200);
            project.AddRoadString();
            project.CurrentRoadString = project.RoadStrings[1];
            Click(project, 100, 150, 100, 2);
            foreach (var rs in project.RoadStrings)
                project.PrepareRoadWidth(rs);
            project.AddJunction(project.RoadStrings[0], project.RoadStrings[1]);
            return project;
        }

        /// <summary>The verification of every step on every road, the vertical alignment if asked.</summary>
        public static RoadVerification Verification(Project project, bool vertical = false)
        {
            var arg = new AnalysisParam { AnalyseVertAlignment = vertical };
            arg.setAnalyseAll(project);
            return new RoadVerification(project, arg);
        }

        private static IEnumerable<Control> All(Control parent)
            => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        public static IEnumerable<T> Find<T>(Control parent) => All(parent).OfType<T>();

        /// <summary>
        /// Runs the action; once a window with that title shows, hands it to the answer (which
        /// presses one of its buttons), as a user would.
        /// </summary>
        public static void Answer(Action action, string title, Action<Form> answer)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title);
                if (form == null) return;
                timer.Stop();
                answer(form);
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
        }

        /// <summary>
        /// Runs the action and returns the texts of the message boxes it showed, each answered with
        /// the button of that text (the first button when none is given).
        /// </summary>
        public static List<string> Messages(Action action, string press = null)
        {
            var shown = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box == null) return;
                // Mono's message box paints its text; the form keeps it in this field.
                shown.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                Find<Button>(box).First(b => press == null || b.Text.Replace("&", "") == press).PerformClick();
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return shown;
        }

        /// <summary>The property grid's context: the object being edited.</summary>
        public sealed class Context : ITypeDescriptorContext
        {
            public Context(object instance) => Instance = instance;
            public object Instance { get; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }
}
