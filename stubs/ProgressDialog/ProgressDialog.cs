// Stand-in for Parago's WPF ProgressDialog (not served by any registry): runs an operation on a
// worker thread under a small modal window showing a label and the latest reported text.
// Current/Report mention no WPF type, so code reporting progress also runs without WPF (tests).
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Parago.Windows
{
    public sealed class ProgressDialogContext
    {
        readonly Action<string> report;
        internal ProgressDialogContext(Action<string> report) { this.report = report; }
        public void Report(string message) => report?.Invoke(message);
    }

    public sealed class ProgressDialogResult
    {
        public Exception Error { get; internal set; }
    }

    public static class ProgressDialog
    {
        static readonly ProgressDialogContext idle = new ProgressDialogContext(null);
        static volatile ProgressDialogContext current;
        /// <summary>The running operation's context; outside Execute one whose Report does nothing.</summary>
        public static ProgressDialogContext Current => current ?? idle;

        /// <summary>Runs operation on an STA worker thread while a modal dialog shows label and the
        /// latest Report text; returns when it has finished, its exception (if any) in Error.</summary>
        public static ProgressDialogResult Execute(Window owner, string label, Action operation)
        {
            var result = new ProgressDialogResult();
            var text = new TextBlock { Margin = new Thickness(0, 8, 0, 8), MinWidth = 320, MaxWidth = 480, TextWrapping = TextWrapping.Wrap };
            var win = new Window
            {
                Title = label, Owner = owner, ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.ToolWindow, SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                Content = new StackPanel
                {
                    Margin = new Thickness(16),
                    Children = { new TextBlock { Text = label, FontWeight = FontWeights.Bold }, text, new ProgressBar { IsIndeterminate = true, Height = 16 } }
                }
            };
            bool started = false, done = false;
            win.Closing += (s, e) => e.Cancel = !done;
            win.ContentRendered += (s, e) =>
            {
                if (started) return;
                started = true;
                current = new ProgressDialogContext(m => win.Dispatcher.BeginInvoke(new Action(() => text.Text = m)));
                var worker = new Thread(() =>
                {
                    try { operation(); }
                    catch (Exception ex) { result.Error = ex; }
                    finally
                    {
                        current = null;
                        win.Dispatcher.BeginInvoke(new Action(() => { done = true; win.Close(); }));
                    }
                }) { IsBackground = true };
                worker.SetApartmentState(ApartmentState.STA); // the operation may draw with WPF (report images)
                worker.Start();
            };
            win.ShowDialog();
            return result;
        }
    }
}
