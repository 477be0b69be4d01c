using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DraviBex.Tests
{
    public static class Modal
    {
        /// <summary>
        /// Runs an action that shows modal windows and answers them on a timer, as a user would: in the modal window on
        /// top, the first of the given buttons that is visible is clicked; a window with none of them is closed, and its
        /// caption and text boxes' texts (a mail's) are noted. Returns the notes.
        /// </summary>
        public static List<string> Answer(Action action, params string[] buttons)
        {
            List<string> closed = new List<string>();
            // A Windows Forms timer ticks on the UI thread, and the modal window's message loop
            // keeps it ticking.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The modal window on top is the last visible one in OpenForms.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal && form.Visible);
                Button button = top == null ? null : buttons.SelectMany(name => top.Controls.Find(name, true)).OfType<Button>().FirstOrDefault(b => b.Visible);
                top?.BeginInvoke((Action)(() =>
                {
                    // Runs later than the tick, so the window may have closed meanwhile; Visible
                    // is checked again.
                    if (button != null)
                        button.PerformClick();
                    else if (top.Visible)
                    {
                        closed.Add(top.Text + "\n" + string.Join("\n", top.Controls.OfType<TextBox>().Select(box => box.Text)));
                        top.Close();
                    }
                }));
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Disposed even when the action throws, so no later window is clicked or closed.
                timer.Dispose();
            }
            return closed;
        }
    }
}
