using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Xunit;

// WinForms controls are made on the test threads, and Mono's GDI+ crashes the process when two
// threads measure text at once (seen in MainWindow.AddMenu beside a rule test): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elvizo.Tests
{
    /// <summary>
    /// The rule tests run one after another: they open WinForms controls and modal message boxes.
    /// </summary>
    [CollectionDefinition("Rules")]
    public class RuleTestCollection
    {
    }

    /// <summary>
    /// Runs code that may show modal message boxes, answers each one at once (as a user pressing
    /// its first button would) and returns the captions of those shown.
    /// </summary>
    internal static class RuleTestDialogs
    {
        public static List<string> Answer(Action action)
        {
            List<string> captions = new List<string>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        captions.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                action();
                timer.Stop();
            }
            return captions;
        }
    }
}
