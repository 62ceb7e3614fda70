using System.Linq;
using System.Windows.Forms;

using Xunit;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Events;

namespace Elvizo.Tests
{
    public class StartTests
    {
        [Fact]
        public void MenuCommandReachesTheSubscribersOfThePartsEvent()
        {
            Composition composition = new Composition();
            IApplicationEvent received = null;
            composition.EventMediator.Subscribe(new EventSubscription(typeof(NewJobEvent), e => received = e));

            ToolStripMenuItem file = composition.MainWindow.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "&File");
            ToolStripMenuItem newMenu = file.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "&New");
            newMenu.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "&Job").PerformClick();

            Assert.IsType<NewJobEvent>(received);
        }
    }
}
