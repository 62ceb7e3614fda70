using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Infragistics.Win.UltraWinTree;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;

namespace Elvizo.Tests
{
    /// <summary>
    /// The program as its start composes it, over a fresh in-process server, with its settings in a
    /// folder of its own; and the ways a test acts as the user.
    /// </summary>
    internal static class Start
    {
        static Start()
        {
            // The program keeps the user's window and tab choices in Settings.xml under the
            // application-data folder; the tests keep theirs apart from the user's and from
            // earlier runs, so a history left on another tab does not carry over.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "elvizo-tests", Guid.NewGuid().ToString("N")));
        }

        public static Composition Compose(params string[] recentFlows)
        {
            string settings = Path.Combine(Path.GetTempPath(), "elvizo-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(settings);
            File.WriteAllLines(Path.Combine(settings, "RecentFlows.txt"), recentFlows);
            Composition composition = new Composition(settings);
            // The panes act only while they are on screen, as they are for a user.
            composition.MainWindow.Show();
            Application.DoEvents();
            return composition;
        }

        /// <summary>
        /// Composes the program with one of its settings given in its configuration file, as a user
        /// sets it; the file is as it was once the program has read it.
        /// </summary>
        public static Composition ComposeWith(string setting, string value)
        {
            Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile }, ConfigurationUserLevel.None);
            configuration.AppSettings.Settings.Add(setting, value);
            configuration.Save();
            ConfigurationManager.RefreshSection("appSettings");
            try
            {
                return Compose();
            }
            finally
            {
                configuration.AppSettings.Settings.Remove(setting);
                // Mono saves a removal only when the whole file is written.
                configuration.Save(ConfigurationSaveMode.Full);
                ConfigurationManager.RefreshSection("appSettings");
            }
        }

        public static void AddDataflow(string id, DataflowType type)
        {
            ServiceFacade.Instance.DataFlowService.AddDataflow(new DataflowDefinition { ID = id, type = type });
        }

        /// <summary>
        /// Every node of the explorer tree, depth first.
        /// </summary>
        public static List<AbstractExplorerItem> Nodes(Composition composition)
        {
            List<AbstractExplorerItem> all = new List<AbstractExplorerItem>();
            Collect(Tree(composition.ServerExplorer).Nodes, all);
            return all;
        }

        public static AbstractExplorerItem Node(Composition composition, string label)
        {
            return Nodes(composition).First(node => node.Text == label);
        }

        public static UltraTree Tree(Control control)
        {
            return Descendants(control).OfType<UltraTree>().First();
        }

        public static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>
        /// Calls the control's protected handler, as the window's own input would.
        /// </summary>
        public static void Protected(Control control, string method, EventArgs args)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });
        }

        /// <summary>
        /// Runs the node's action with the key, as its menu or toolbar item does.
        /// </summary>
        public static void Act(AbstractExplorerItem node, string key)
        {
            Find(node.ActionItems, key).ActionDelegate();
        }

        private static ActionItem Find(IEnumerable<ActionItem> items, string key)
        {
            foreach (ActionItem item in items ?? new ActionItem[0])
            {
                if (item.Key == key)
                {
                    return item;
                }
                ActionItem child = Find(item.ActionItems, key);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }

        private static void Collect(TreeNodesCollection nodes, List<AbstractExplorerItem> all)
        {
            foreach (UltraTreeNode node in nodes)
            {
                all.Add((AbstractExplorerItem)node);
                Collect(node.Nodes, all);
            }
        }
    }

    /// <summary>
    /// Answers the modal windows that open while it lives, as a user would: each open modal form
    /// is handed to the answer, which closes it or leaves it (returns false).
    /// </summary>
    internal sealed class ModalAnswer : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 150 };

        public ModalAnswer(Func<Form, bool> answer)
        {
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form.Modal && form.Visible).ToList())
                {
                    if (answer(form))
                    {
                        Seen.Add(form.GetType().Name + ": " + form.Text);
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// The windows answered, by type and caption.
        /// </summary>
        public List<string> Seen { get; } = new List<string>();

        /// <summary>
        /// Closes the form as its button with the result would.
        /// </summary>
        public static bool Close(Form form, DialogResult result)
        {
            form.DialogResult = result;
            return true;
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
