using System;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Answers a modal window: while show runs its message loop, a timer waits for the first open
    /// form that matches and hands it to answer.
    /// </summary>
    static class Dialogs
    {
        public static void Answer(Func<Form, bool> match, Action<Form> answer, Action show)
        {
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(match);
                    if (dialog == null)
                        return;
                    timer.Stop();
                    answer(dialog);
                };
                timer.Start();
                show();
            }
        }

        public static void Press(Form dialog, string button)
        {
            dialog.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
        }
    }
}
