using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Shared.Tests
{
    /// <summary>
    /// WinForms needs an X display under Mono: the tests use $DISPLAY, and without one start Xvfb
    /// on a free display for the run.
    /// </summary>
    public sealed class DisplayFixture
    {

        public DisplayFixture()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            var number = Enumerable.Range(90, 100).First(n => !File.Exists("/tmp/.X11-unix/X" + n) && !File.Exists("/tmp/.X" + n + "-lock"));
            // -terminate: the server ends when the test run, its only client, disconnects.
            Process.Start(new ProcessStartInfo("Xvfb", ":" + number + " -screen 0 1024x768x24 -nolisten tcp -terminate") { UseShellExecute = false });
            for (var i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + number); i++)
                Thread.Sleep(100);
            Environment.SetEnvironmentVariable("DISPLAY", ":" + number);
        }
    }

    [CollectionDefinition("WinForms")]
    public class WinFormsCollection : ICollectionFixture<DisplayFixture>
    {
    }

    internal static class Ui
    {
        private static readonly BlockingCollection<Action> Work = StartUiThread();

        /// <summary>
        /// Mono's WinForms keeps per-thread window state, so every test body runs on one STA thread
        /// that lives for the whole run; rethrows what the body threw.
        /// </summary>
        public static void Run(Action body)
        {
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try { body(); }
                    catch (Exception ex) { failure = ex; }
                    finally { done.Set(); }
                });
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "The UI did not finish in time.");
            }
            if (failure != null)
                throw new Exception("UI thread failed: " + failure.Message, failure);
        }

        private static BlockingCollection<Action> StartUiThread()
        {
            var work = new BlockingCollection<Action>();
            var thread = new Thread(() =>
            {
                foreach (var action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return work;
        }

        /// <summary>
        /// Acts on the first open dialog of type T once ready(dialog) holds, the way a user
        /// would once it is on screen; a modal dialog opened afterwards keeps the timer running.
        /// </summary>
        public static void When<T>(Func<T, bool> ready, Action<T> act) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null || !ready(form)) return;
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        public static TControl Find<TControl>(Control parent, string name) where TControl : Control
        {
            return (TControl)parent.Controls.Find(name, true).Single();
        }

        public static Button Button(Control parent, string text)
        {
            foreach (Control child in parent.Controls)
            {
                var button = child as Button;
                if (button != null && button.Text.Replace("&", "") == text) return button;
                button = child.HasChildren ? Button(child, text) : null;
                if (button != null) return button;
            }
            return null;
        }
    }
}
